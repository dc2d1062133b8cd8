/*
 * Loads one inspection detail and its log entries by key, then opens the detail log page in a
 * window. Both components are added to CompList under "Detail" and "DetailLog" before loading, so
 * the page can bind to them. With an empty key the window still opens, but neither component is
 * loaded.
 */
using System;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.Core.SystemConfig;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Menu;
using Welririx.UI.Web.Events;

using Welririx.Property;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Summary description for LicenseInspectionDetailLogApplet.
	/// </summary>
	public class LicenseInspectionDetailLogApplet : ChildVisualApplet
	{
		private const string m_DETAIL = "Detail";
		private const string m_DETAILLOG = "DetailLog";

		#region Overrides
		protected override Result SetDefaultValues()
		{
			Result r = Result.Success;
			try
			{
				r = base.SetDefaultValues();
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return r;
		}
		#endregion

		#region Public
		public Result InitView(object oKey)
		{
			Result r = Result.Success;

			try
			{
				// A key whose text is not an integer makes int.Parse throw. The exception is shown
				// in an error box and the window is not opened.
				string sKey = oKey.ToString();

				IInspectionDetail oDetail =
					(IInspectionDetail)NewComponent("Welririx.CDR.BusinessLicense.InspectionDetail");

				IInspectionDetailLogCollection oDetailLogColl =
					(IInspectionDetailLogCollection)NewComponent("Welririx.CDR.BusinessLicense.InspectionDetailLogCollection");

				if ((oDetail != null) && (oDetailLogColl != null))
				{
					CompList.Add(oDetail, m_DETAIL);
					CompList.Add(oDetailLogColl, m_DETAILLOG);

					if (sKey.Length > 0)
					{
						oDetail.InspectionDetailKey = int.Parse(sKey);
						oDetailLogColl.InspectionDetail = int.Parse(sKey);
						r = oDetail.LoadByKey();
						// The log collection loads only after the detail loads successfully. The
						// window opens whether or not either load succeeded.
						if (r.IsSuccess)
						{
							r = oDetailLogColl.Load();
						}
					}

					OpenWindow(PagePath + "/LicenseInspectionDetailLog.aspx", 673, 536);
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return r;
		}
		#endregion
	}
}
