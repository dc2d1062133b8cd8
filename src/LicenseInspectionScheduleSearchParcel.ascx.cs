/*
 * Code-behind for the inspection schedule search page. ASP.NET binds each protected field to the
 * markup control with the same ID, and the search applet finds cbUnscheduledOnly, cbUnassignedOnly
 * and gBldgInspections by the end of their keys in the submitted control values. The class holds
 * no search logic; it only wires an empty Page_Load.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.BusinessLicense {
	 public abstract class LicenseInspectionScheduleSearchParcel : System.Web.UI.UserControl {
		protected Welririx.UI.Web.Controls.NavigationBar nbSearchBldgAppl;
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.EditBox ebApplType;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
		protected Welririx.UI.Web.Controls.EditBox ebParcel;
		protected Welririx.UI.Web.Controls.EditBox ebParcelArea;
		protected Welririx.UI.Web.Controls.GroupBox gbAPSearchCriteria;
		protected Welririx.UI.Web.Controls.EditBox ebInspType;
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		protected Welririx.UI.Web.Controls.EditBox ebSupervisor;
		protected Welririx.UI.Web.Controls.SearchRange srScheduleDate;
		protected Welririx.UI.Web.Controls.EditBox ebInspResult;
		protected Welririx.UI.Web.Controls.CheckBox cbUnscheduledOnly;
		protected Welririx.UI.Web.Controls.CheckBox cbUnassignedOnly;
		protected Welririx.UI.Web.Controls.GroupBox gbInspSearchCriteria;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.SearchGridLayout RG;
        protected Welririx.UI.Web.Controls.GridColumn gcAppType;
		protected Welririx.UI.Web.Controls.Grid gBldgInspections;


		private void Page_Load(object sender, System.EventArgs e) {
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached before the
		/// control reaches its load stage.
		/// </summary>
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
