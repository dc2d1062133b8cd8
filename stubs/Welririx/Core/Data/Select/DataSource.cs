// Stand-in for the Welririx platform (not the real product): select of common-ID columns over a schema.
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data.Select
{
    public class DataSource
    {
        private CDBSchema m_Schema;

        public Result Init(CDBSchema schema, DBProvider provider)
        {
            m_Schema = schema;
            return schema == null ? Result.Error("No schema") : Result.Success;
        }

        /// <summary>Selects the bare common IDs of selectColumns (named by their database column) under where.</summary>
        public Result Select_AsDataSetByCommonID(DBOperativeCollection selectColumns, DBOperativeCollection where, out DataSetPager pager)
        {
            pager = null;
            if (m_Schema == null)
            {
                return Result.Error("DataSource.Init was not called");
            }
            IEnumerable<KeyValuePair<string, string>> cols = selectColumns.OfType<IDOperativeByCommonID>()
                .Select(x => new KeyValuePair<string, string>(null, x.QualifiedCommonID));
            DataTablePager table;
            Result r = DataQuery.Run(m_Schema.BaseId, m_Schema.Paths, cols, where, null, out table);
            if (table != null) pager = new DataSetPager(table);
            return r.IsNoDataFound ? Result.Success : r;
        }
    }
}
