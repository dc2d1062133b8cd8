/*
 * Code-behind for a page whose header title is "Reschedule Inspection". It sets that title while
 * OnInit wires the page and sets it again in Page_Load, and adds no other behaviour.
 */
using System;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.Core.Configuration;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.UI.Web.Toolkit;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.EventArgs;

namespace Welririx.CDR.BusinessLicense
{
    public class LicenseComplianceInfoReInspection : Welririx.UI.Web.Controls.Page
    {

        private void Page_Load(object sender, EventArgs e)
        {
            this.HeaderTitle = "Reschedule Inspection";
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.HeaderTitle = "Reschedule Inspection";
            this.Load += new System.EventHandler(this.Page_Load);
        }

    }
}
