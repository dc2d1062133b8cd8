using Welririx.Core;
using Welririx.Search;

namespace Welririx.CDR.BusinessLicense
{
    #region Overview
    /// <OVERVIEW>
    ///     Licence lookup of the create, schedule-search and record-result-search applets. The grid
    ///     key is the licence number, which their PopupClosed writes into the box that opened it.
    /// </OVERVIEW>
    #endregion
    public class LicensesPopupApplet : SearchApplet
    {
        private const string LayoutPath = "/LicensesPopup.ascx";

        public LicensesPopupApplet()
        {
        }

        public override Result InitView()
        {
            return InitView(true);
        }

        public Result InitView(bool modal)
        {
            this.DefaultTitle = "Licenses";
            return base.InitView(modal, true, PagePath + LayoutPath);
        }
    }
}
