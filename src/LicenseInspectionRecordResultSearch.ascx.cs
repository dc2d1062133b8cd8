/*
 * Code-behind for the user control that lays out the inspection search: a criteria group box, an
 * inspector edit box, the inspections grid and its columns, a navigation bar and buttons. It holds
 * the protected control fields and attaches an empty Load handler during OnInit.
 */
using System;

namespace Welririx.CDR.BusinessLicense
{
    public abstract class LicenseInspectionRecordResultSearch : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.Button button4;
        protected Welririx.UI.Web.Controls.Button button5;
        protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.GridColumn gcReviewDueDate;
        protected Welririx.UI.Web.Controls.EditBox ebInspector;
        /// <summary>
        /// The applet finds this grid's state by a control ID containing gBldgInspections, so the
        /// ID must keep that text.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gBldgInspections;
        protected Welririx.UI.Web.Controls.GridColumn gcInspTypeNo;
        protected Welririx.UI.Web.Controls.SearchGridLayout RG;
        protected Welririx.UI.Web.Controls.Button button1;
        private void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(this.Page_Load);
        }
    }
}
