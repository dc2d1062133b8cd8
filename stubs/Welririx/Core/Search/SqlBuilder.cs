// Stand-in for the Welririx platform (not the real product): a select built step by step from common IDs.
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Search
{
    public class SqlBuilder
    {
        private readonly List<string> m_Tables = new List<string>();
        private readonly List<string> m_Columns = new List<string>();
        private readonly List<string> m_Order = new List<string>();
        private DBOperativeCollection m_Where = new DBOperativeCollection();

        public SqlBuilder(DBProvider provider)
        {
        }

        public void InitializeQuery()
        {
            m_Tables.Clear();
            m_Columns.Clear();
            m_Order.Clear();
            m_Where = new DBOperativeCollection();
        }

        public void AddTableToQuery(string application, string commonId)
        {
            m_Tables.Add(commonId);
        }

        public void AddSelectColumn(string application, string commonId)
        {
            m_Columns.Add(commonId);
        }

        public void AddOrderBy(string application, string commonId)
        {
            m_Order.Add(commonId);
        }

        public void SetAllWhereOperatives(DBOperativeCollection ops)
        {
            m_Where = ops ?? new DBOperativeCollection();
        }

        /// <summary>Runs the select; the table's columns are named by their database column names.</summary>
        public Result ExecuteSql(out DataSetPager pager)
        {
            pager = null;
            string first = m_Tables.Concat(m_Columns).FirstOrDefault();
            if (first == null)
            {
                return Result.Error("Nothing to select");
            }
            DataTablePager table;
            Result r = DataQuery.Run(SqlQuery.FirstSegment(first), m_Tables, m_Columns.Select(x => new KeyValuePair<string, string>(null, x)),
                m_Where, m_Order, out table);
            if (table != null) pager = new DataSetPager(table);
            return r.IsNoDataFound ? Result.Success : r;
        }
    }
}
