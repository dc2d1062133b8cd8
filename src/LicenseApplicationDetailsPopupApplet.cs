using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    #region Overview
    /// <OVERVIEW>
    ///     Licence detail types of a licence type, to add one to a licence (record-result and
    ///     viewer OnAddLicenseDetail). With restrictResults, as the inspection detail types popup,
    ///     only the types whose Add right the user holds with the licence status's licence-detail
    ///     Add right are listed. Select closes with { namespace, class, detail type key },
    ///     the form of the inspection detail popup; DetailPopupClosed reads the key as val[2].
    /// </OVERVIEW>
    #endregion
    public class LicenseApplicationDetailsPopupApplet : SearchApplet
    {
        private const string m_APP = "CDR.BusinessLicense";
        private const string m_LICTYPE = "LicenseTypeKey";
        private const string GridID = "gdDetailTypes";

        /// <summary>The status whose licence-detail Add right is checked is that of the opener's inspection's licence.</summary>
        public Result InitView(int licenseTypeKey, bool restrictResults)
        {
            IInspection inspection = (ParentDelegate?.Target as VisualApplet)?.CompList.GetByID("Inspection") as IInspection;
            SaveStateValue(m_LICTYPE, licenseTypeKey);
            SaveStateValue("RestrictResults", restrictResults);
            SaveStateValue("StatusCode", inspection?.LicenseApplication.BusinessLicenseStatus.Code);
            this.DefaultTitle = "License Detail Types";
            return base.InitView(true, true, PagePath + "/LicenseApplicationDetailsPopup.ascx");
        }

        /// <summary>
        /// The detail types of the licence type (all real ones when it has none); with RestrictResults
        /// only those the user may add.
        /// </summary>
        public override Result PerformSearch()
        {
            DBOperativeCollection wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID(m_APP, "LicenseDetailType.LicenseDetailTypeKey", ComparisonOperator.GreaterThan, 1));
            int licenseTypeKey = Converter.CastToInt(GetStateValue(m_LICTYPE));
            if (licenseTypeKey > 1)
            {
                wheres.Add(new IDOperativeByCommonID(m_APP, "LicenseDetailType.LicenseType", ComparisonOperator.Equal, licenseTypeKey));
            }
            DataTablePager table;
            if (GetStateValue("RestrictResults") is bool restrict && restrict &&
                DataQuery.Select(m_APP, new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("KEY", "LicenseDetailType.LicenseDetailTypeKey"),
                    new KeyValuePair<string, string>("ACCESSID", "LicenseDetailType.AccessItem") }, wheres, out table).IsSuccess)
            {
                // A type without a rights item (0 or 1) is left out; otherwise the last segment of
                // its path becomes "Add", checked with the licence status's licence-detail Add right.
                ArrayList exclude = new ArrayList();
                foreach (DataRow row in table.Rows)
                {
                    int accessId = Converter.CastToInt(row["ACCESSID"]);
                    string accPath = null;
                    if (accessId == 0 || accessId == 1 || CurrentUser.GetAccPath(accessId, ref accPath).HasFailed ||
                        !CurrentUser.HaveAccRight(accPath.Remove(accPath.LastIndexOf("/")) + "/Add",
                            "CDR/Business License/Status Codes/License Detail/Add/Status/" + Converter.CastToString(GetStateValue("StatusCode"))))
                    {
                        exclude.Add(Converter.CastToInt(row["KEY"]));
                    }
                }
                if (exclude.Count > 0)
                {
                    wheres.Add(new IDOperativeByCommonID(m_APP, "LicenseDetailType.LicenseDetailTypeKey", ComparisonOperator.NotIn, exclude));
                }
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
