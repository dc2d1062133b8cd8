using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.BusinessLicense
{
    #region Overview
    /// <OVERVIEW>
    ///     Shows a licence (application) read-only: opened with its key by the record-result and
    ///     inspection viewer applets, and as the zoom of the to-do list's licence column.
    /// </OVERVIEW>
    #endregion
    public class LicApplicationViewerApplet : ChildVisualApplet
    {
        private const string m_LICENSE = "LicenseApplication";

        protected override string PageUrl
        {
            get { return PagePath + "/LicApplicationViewer.aspx"; }
        }

        /// <summary>The licence key (int, or its text).</summary>
        public override Result InitView(object key)
        {
            ILicenseApplication license = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication");
            license.LicenseKey = Converter.CastToInt(key);
            Result res = license.LoadByKey();
            if (res.IsNoDataFound)
            {
                return OpenMessageBox("License " + license.LicenseKey + " was not found.");
            }
            if (res.IsSuccess)
            {
                res = license.LicenseDetails.Load();
                CompList.Add(license, m_LICENSE);
                res += InitView();
            }
            return res;
        }
    }
}
