// Stand-in for the Welririx platform (not the real product): the lookup of application groups of a product family.
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.CDR
{
    /// <summary>
    /// Application group lookup (record-result search OnGroupNamePopup). Select closes with the
    /// GridState; the caller reads the cells bound ApplicationGroup.ApplicationGroupKey and
    /// ApplicationGroup.ApplicationGroupName.
    /// </summary>
    public class ApplicationGroupPopupApplet : SearchApplet
    {
        public const string LayoutPath = "/Welririx/ApplicationGroupPopup.ascx";
        private const string m_FAMILY = "ProductFamily";

        /// <summary>The groups of the family; the name given starts as the name criterion.</summary>
        public Result InitView(bool modal, CDRProductFamily family, string groupName)
        {
            DefaultTitle = "Application Groups";
            SaveStateValue(m_FAMILY, (int)family);
            SetControlValue("ebGroupName", groupName ?? "");
            return InitView(modal, true, LayoutPath);
        }

        /// <summary>The criteria, limited to the family's groups (the blank group left out).</summary>
        public override Result PerformSearch()
        {
            DBOperativeCollection wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID("CDR", "ApplicationGroup.ProductFamily", ComparisonOperator.Equal, GetStateValue(m_FAMILY)));
            wheres.Add(new IDOperativeByCommonID("CDR", "ApplicationGroup.ApplicationGroupKey", ComparisonOperator.GreaterThan, 1));
            return PerformSearchAddingWhereOps(wheres);
        }
    }
}
