using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    #region Overview
    /// <OVERVIEW>
    ///     The page shown after an inspection is created when no parent applet waits for it: the
    ///     message and the inspection number, whose link opens the viewer applet with the key.
    /// </OVERVIEW>
    #endregion
    public class LicenseApplicationStatusApplet : ChildVisualApplet
    {
        private const string m_MESSAGE = "Message";
        private const string m_NUMBER = "Number";
        private const string m_VIEWER = "ViewerMoniker";
        private const string m_KEY = "ViewerKey";

        protected override string PageUrl
        {
            get { return PagePath + "/LicenseApplicationStatus.aspx"; }
        }

        /// <summary>
        /// CreateLicenseInspectionApplet.SaveLicInspection: (true, true, licence key, message,
        /// inspection number, text after it, viewer moniker, inspection key). The two flags and
        /// the licence key are not used: the page always shows the link.
        /// </summary>
        public Result InitView(bool modal, bool status, int licenseKey, string message, string number,
            string suffix, string viewerMoniker, int key)
        {
            SaveStateValue(m_MESSAGE, message);
            SaveStateValue(m_NUMBER, number + suffix);
            SaveStateValue(m_VIEWER, viewerMoniker);
            SaveStateValue(m_KEY, key);
            return InitView();
        }

        protected override Result InitialLoad()
        {
            Result res = base.InitialLoad();
            HTMLComments message = FindControl<HTMLComments>("hcMessage");
            TextButton link = FindControl<TextButton>("tbInspection");
            if (message != null && link != null)
            {
                message.Text = (string)GetStateValue(m_MESSAGE);
                link.Text = (string)GetStateValue(m_NUMBER);
            }
            return res;
        }

        /// <summary>The number's link: the viewer applet with the key.</summary>
        public Result OnViewInspection()
        {
            return CallChildApplet((string)GetStateValue(m_VIEWER), null, GetStateValue(m_KEY));
        }
    }
}
