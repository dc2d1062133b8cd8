/*
 * Opens a search form built on the LicenseInspectionPopup user control, either as a fixed modal or
 * with a caller-chosen modal flag.
 */
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Business;
using Welririx.Search;
using Welririx.UI.Web;
using System.Web;

namespace Welririx.CDR.BusinessLicense
{
    #region Overview
    /// <HISTORY_START>
    ///     Table: 
    ///     Modified: Friday, November 24, 2006 2:45:35 PM [UID: admin  Name: System Administrator]
    /// </HISTORY_END>
    #endregion
    public class LicenseInspectionPopupApplet : SearchApplet
    {
        public LicenseInspectionPopupApplet()
        {

        }         

        /// <summary>
        /// Sets DefaultTitle first so the base view can show it; true takes the place that the
        /// other overload gives to modal.
        /// </summary>
        public override Welririx.Core.Result InitView()
        {
            this.DefaultTitle = "License Inspection Popup Form";
            return base.InitView(true, PagePath + "/LicenseInspectionPopup.ascx");

        } 

        public Result InitView(bool modal)
        {
            return base.InitView(modal, true, PagePath + "/LicenseInspectionPopup.ascx"); 
        }
    }
}
