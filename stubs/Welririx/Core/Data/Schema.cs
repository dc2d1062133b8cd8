// Stand-in for the Welririx platform (not the real product): query schemas (the tables a select may use) and DataQuery.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data
{
    /// <summary>The tables of a select: a base component and the reference paths joined to it.</summary>
    public class CDBSchema
    {
        internal CDBSchema(string baseId)
        {
            BaseId = baseId;
        }

        internal string BaseId { get; }

        internal List<string> Paths { get; } = new List<string>();
    }

    public class SchemaLoader
    {
        public SchemaLoader(DBProvider provider)
        {
        }

        /// <summary>A new schema whose base is the path's first component, with the path's tables.</summary>
        public Result GenerateSchemaByCommonID(string application, string commonId, ref CDBSchema schema)
        {
            schema = null;
            return AddToSchemaByCommonID(application, commonId, ref schema);
        }

        public Result AddToSchemaByCommonID(string application, string commonId, ref CDBSchema schema)
        {
            try
            {
                CDBSchema s = schema ?? new CDBSchema(SqlQuery.FirstSegment(commonId));
                new SqlQuery(s.BaseId).Join(commonId);
                s.Paths.Add(commonId);
                schema = s;
                return Result.Success;
            }
            catch (DataMapException e)
            {
                return Result.Error(e.Message);
            }
        }
    }

    /// <summary>Select of common-ID columns (named by alias) under conditions; used by the search frame.</summary>
    public static class DataQuery
    {
        public static Result Select(string application, IList<KeyValuePair<string, string>> columns, DBOperativeCollection where, out DataTablePager table)
        {
            table = null;
            if (columns == null || columns.Count == 0)
            {
                return Result.Error("No columns to select");
            }
            return Run(SqlQuery.FirstSegment(columns[0].Value), null, columns, where, null, out table);
        }

        /// <summary>Runs a select: columns (name or null for the column's own name, common ID), joins, conditions, order.</summary>
        internal static Result Run(string baseId, IEnumerable<string> joins, IEnumerable<KeyValuePair<string, string>> columns,
            IEnumerable<IDOperative> where, IEnumerable<string> orderBy, out DataTablePager table)
        {
            table = null;
            try
            {
                SqlQuery q = new SqlQuery(baseId);
                foreach (string j in joins ?? new string[0]) q.Join(j);
                List<KeyValuePair<string, SqlColumn>> cols = new List<KeyValuePair<string, SqlColumn>>();
                foreach (KeyValuePair<string, string> c in columns)
                {
                    SqlColumn sc = q.Resolve(c.Value);
                    cols.Add(new KeyValuePair<string, SqlColumn>(string.IsNullOrEmpty(c.Key) ? sc.Column : c.Key, sc));
                }
                string cond = q.Where(where ?? new IDOperative[0]);
                string[] order = (orderBy ?? new string[0]).Select(x => q.Resolve(x).Sql).ToArray();
                DataTablePager t = new DataTablePager();
                q.Table(string.Join(", ", cols.Select(x => x.Value.Sql)), cols, cond, order.Length == 0 ? "" : " ORDER BY " + string.Join(", ", order), t);
                int i = 0;
                foreach (KeyValuePair<string, string> c in columns) t.Columns[i++].Caption = c.Value;
                table = t;
                return t.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
            }
            catch (Exception e) when (e is DataMapException || e is Mono.Data.Sqlite.SqliteException || e is NotSupportedException)
            {
                return Result.Error(e.Message);
            }
        }
    }
}
