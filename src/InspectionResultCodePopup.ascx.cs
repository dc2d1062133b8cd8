/*
 * Code-behind for a user control that declares a check box, two edit boxes, a grid and a search
 * grid layout for its markup to bind to. Its only wiring attaches the empty Page_Load to Load
 * during OnInit, so it adds no behaviour beyond those declarations.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.Core.Configuration;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.UI.Web.Toolkit;
using Welririx.UI.Web.Events;
using Welririx.Core.Search.SearchBuilding;
using Welririx.Core.Search;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls.EventArgs;

namespace Welririx.CDR.BusinessLicense
{
    public class BusinessLicenseInspectionResultCodePopup : System.Web.UI.UserControl
    {

        protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;

        protected Welririx.UI.Web.Controls.EditBox ebResultCode;

        protected Welririx.UI.Web.Controls.EditBox ebCodeDesc;

        protected Welririx.UI.Web.Controls.Grid gInspResult;

        protected Welririx.UI.Web.Controls.SearchGridLayout RG;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent comes before base.OnInit, so the Load handler is in place before
            // the base control initializes.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }

    }
}
