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
	/// Code-behind for the inspection code violation page. The fields bind to markup controls with
	/// the same ids, and there is no page logic of its own.
	/// </summary>
	public class LicenseInspCodeViolation : Welririx.UI.Web.Controls.Page
	{
		#region Web Controls
		protected Welririx.UI.Web.Controls.EditBox ebCodeViolation;		
		protected Welririx.UI.Web.Controls.EditBox ebCodeViolDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebCodeViolStatus;
		protected Welririx.UI.Web.Controls.EditBox ebCodeViolStatusDateTime;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments2;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox5;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
        protected Welririx.UI.Web.Controls.EditBox Editbox1;

        protected Welririx.UI.Web.Controls.NavigationBar NBBldgConditions;
		#endregion
		
		#region Page Events

		/// <summary>
		/// Kept empty so the designer-wired Load handler has a target.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}

		
		override protected void OnInit(System.EventArgs e)
		{
			//
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            
            // The designer wiring runs first, and base initialisation follows after it.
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
