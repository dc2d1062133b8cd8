// Stand-in for the Welririx platform (not the real product): the lookup of employees who are inspectors.
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.Resources
{
    /// <summary>
    /// Inspector lookup (to-do list InspectorPopupSearch). The grid key is the employee id; Select
    /// closes with the GridState, which the caller's SystemPopupClosed receives.
    /// </summary>
    public class InspectorPopupApplet : SearchApplet
    {
        public const string LayoutPath = "/Welririx/InspectorPopup.ascx";

        /// <summary>
        /// (modal, search on open, component moniker, common ID of the returned key, ...): the
        /// to-do list passes ("Welririx.Resources.Employee", "Employee.EmployeeID", 1, false), which the
        /// layout's grid already is; the last two are not used.
        /// </summary>
        public Result InitView(bool modal, bool searchOnOpen, string moniker, string keyCommonId, int unused, bool unused2)
        {
            DefaultTitle = "Inspectors";
            return InitView(modal, searchOnOpen, LayoutPath);
        }

        /// <summary>The criteria, limited to inspectors.</summary>
        public override Result PerformSearch()
        {
            DBOperativeCollection wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID("Resources", "Employee.IsInspector", ComparisonOperator.Equal, true));
            return PerformSearchAddingWhereOps(wheres);
        }
    }
}
