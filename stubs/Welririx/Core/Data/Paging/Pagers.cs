// Stand-in for the Welririx platform (not the real product): result tables of selects.
using System.Collections.Generic;
using System.Data;

namespace Welririx.Core.Data.Paging
{
    /// <summary>One result table; column names are the database column names (or the alias given).</summary>
    public class DataTablePager : DataTable
    {
    }

    public class DataTablePagerCollection : List<DataTablePager>
    {
    }

    public class DataSetPager
    {
        public DataSetPager(DataTablePager table)
        {
            Tables.Add(table);
        }

        public DataTablePagerCollection Tables { get; } = new DataTablePagerCollection();
    }
}
