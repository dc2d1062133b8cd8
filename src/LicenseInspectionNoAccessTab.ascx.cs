using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Business;
using Welririx.Core.Security;


namespace Welririx.CDR.BusinessLicense
{
    #region Overview
    /// <HISTORY_START>
    ///     Table: 
    ///     Modified: Monday, 31 January 2005 9:37:48 AM [UID: admin  Name: System Administrator]
    /// </HISTORY_END>
    #endregion
    public abstract class LicenseInspectionNoAccessTab : System.Web.UI.UserControl
    {

        /// <summary>
        /// This tab has no behaviour of its own; its content is entirely in the markup.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so that Page_Load is hooked up before the
        /// load phase starts.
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
    }
}
