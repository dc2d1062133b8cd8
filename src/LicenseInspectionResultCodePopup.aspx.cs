using System;

/// <summary>
/// Lookups. Result Code Look-up.
/// 
/// </summary>
namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// License Inspection Result Code Popup
	/// 
	/// </summary>
	/// 
	public class LicenseInspectionResultCodePopup : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebResultCode;
		protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
		protected Welririx.UI.Web.Controls.EditBox ebCodeDesc;
		protected Welririx.UI.Web.Controls.Grid gInspResult;
		protected Welririx.UI.Web.Controls.NavigationBar NBBldgInspectionResultCodePopup;

		private void Page_Load(object sender, System.EventArgs e)
		{
			this.HeaderTitle = "Result Code Popup";
			
		}

		#region Web Forms
		/// <summary>
		/// InitializeComponent must run before base.OnInit so Page_Load is attached and sets the
		/// header title.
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
