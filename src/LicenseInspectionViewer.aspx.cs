using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.BusinessLicense
{
    #region Overviews
    /// <summary>
    /// Page of LicenseInspectionViewerApplet. The applet finds the tab pane tpInspApplInfo on it and
    /// shows and hides the tab pages and buttons below by ID.
    /// </summary>
    #endregion
    public class LicenseInspectionViewer : InfoViewerPage
    {
        #region Page Template Constants
        /// <summary>
        /// Field names must match the control IDs in the page markup, because ASP.NET binds the
        /// declared fields by ID.
        /// </summary>
        protected Welririx.UI.Web.Controls.TabPane tpInspApplInfo;
        protected Welririx.UI.Web.Controls.TabPage tabPage1;
        protected Welririx.UI.Web.Controls.TabPage tabPage2;
        protected Welririx.UI.Web.Controls.TabPage tabPage3;
        protected Welririx.UI.Web.Controls.TabPage tabPage4;
        protected Welririx.UI.Web.Controls.TabPage tabPage5;
        protected Welririx.UI.Web.Controls.TabPage tabPage6;
        protected Welririx.UI.Web.Controls.TabPage tabPage7;
        protected Welririx.UI.Web.Controls.TabPage tpgApplViewer8;
        protected Welririx.UI.Web.Controls.TabPage tpgApplViewer9;
        protected Welririx.UI.Web.Controls.TabPage tabHistory;
        protected Welririx.UI.Web.Controls.TabPage tabPageHidden;
        protected Welririx.UI.Web.Controls.NavigationBar nbInspectionViewer;
        protected Welririx.UI.Web.Controls.Button btPrevious;
        protected Welririx.UI.Web.Controls.Button btNext;
        protected Welririx.UI.Web.Controls.Button btEdit;
        protected Welririx.UI.Web.Controls.Button btUpdate;
        protected Welririx.UI.Web.Controls.Button btReports;
        protected Welririx.UI.Web.Controls.Button btAction;
        #endregion


        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// InitializeComponent sets the header title and hooks Load before base.OnInit, so both are
        /// in place when the base page initialises.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            base.HeaderTitle = "License Inspection InfoViewer";
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
