using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.CDR.BusinessLicense
{
    #region Overview
    /// <OVERVIEW>
    ///     Child applet of the code-violation grid (LicenseInspectionCodeViolationGrid.ascx): a row
    ///     opens it with the violation key and it shows that violation on LicenseInspCodeViolation.aspx.
    ///     The record-result and viewer applets call its ReloadInspectionsGrid by name after the
    ///     violations changed.
    /// </OVERVIEW>
    #endregion
    public class LicenseInspCodeViolationGridApplet : ChildVisualApplet
    {
        private const string m_VIOLATION = "InspectionCodeViolation";

        protected override string PageUrl
        {
            get { return PagePath + "/LicenseInspCodeViolation.aspx"; }
        }

        /// <summary>The code violation key (int, or its text).</summary>
        public override Result InitView(object key)
        {
            IComponent violation = (IComponent)NewComponent("Welririx.CDR.BusinessLicense.InspectionCodeViolation");
            violation.PrimaryKey = Converter.CastToInt(key);
            CompList.Add(violation, m_VIOLATION);
            Result res = violation.LoadByKey();
            return res.HasFailed ? res : InitView();
        }

        /// <summary>Reloads the violation shown, whose status the parent may have changed.</summary>
        public Result ReloadInspectionsGrid()
        {
            IComponent violation = CompList.GetByID(m_VIOLATION);
            return violation == null ? Result.Success : violation.LoadByKey();
        }
    }
}
