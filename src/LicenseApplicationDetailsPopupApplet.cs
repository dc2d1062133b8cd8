using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    #region Overview
    /// <OVERVIEW>
    ///     Licence detail types of a licence type, to add one to a licence (record-result and
    ///     viewer OnAddLicenseDetail). Select closes with { namespace, class, detail type key },
    ///     the form of the inspection detail popup; DetailPopupClosed reads the key as val[2].
    /// </OVERVIEW>
    #endregion
    public class LicenseApplicationDetailsPopupApplet : SearchApplet
    {
        private const string m_APP = "CDR.BusinessLicense";
        private const string m_LICTYPE = "LicenseTypeKey";
        private const string GridID = "gdDetailTypes";

        public Result InitView(int licenseTypeKey, bool modal)
        {
            SaveStateValue(m_LICTYPE, licenseTypeKey);
            this.DefaultTitle = "License Detail Types";
            return base.InitView(modal, true, PagePath + "/LicenseApplicationDetailsPopup.ascx");
        }

        /// <summary>The detail types of the licence type (all real ones when it has none).</summary>
        public override Result PerformSearch()
        {
            DBOperativeCollection wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID(m_APP, "LicenseDetailType.LicenseDetailTypeKey", ComparisonOperator.GreaterThan, 1));
            int licenseTypeKey = Converter.CastToInt(GetStateValue(m_LICTYPE));
            if (licenseTypeKey > 1)
            {
                wheres.Add(new IDOperativeByCommonID(m_APP, "LicenseDetailType.LicenseType", ComparisonOperator.Equal, licenseTypeKey));
            }
            return PerformSearchAddingWhereOps(wheres);
        }

        /// <summary>The search page's Select: the selected type as { namespace, class, key }.</summary>
        public new Result OnSelect()
        {
            GridState grid = GetControlValueContaining<GridState>(GridID);
            if (grid == null || grid.SelectedRows.Count == 0)
            {
                return OpenMessageBox("Select a row from the grid.");
            }
            object[] values = new object[3] { "", "", grid.SelectedKey };
            string className = Converter.CastToString(grid.SelectedRows[0].Cells["LicenseDetailType.ClassName"].Value);
            int dot = className.LastIndexOf('.');
            if (dot > 0)
            {
                values[0] = className.Substring(0, dot);
                values[1] = className.Substring(dot + 1);
            }
            return CloseModalView(values);
        }
    }
}
