// Stand-in for the Welririx platform (not the real product): turns common-ID paths and operatives into parameterized SQL.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace Welririx.Core.Data
{
    /// <summary>A column reached by a common-ID path.</summary>
    internal class SqlColumn
    {
        public string Sql, Column, Type;
    }

    /// <summary>
    /// One SELECT over a base component: paths become LEFT JOINs along references (one alias per path),
    /// the base table keeps its own name (so given SQL can name it), every value is a parameter.
    /// </summary>
    internal class SqlQuery
    {
        public readonly MapComponent Base;
        private readonly Dictionary<string, string> m_Alias = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, MapComponent> m_Comp = new Dictionary<string, MapComponent>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> m_Joins = new List<string>();
        private readonly List<string> m_Tables = new List<string>();
        private readonly List<object> m_Params = new List<object>();

        public SqlQuery(string baseId)
        {
            Base = CommonIdMap.Component(baseId);
            m_Alias[Base.Id] = Base.Table;
            m_Comp[Base.Id] = Base;
        }

        public static string FirstSegment(string path)
        {
            int dot = path.IndexOf('.');
            return dot < 0 ? path : path.Substring(0, dot);
        }

        #region Paths

        private string[] Segments(string path)
        {
            string[] segs = path.Split('.');
            if (!string.Equals(segs[0], Base.Id, StringComparison.OrdinalIgnoreCase))
            {
                throw new DataMapException("Common ID '" + path + "' does not start at " + Base.Id);
            }
            return segs;
        }

        /// <summary>Joins along the references of the path up to segment count n; returns the alias and component reached.</summary>
        private string JoinTo(string[] segs, int n, out MapComponent comp)
        {
            string alias = Base.Table, prefix = segs[0];
            comp = Base;
            for (int i = 1; i < n; i++)
            {
                MapRef r;
                MapChildren ch = null;
                if (!comp.Refs.TryGetValue(segs[i], out r) && !comp.Children.TryGetValue(segs[i], out ch))
                {
                    throw new DataMapException("'" + segs[i] + "' is no reference of " + comp.Id);
                }
                prefix += "." + segs[i];
                // children (FilterGroup.InspectionTypeLinks.InspectionType): the child rows joined by their FK column
                MapComponent target = CommonIdMap.Component(ch == null ? r.Component : CommonIdMap.Collection(ch.Collection).Item);
                string next;
                if (!m_Alias.TryGetValue(prefix, out next))
                {
                    next = "J" + m_Alias.Count;
                    m_Alias[prefix] = next;
                    m_Joins.Add("LEFT JOIN " + target.Table + " " + next + " ON " + (ch == null
                        ? next + "." + target.Key + " = " + alias + "." + r.Column
                        : next + "." + ch.Column + " = " + alias + "." + comp.Key));
                }
                alias = next;
                comp = target;
            }
            return alias;
        }

        /// <summary>Puts every table of a path that names a component (through references) into the query.</summary>
        public void Join(string path)
        {
            string[] segs = Segments(path);
            MapComponent comp;
            JoinTo(segs, segs.Length, out comp);
        }

        /// <summary>The column a path names: a field, or the key column of the table behind a reference.</summary>
        public SqlColumn Resolve(string path)
        {
            string[] segs = Segments(path);
            if (segs.Length < 2)
            {
                throw new DataMapException("Common ID '" + path + "' names no field");
            }
            MapComponent comp;
            string alias = JoinTo(segs, segs.Length - 1, out comp);
            string last = segs[segs.Length - 1];
            MapField f;
            MapRef r;
            if (comp.Fields.TryGetValue(last, out f))
            {
                return new SqlColumn { Sql = alias + "." + f.Column, Column = f.Column, Type = f.Type };
            }
            if (comp.Refs.TryGetValue(last, out r))
            {
                return new SqlColumn { Sql = alias + "." + r.Column, Column = r.Column, Type = comp.TypeOfColumn(r.Column) };
            }
            throw new DataMapException("'" + last + "' is no field or reference of " + comp.Id);
        }

        public void AddTable(string table)
        {
            if (!string.Equals(table, Base.Table, StringComparison.OrdinalIgnoreCase) && !m_Tables.Contains(table, StringComparer.OrdinalIgnoreCase))
            {
                m_Tables.Add(table);
            }
        }

        public string From
        {
            get
            {
                StringBuilder sb = new StringBuilder(" FROM " + Base.Table);
                foreach (string j in m_Joins) sb.Append(" " + j);
                foreach (string t in m_Tables) sb.Append(", " + t);
                return sb.ToString();
            }
        }

        #endregion

        #region Conditions

        public string Param(object value)
        {
            m_Params.Add(DbValue(value));
            return "@p" + (m_Params.Count - 1);
        }

        /// <summary>The value as SQLite stores it: enums as numbers, dates as 'yyyy-MM-dd HH:mm:ss', bools as 1/0.</summary>
        public static object DbValue(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is Enum) return Convert.ToInt32(value);
            if (value is DateTime d) return d == DateTime.MinValue ? (object)DBNull.Value : d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (value is bool b) return b ? 1 : 0;
            return value;
        }

        /// <summary>The conditions of the operatives: plain ones joined by joiner, nests by their outer joiner.</summary>
        public string Where(IEnumerable<IDOperative> ops, Concatinator joiner = Concatinator.And)
        {
            StringBuilder sb = new StringBuilder();
            foreach (IDOperative op in ops)
            {
                string cond = Condition(op);
                if (cond == null) continue;
                if (sb.Length > 0)
                {
                    IDOpNestCollection nest = op as IDOpNestCollection;
                    sb.Append(IDOpNestCollection.IsOr(nest != null ? nest.OuterJoin : joiner) ? " OR " : " AND ");
                }
                sb.Append(cond);
            }
            return sb.ToString();
        }

        private string Condition(IDOperative op)
        {
            if (op is IDOpNestCollection nest)
            {
                string inner = Where(nest.Operatives, nest.InnerJoin);
                return inner.Length == 0 ? null : "(" + inner + ")";
            }
            if (op is IDOpFreeForm free)
            {
                return string.IsNullOrWhiteSpace(free.Sql) ? null : "(" + free.Sql + ")";
            }
            if (op is IDOpColumn col)
            {
                return Base.Table + "." + col.Column + " = " + Param(col.Value);
            }
            IDOperativeByCommonID c = op as IDOperativeByCommonID;
            if (c == null)
            {
                if (op.Table != null) AddTable(op.Table);
                return null;
            }
            if (c.Operator == null)
            {
                return null;
            }
            SqlColumn sc = Resolve(c.QualifiedCommonID);
            string s = sc.Sql;
            ComparisonOperator o = c.Operator.Value;
            object v = c.Value;
            if (o == ComparisonOperator.IsNull || v == null || v is DBNull)
            {
                return s + (o == ComparisonOperator.NotEqual ? " IS NOT NULL" : " IS NULL");
            }
            if (v is string && string.Equals(sc.Type, "bool", StringComparison.OrdinalIgnoreCase))
            {
                // a bool field compared with "Y"/"N" (or "true"/"false") matches the stored 1/0
                v = FromDb(v, "bool") ?? false;
            }
            switch (o)
            {
                case ComparisonOperator.InArray:
                case ComparisonOperator.NotIn:
                    IEnumerable list = v is string ? new[] { v } : v as IEnumerable ?? new[] { v };
                    string[] ps = list.Cast<object>().Select(Param).ToArray();
                    if (ps.Length == 0) return o == ComparisonOperator.InArray ? "0 = 1" : "1 = 1";
                    return s + (o == ComparisonOperator.NotIn ? " NOT IN (" : " IN (") + string.Join(", ", ps) + ")";
                case ComparisonOperator.Like:
                    // a value without a wildcard matches as a prefix (a typed code finds the codes it begins)
                    string lv = Convert.ToString(v, CultureInfo.InvariantCulture);
                    return s + " LIKE " + Param(lv.Contains("%") ? lv : lv + "%");
                case ComparisonOperator.StartsWith: return s + " LIKE " + Param(Convert.ToString(v, CultureInfo.InvariantCulture) + "%");
                case ComparisonOperator.NotEqual: return s + " <> " + Param(v);
                case ComparisonOperator.LessThan: return s + " < " + Param(v);
                case ComparisonOperator.LessThanEqual: return s + " <= " + Param(v);
                case ComparisonOperator.GreaterThan: return s + " > " + Param(v);
                case ComparisonOperator.GreaterThanEqual: return s + " >= " + Param(v);
                default: return s + " = " + Param(v);
            }
        }

        /// <summary>Bare common IDs among the operatives (the order of a component load).</summary>
        public string OrderBy(IEnumerable<IDOperative> ops)
        {
            string[] cols = ops.OfType<IDOperativeByCommonID>().Where(x => x.Operator == null)
                .Select(x => Resolve(x.QualifiedCommonID).Sql).ToArray();
            return cols.Length == 0 ? "" : " ORDER BY " + string.Join(", ", cols);
        }

        #endregion

        #region Running

        public SqliteCommand Command(SqliteConnection conn, string sql)
        {
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            for (int i = 0; i < m_Params.Count; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, m_Params[i]);
            }
            return cmd;
        }

        /// <summary>Runs a select whose columns are (name, column); names are made unique.</summary>
        public DataTable Table(string selectList, IList<KeyValuePair<string, SqlColumn>> cols, string where, string orderBy, DataTable table)
        {
            string sql = "SELECT " + selectList + From + (string.IsNullOrEmpty(where) ? "" : " WHERE " + where) + orderBy;
            foreach (KeyValuePair<string, SqlColumn> c in cols)
            {
                string name = c.Key;
                for (int n = 2; table.Columns.Contains(name); n++) name = c.Key + "_" + n;
                table.Columns.Add(name, ClrType(c.Value.Type));
            }
            using (SqliteConnection conn = new DBProvider().Open())
            using (SqliteCommand cmd = Command(conn, sql))
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    DataRow row = table.NewRow();
                    for (int i = 0; i < cols.Count; i++)
                    {
                        row[i] = FromDb(r.IsDBNull(i) ? null : r.GetValue(i), cols[i].Value.Type) ?? DBNull.Value;
                    }
                    table.Rows.Add(row);
                }
            }
            return table;
        }

        public static Type ClrType(string type)
        {
            switch ((type ?? "").ToLowerInvariant())
            {
                case "int": return typeof(int);
                case "datetime": case "date": return typeof(DateTime);
                case "bool": return typeof(bool);
                case "decimal": return typeof(decimal);
                default: return typeof(string);
            }
        }

        /// <summary>A stored value as the map's type says (null stays null).</summary>
        public static object FromDb(object v, string type)
        {
            if (v == null || v is DBNull) return null;
            Type t = ClrType(type);
            if (t == typeof(string)) return v is DateTime d0 ? d0.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
            if (t == typeof(DateTime))
            {
                if (v is DateTime d) return d;
                string s = Convert.ToString(v, CultureInfo.InvariantCulture).Trim();
                DateTime parsed;
                return s.Length > 0 && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed) ? (object)parsed : null;
            }
            if (t == typeof(bool))
            {
                if (v is bool b) return b;
                string s = Convert.ToString(v, CultureInfo.InvariantCulture).Trim().ToUpperInvariant();
                return s == "1" || s == "Y" || s == "T" || s == "TRUE" || s == "YES";
            }
            if (v is string str && str.Trim().Length == 0) return null;
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
