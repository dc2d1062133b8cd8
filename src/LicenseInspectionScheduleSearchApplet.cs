/*
 * Runs the business-license inspection search used for scheduling. It restricts results to
 * inspections with an empty result code, adds unscheduled-only and unassigned-only filters from
 * the page checkboxes, and narrows to one license number when a key was passed to InitView.
 * InitView stores that key in session under an instance-scoped name, PerformSearch reads it back,
 * and CleanUpStateSettings removes it. Before rows reach the grid, LoadGridData drops those the
 * current user has no scheduling right for. Selected inspection keys are handed to a child
 * scheduling applet, and a separate popup flow writes a chosen license key back into the control
 * that opened it.
 */
using System;
using System.Web;
using System.Collections;
using System.Data;


using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Business;
using Welririx.Search;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.BusinessLicense
{
	public class LicenseInspectionScheduleSearchApplet : SearchApplet
	{
		/// <summary>
		/// ID under which the template setup component is kept in CompList; SetDefaultValues adds
		/// it under this ID and the no-argument InitView reads it back by the same ID.
		/// </summary>
		private const string m_TMPL = "TemplateSetup";

        /// <summary>
        /// Session key for the license number passed to InitView, prefixed with the view instance
        /// ID so separate instances of this applet keep separate values.
        /// </summary>
        private String KeyValue
        {
            get { return VContext.InstanceId + "_InfoViewerInitVal"; }
        }

        /// <summary>
        /// Session key holding the ID of the control that opened the licenses popup; it is written
        /// in BldgApplicationsPopup and read and removed in PopupClosed.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }


        /// <summary>
        /// Both session entries are removed after the base cleanup, so no stale license number or
        /// popup source stays in session once this applet is done.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            VContext.Session.Remove(this.KeyValue);
            VContext.Session.Remove(SessionPopupSource);
        }

        protected override Welririx.Core.Result SetDefaultValues()
		{
			// Defaults are loaded only when the base step succeeds; on failure its result is
			// returned and CompList is left untouched.
			Welririx.Core.Result res = base.SetDefaultValues ();
			if (res.IsSuccess)
			{
				if (CompList != null)
				{
					// Emptying CompList first means the template loaded below is its only
					// component afterwards.
					this.CompList.Clear();
				}
				ITemplateSetup template = (ITemplateSetup)NewComponent("Welririx.CDR.TemplateSetup", this.CurrentUser);
				if (template != null)
				{
					// The template is keyed by the business-license product family and loaded
					// before it is registered; if NewComponent returns null, no template is
					// registered.
					template.PrimaryKey = CDRProductFamily.BusinessLicense;
					template.LoadByKey();
					this.CompList.Add(template, m_TMPL);
				}
			}
			return res;
		}

        #region InitViews

        /// <summary>
        /// oKey must be a string or null, since the cast below throws for any other type. The key
        /// is kept in session, and PerformSearch later turns it into an equality filter on the
        /// license number.
        /// </summary>
        public Result InitView(object oKey, bool bOpenInWindow)
        {
            Result res = Result.Success;

            string szTemp = (string)oKey;
            VContext.Session[this.KeyValue] = oKey;

            base.InitView(bOpenInWindow, true, PagePath + "/LicenseInspectionScheduleSearch.ascx");
            return res;
        }

        /// <summary>
        /// Same session handling as the overload above, but calls the two-argument base InitView
        /// with true.
        /// </summary>
        public override Result InitView(object oKey)
        {
            Result res = Result.Success;

            string szTemp = (string)oKey;
            VContext.Session[this.KeyValue] = oKey;

            base.InitView(true, PagePath + "/LicenseInspectionScheduleSearch.ascx");
            return res;
        }

        /// <summary>
        /// No license-number key is stored here. A key left in session by an earlier InitView(oKey)
        /// call still applies to PerformSearch until CleanUpStateSettings removes it.
        /// </summary>
        public override Result InitView()
		{
			Result res = Result.Success;
			
			ITemplateSetup template = (ITemplateSetup) this.CompList.GetByID(m_TMPL);
			res = base.InitView (false, PagePath + "/LicenseInspectionScheduleSearch.ascx");

			return res;
		}

        #endregion

        #region Search

        /// <summary>
        /// The where list is built in three parts: a nested group matching an empty inspection
        /// result code, the checkbox filters, and the license number from session. The whole list
        /// is then passed to PerformSearchAddingWhereOps.
        /// </summary>
        public override Result PerformSearch()
        {
            Result res = Result.Success;

            String sControlName = null;
            Boolean boolVal = false;

            DBOperativeCollection collComplexWhere = new DBOperativeCollection();
            DBOperativeCollection nestedWhere = new DBOperativeCollection();

            // Four forms of an empty result code are covered: a database null, the text null, an
            // empty string and a single space. The group is nested with Union between its members
            // and joined to the other conditions with And.
            nestedWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.InspectionResult.Code", ComparisonOperator.IsNull));
            nestedWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.InspectionResult.Code", ComparisonOperator.IsNull, "null"));
            nestedWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, ""));
            nestedWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, " "));

            collComplexWhere.Add(new IDOpNestCollection(nestedWhere, Concatinator.Union, Concatinator.And));

            // Controls are matched by the end of their key, so the checkbox IDs are found whatever
            // precedes them in the key. Each matching value is unboxed to bool, so it must hold a
            // bool.
            IDictionaryEnumerator myEnumerator = VContext.ControlValues.GetEnumerator();

            if (myEnumerator != null)
            {
                while (myEnumerator.MoveNext())
                {
                    sControlName = myEnumerator.Key.ToString();
                    if (sControlName.EndsWith("cbUnscheduledOnly"))
                    {
                        boolVal = (bool)myEnumerator.Value;
                        if (boolVal)
                        {
                            // Example: with cbUnscheduledOnly ticked, the search also requires
                            // Inspection.IsScheduled = N. Unticked, it adds nothing, so scheduled
                            // and unscheduled inspections are both returned.
                            collComplexWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.IsScheduled", ComparisonOperator.Equal, "N"));
                        }
                    }
                    else if (sControlName.EndsWith("cbUnassignedOnly"))
                    {
                        boolVal = (bool)myEnumerator.Value;
                        if (boolVal)
                        {
                            collComplexWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.IsAssigned", ComparisonOperator.Equal, "N"));
                        }
                    }
                }
            }

            // The session value is turned into text with ToString and compared for equality, so a
            // key of 1234 matches only license number 1234.
            if (VContext.Session[KeyValue] != null)
            {
                string InitVal = VContext.Session[KeyValue].ToString();
                collComplexWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.LicenseApplication.LicenseNumber", ComparisonOperator.Equal, InitVal));
            }

            if (collComplexWhere.Count > 0)
            {
                res = PerformSearchAddingWhereOps(collComplexWhere);
            }
            else
            {
                res = base.PerformSearch();
            }

            return res;
        }

        /// <summary>
        /// Access filtering runs before the base loads the grid, so only rows the user may schedule
        /// are passed on; both results are combined with +=.
        /// </summary>
        protected override Welririx.Core.Result LoadGridData(DataTablePager table, Welririx.UI.Web.Controls.GridState gridState)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            //Remove any inspections from the table that the user does not have access to update
            result += this.RemoveTypesWithoutAccess(ref table);

            result += base.LoadGridData(table, gridState);

            return result;
        }

        #endregion  //Search 

        #region Actions

        /// <summary>
        /// Callback for the scheduling applet. The info arguments are ignored, selections are
        /// cleared, and the search is rerun with the same session key and checkbox values.
        /// </summary>
        public Result LicenseInspectionScheduleClosed(params object[] info)
        {
            // clear grid of selected rows
            GridState gridState = this.GetControlValueContaining("gBldgInspections") as GridState;
            if (gridState != null)
                gridState.ClearSelections();

            return PerformSearch();
        }

        //This Method performed in case when Schedule Inspection button pressed
        public Result OnScheduleInspection()
        {
            Result result = Result.Success;
            ArrayList listKeys = null;

            listKeys = GetSelectedInspections();
            // A null list (no grid found or nothing selected) and an empty list both show the
            // localized GridEntryMustBeSelected message instead of opening the child applet.
            if (listKeys != null && listKeys.Count > 0)
            {
                CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionScheduleApplet",
                                new EventDelegate(LicenseInspectionScheduleClosed), 
                                new Object[] {listKeys} );
            }
            else
            {
                string strErrorMessage = LoadLocalString("GridEntryMustBeSelected");
                OpenMessageBox(strErrorMessage);
            }

            return result;
        }

        //This Method performed in case when Schedule Inspection button pressed in map drawer Component Grid
        public Result OnScheduleInspectionFromMapDrawer(ComponentList complist)
        {
            Result result = Result.Success;
            ArrayList listKeys = null;

            listKeys = GetInspectionKeys(complist);
            // Unlike OnScheduleInspection, there is no empty check here, and Success is returned
            // whatever CallChildApplet returns.
            CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionScheduleApplet",
                            new EventDelegate(LicenseInspectionScheduleClosed),
                            new Object[] {listKeys});
            return result;
        }

        //This Method performed in case when Schedule Inspection button pressed in Data View - ActionMenu
        public Result OnScheduleInspectionFromGIS(ComponentList complist)
        {
            Result result = Result.Success;
            ArrayList listKeys = null;

            listKeys = GetInspectionKeys(complist);
            // No close callback is given, so the grid is not cleared or searched again when the
            // scheduling applet closes; the child call's result is returned.
            return CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionScheduleApplet",
                                    null,
                                    new Object[] {listKeys});
        }

        /// <summary>
        /// Returns the InspectionKey of each selected row in the first control-values entry ending
        /// in gBldgInspections, or null when that grid has no selection. For a row whose
        /// Inspection.InspectionKey cell holds 57, the value 57 is added; non-integer text makes
        /// int.Parse throw. Rows without such a cell add nothing, so the list can be shorter than
        /// the selection.
        /// </summary>
        private ArrayList GetSelectedInspections()
        {
            ArrayList listKeys = null;
            string sControlName = "";
            foreach (DictionaryEntry myDE in VContext.ControlValues)
            {
                if (myDE.Key.ToString().EndsWith("gBldgInspections"))
                {
                    sControlName = myDE.Key.ToString();
                    break;
                }
            }

            if (sControlName != null)
            {
                GridState grid = this.GetControlValue(sControlName) as GridState;

                if (grid != null  &&  grid.SelectedRows.Count > 0)
                {
                    listKeys = new ArrayList(grid.SelectedRows.Count);
                    foreach (GridState.GridRow select in grid.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in select.Cells)
                        {
                            if (cell.Column.ID != null  &&  cell.Column.Bind.CompareTo("Inspection.InspectionKey") == 0)
                            {
                                listKeys.Add(int.Parse(cell.Value.ToString()));
                                break;
                            }
                        }
                    }
                }
            }

            return listKeys;
        }

        /// <summary>
        /// Collects InspectionKey from every entry of the component list; each value must be an
        /// IInspection or the cast throws. An empty component list gives an empty ArrayList, not
        /// null.
        /// </summary>
        private ArrayList GetInspectionKeys(ComponentList complist)
        {
            ArrayList listKeys = new ArrayList(complist.Count);
            IInspection objInspection = null;

            foreach (DictionaryEntry myEntry in complist)
            {
                objInspection = (IInspection)myEntry.Value;
                listKeys.Add(objInspection.InspectionKey);
            }

            return listKeys;
        }

        #endregion  //Actions 

        #region Popup

        /// <summary>
        /// The ID of the control that raised the event is saved before the licenses popup opens, so
        /// PopupClosed knows where to write the chosen key. The single true argument is passed to
        /// the popup applet as given.
        /// </summary>
        public Result BldgApplicationsPopup()
        {
            Result result = Result.Success;
            object[] parms = {true};

            this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.BusinessLicense.LicensesPopupApplet", new EventDelegate(PopupClosed), parms);
            return result;
        }

        /// <summary>
        /// Writes the popup's selected key, converted to a string, into the remembered control.
        /// When info is empty, is not a GridState, or the session entry is gone, nothing is written
        /// and Success is returned. With no selected key, the session entry is still removed.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            if (info != null)
            {
                if ((info.Length > 0)  &&  (info[0] is GridState))
                {
                    if (this.VContext.Session[SessionPopupSource] != null) 
                    {
                        String szIDasString = (string) this.VContext.Session[SessionPopupSource];

                        this.VContext.Session.Remove(SessionPopupSource);
                        Welririx.UI.Web.Controls.GridState state = info[0] as Welririx.UI.Web.Controls.GridState;
                        if (state.SelectedKey != null)
                        {
                            return SetControlValue(szIDasString, Converter.CastToString(state.SelectedKey));
                        }
                    }
                }
            }

            return Result.Success;
        }
        #endregion  //Popup

        #region SupportMethods

        /// <summary>
        /// Drops rows whose license type, inspection type and license status give the current user
        /// no schedule right. Example: type Retail, inspection FIRE and status OPEN check the right
        /// path ending Application Types/Retail/Inspection/FIRE/Schedule Inspection/Schedule
        /// Inspection together with the status path ending Status/OPEN. Each of the three columns
        /// is cast to string, so a DBNull there throws.
        /// </summary>
        private Result RemoveTypesWithoutAccess(ref DataTablePager table)
        {
            Result retCode = Result.Success;
            ArrayList rowsThatDontBelongInView = new ArrayList();
            ILicenseApplication license = (ILicenseApplication)NewComponent("Welririx.CDR.BusinessLicense.LicenseApplication");

            // If the license component cannot be created, no rows are removed; the component is
            // used only for this check.
            if (license != null)
            {
                string inspType;
                string licenseType;
                string licenseStatus;
                bool hasAccess;

                foreach (DataRow currRow in table.Rows)
                {
                    inspType = (string)currRow["INSPTYPE"];
                    licenseType = (string)currRow["LICENSETYPE"];
                    licenseStatus = (string)currRow["LICSTATUS"];

                    hasAccess = this.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + licenseType + "/Inspection/" + inspType + "/Schedule Inspection/Schedule Inspection",
                                                              "CDR/Business License/Status Codes/Inspection/Schedule Inspection/Status/" + licenseStatus);
                    //Check if user has access to update license inspection
                    if (!hasAccess)
                    {
                        // Rows are only collected here and removed after the loop, so the
                        // collection is not changed while it is being enumerated.
                        rowsThatDontBelongInView.Add(currRow);
                    }
                }

                //Remove rows that user does not have access to update
                foreach (DataRow currRow in rowsThatDontBelongInView)
                {
                    table.Rows.Remove(currRow);
                }
            }

            // Always returns Success; a failed access check removes a row rather than producing an
            // error.
            return retCode;
        }


        #endregion		
	}
}
