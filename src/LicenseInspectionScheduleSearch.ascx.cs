/*
 * Code-behind for the license inspection schedule search control. It only declares fields for the
 * controls ASP.NET matches by ID in its markup: application and inspection criteria boxes, a
 * schedule date range, unscheduled-only and unassigned-only checkboxes, a results grid and a map
 * drawer. It holds no search logic of its own. The empty Page_Load handler is attached in
 * InitializeComponent.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.CDR;


namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Summary description for LicenseInspectionScheduleSearch.
	/// </summary>
	public abstract class LicenseInspectionScheduleSearch : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebApplType;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
		protected Welririx.UI.Web.Controls.GroupBox gbAPSearchCriteria;
		protected Welririx.UI.Web.Controls.NavigationBar nbSearchBldgAppl;
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.GroupBox gbInspSearchCriteria;
		protected Welririx.UI.Web.Controls.EditBox ebInspType;
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		protected Welririx.UI.Web.Controls.SearchRange srScheduleDate;
		/// <summary>
		/// Pairs with cbUnassignedOnly as the two yes/no search options. Neither checkbox is read
		/// anywhere in this code-behind.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox cbUnscheduledOnly;
		protected Welririx.UI.Web.Controls.CheckBox cbUnassignedOnly;
		protected Welririx.UI.Web.Controls.EditBox ebSupervisor;
		protected Welririx.UI.Web.Controls.EditBox ebAddrArea;

		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;
		protected Welririx.UI.Web.Controls.Label lblAddress;
		protected Welririx.UI.Web.Controls.SearchGridLayout RG;
		protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		/// <summary>
		/// Results grid declared next to the search layout. It is filled elsewhere, since this
		/// code-behind never touches it.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gBldgInspections;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs during Init, which attaches the Load handler before the page
		/// reaches its Load stage.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
