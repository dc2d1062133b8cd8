using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Code-behind for the compliance information page. It only sets the header title and wires the
	/// load handler.
	/// </summary>
	public class LicenseComplianceInfo : Welririx.UI.Web.Controls.Page
	{
		#region Web Controls

		protected Welririx.UI.Web.Controls.NavigationBar NBBldgComplianceInfo;
		protected Welririx.UI.Web.Controls.EditBox EBStatusDateTime;
		protected Welririx.UI.Web.Controls.TextTemplate ttComplianceInfo;
		protected Welririx.UI.Web.Controls.EditBox EBViolationStatus;
		#endregion
		
		#region Page Events
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The title is also set in InitializeComponent, so a change has to be made in both
			// places.
			base.HeaderTitle = "Compliance Information";
		}
		
		override protected void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The designer wiring runs before base.OnInit, so Page_Load is hooked before the base
			// page initialises.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			base.HeaderTitle = "Compliance Information";
															  
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion
	}
}
