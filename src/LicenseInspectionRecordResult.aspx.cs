using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Report;
using Welririx.Core.Submission;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.BusinessLicense
{
    #region Overviews
    /// <History_START>
    ///     Table: 
    ///     Modified: Friday, February 07, 2003 4:26:31 PM [UID: admin  Name: System Administrator]
    /// </History_END>
    #endregion
    public class LicenseInspectionRecordResult : InfoViewerPage
    {
        // General page template constants.
        #region Page Template Constants
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        /// <summary>
        /// Field names must match the control IDs in the page markup, because ASP.NET binds the
        /// declared fields by ID.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebReviewNo;
        protected Welririx.UI.Web.Controls.EditBox ebApplicationNumber;
        protected Welririx.UI.Web.Controls.EditBox ebInspectionType;
        protected Welririx.UI.Web.Controls.TabPane tpResultInfo;
        protected Welririx.UI.Web.Controls.TabPage tpgProblems;
        #endregion
        protected Welririx.UI.Web.Controls.EditBox ebInspectionNo;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.TabPage tpgAttachments;
        protected Welririx.UI.Web.Controls.EditBox ebInspTypeNo;
        protected Welririx.UI.Web.Controls.EditBox ebLocation;
        protected Welririx.UI.Web.Controls.NavigationBar nbLicInspectionRecordResult;
        /// <summary>
        /// Tab page fields are reached by ID from the markup, so removing one here without editing
        /// the .aspx breaks binding.
        /// </summary>
        protected Welririx.UI.Web.Controls.TabPage tpgApplViewer9;


        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// InitializeComponent sets the header title and hooks Load before base.OnInit, so both are
        /// in place when the base page initialises.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            base.HeaderTitle = "License Inspection - Record Result InfoViewer";
            this.Load += new System.EventHandler(this.Page_Load);

        }
    }
}
