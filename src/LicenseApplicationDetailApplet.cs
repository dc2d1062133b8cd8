using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    #region Overview
    /// <OVERVIEW>
    ///     Edits the details of a licence (record-result and viewer OnEditDetail): pick a detail in
    ///     the grid, change its value and comments, save. Closes with CloseView(true); the callers'
    ///     UpdateDetailsGrid then refreshes their detail grid.
    /// </OVERVIEW>
    #endregion
    public class LicenseApplicationDetailApplet : ChildVisualApplet
    {
        private const string m_LICENSE = "LicenseApplication";
        private const string m_DETAIL = "LicenseDetail";

        protected override string PageUrl
        {
            get { return PagePath + "/LicenseApplicationDetail.aspx"; }
        }

        public Result InitView(ILicenseApplication license)
        {
            CompList.Add(license, m_LICENSE);
            CompList.Add((IComponent)NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail"), m_DETAIL);
            Result res = license.LicenseDetails.Load();
            return res.HasFailed ? res : InitView();
        }

        /// <summary>The detail selected in the grid goes to the edit boxes.</summary>
        public Result OnEditDetail()
        {
            GridState grid = GetControlValueContaining<GridState>("gdDetails");
            if (grid == null || grid.SelectedRows.Count == 0)
            {
                return OpenMessageBox("Select a detail in the grid.");
            }
            CompList.Add((IComponent)grid.SelectedRows[0].Item, m_DETAIL);
            return Result.Success;
        }

        /// <summary>Saves the detail in the edit boxes (the page has written the values into it).</summary>
        public Result OnSaveDetail()
        {
            ILicenseDetail detail = (ILicenseDetail)CompList.GetByID(m_DETAIL);
            if (detail.LicenseDetailKey <= 1)
            {
                return OpenMessageBox("Select a detail in the grid and press Edit first.");
            }
            return ((BusinessComponent)detail).Update();
        }

        public Result OnClose()
        {
            return CloseView(true);
        }
    }
}
