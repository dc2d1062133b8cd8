/*
 * Configures the shared inspection-scheduling applet for license inspections by supplying its
 * settings. Components use the list ID Inspection with type IInspection, the view page sits under
 * PagePath, and the size is 800 by 581 with a fixed title. All behavior comes from
 * InspectionScheduleBaseApplet.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.CDR;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Summary description for LicenseInspectionScheduleApplet.
	/// </summary>
	public class LicenseInspectionScheduleApplet : Welririx.CDR.InspectionScheduleBaseApplet
	{
		/// <summary>
		/// Returned by CompListID as the ID of the inspection component the base applet works with.
		/// </summary>
		private const string m_LicenseInspection = "Inspection";
		
		protected override string CompListID
		{
			get {return m_LicenseInspection;}
		}

		protected override Type ComponentType
		{
			get {return typeof(IInspection);}
		}

		protected override int Height
		{
			get {return 581;}
		}

		protected override string Title
		{
			get {return "Schedule License Inspections";}
		}

		protected override string ViewPage
		{
			get {return PagePath + "/LicenseInspectionSchedule.aspx";}
		}

		protected override int Width
		{
			get {return 800;}
		}
	}
}
