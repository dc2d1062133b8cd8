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
    ///     Modified: Friday, November 24, 2006 2:45:35 PM [UID: admin  Name: System Administrator]
    /// </HISTORY_END>
    #endregion
    public abstract class LicenseInspectionPopup : System.Web.UI.UserControl
    {
        
        #region Grid Columns
        /// <summary>
        /// The numbered column names are bound to IDs in the markup, so renaming any of them also
        /// requires editing the .ascx.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
        protected Welririx.UI.Web.Controls.GridColumn gcApplKey;
        #endregion

        protected Welririx.UI.Web.Controls.Grid gdSearch;
        protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
        protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
        protected Welririx.UI.Web.Controls.SearchRange srInspNo;
        /// <summary>
        /// SearchGridLayout ties the search criteria group to the results grid.
        /// </summary>
        protected Welririx.UI.Web.Controls.SearchGridLayout RG;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn6;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// The handler has to be attached in OnInit, before base.OnInit, or Page_Load would never
        /// be wired.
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
        ///    Required method for Designer support - do not modify
        ///    the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }

        /// <summary>
        /// This handler is not attached in InitializeComponent, so it only runs if the markup wires
        /// it.
        /// </summary>
        private void ebWorkType_TextChanged(object sender, System.EventArgs e)
        {

        }

    }
}
