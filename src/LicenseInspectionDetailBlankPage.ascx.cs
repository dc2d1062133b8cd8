using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Summary description for LicenseInspectionDetailBlankPage.
	/// </summary>
	public class LicenseInspectionDetailBlankPage : System.Web.UI.UserControl
	{

		/// <summary>
		/// Holds no code; this control shows nothing and only fills the detail area when no row is
		/// selected.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Base OnInit runs after the designer wiring so the Load handler is in place for this
			// request.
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
