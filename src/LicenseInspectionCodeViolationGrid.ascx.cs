using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	///		Summary description for LicenseInspectionCodeViolationGrid.
	/// </summary>
	public class LicenseInspectionCodeViolationGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gInspCodeViols;

		/// <summary>
		/// Holds no code; the grid's data comes from the control markup and the applet that hosts
		/// it.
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
			// InitializeComponent runs before base.OnInit so that Page_Load is wired before the
			// Load event can fire.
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
