using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Utility;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Security.Authorization;
using Welririx.LOB.Common;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Summary description for LicenseInspectionSchedule.
	/// </summary>
	public class LicenseInspectionSchedule : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebCallDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebScheduledDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebTimePreference;
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox5;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox1;
		protected Welririx.UI.Web.Controls.CheckBox cbCallDate;
		protected Welririx.UI.Web.Controls.CheckBox cbScheduleDate;
		protected Welririx.UI.Web.Controls.CheckBox cbTimePref;
		protected Welririx.UI.Web.Controls.CheckBox cbAssignedTo;
		protected Welririx.UI.Web.Controls.CheckBox cbComments;
		/// <summary>
		/// Checkbox and edit-box pairs set which schedule fields are applied; they are bound in the
		/// page markup by these names.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgInspSchedule;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit so Page_Load is attached before the base
		/// init runs.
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
