/*
 * Code-behind for the page titled "Create License Inspection". It declares the header, navigation
 * bars, edit boxes, comments, group boxes and attachments control that the markup binds to. During
 * OnInit it sets the page's Applet type name and header title, subscribes TextChanged handlers on
 * four edit boxes and hooks Page_Load. Every handler and Page_Load have empty bodies, so the page
 * adds no data logic of its own.
 */
using System;
using Welririx.Core.Data;
using Welririx.Core.Configuration;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.UI.Web.Toolkit;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.EventArgs;
using Welririx.Core.AccessControl;

namespace Welririx.CDR.BusinessLicense
{
    public class CreateLicenseInspection : Welririx.UI.Web.Controls.Page
    {

        protected Welririx.UI.Web.Controls.Header hdrCreateBldgInspection;

        protected Welririx.UI.Web.Controls.NavigationBar nbCreateBldgInspection;

        protected Welririx.UI.Web.Controls.EditBox ebInspectionType;

        protected Welririx.UI.Web.Controls.EditBox ebApplicationNumber;

        protected Welririx.UI.Web.Controls.EditBox ebLocation;

        protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;

        protected Welririx.UI.Web.Controls.NavigationBar nbCreateBldgInspType;

        protected Welririx.UI.Web.Controls.HTMLComments hcComments;

        protected Welririx.UI.Web.Controls.EditBox ebCallDateTime;

        protected Welririx.UI.Web.Controls.EditBox ebScheduledDateTime;

        protected Welririx.UI.Web.Controls.GroupBox Groupbox2;

        protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;

        protected Welririx.UI.Web.Controls.GroupBox gbInspectionInfo;

        protected Welririx.UI.Web.Controls.EditBox ebTimePreference;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            // Wiring runs before base.OnInit, so the Applet name, header title and handlers are
            // already set when the base page's own initialization runs.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.ebApplicationNumber.TextChanged += new System.EventHandler(this.ebApplicationNumber_TextChanged);
            this.ebInspectionType.TextChanged += new System.EventHandler(this.ebInspectionType_TextChanged);
            this.ebCallDateTime.TextChanged += new System.EventHandler(this.EditBox2_TextChanged);
            this.ebTimePreference.TextChanged += new System.EventHandler(this.ebTimePreference_TextChanged);
            this.Applet = "Welririx.CDR.BusinessLicense.CreateLicenseInspectionApplet";
            this.HeaderTitle = "Create License Inspection";
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private void EditBox1_TextChanged(object sender, EventArgs e)
        {
        }

        private void EditBox2_TextChanged(object sender, EventArgs e)
        {

        }

        private void DropDownBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void ebInspectionType_TextChanged(object sender, EventArgs e)
        {

        }

        private void ebTimePreference_TextChanged(object sender, EventArgs e)
        {

        }

        private void ebApplicationNumber_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
