/*
 * Lists inspections that have no recorded result and lets the user record results for the selected
 * rows. The search can be limited to one license number and to inspections assigned to the current
 * employee. The InitView overloads build the starting criteria and hand the .ascx layout to the
 * base search. A license number passed in is kept in session under an instance-specific key;
 * PerformSearch reads it on every search and CleanUpStateSettings removes it. Record-result
 * actions collect inspection keys and open a single or group child applet, and OnUpdateGrid reruns
 * the search when a child reports true. Two popup pairs copy a popup's selection into a form
 * control.
 */
using System;
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Summary description for LicenseInspectionRecordResultSearchApplet.
    /// </summary>
    /// 
    public class LicenseInspectionRecordResultSearchApplet : Welririx.Search.SearchApplet
    {
        #region variables
        private const string m_INSP = "Inspection";
        /// <summary>
        /// Shown by OnRecordResult when GetMultipleInspectionKeys returns null, which happens when
        /// the grid ID or grid state is missing or no row is selected.
        /// </summary>
        private const string NOINSPECTIONMSG = "No inspections are selected in the grid.";
        #endregion

        // constructor
        public LicenseInspectionRecordResultSearchApplet()
        {
        }

        protected override void CleanUpStateSettings()
        {
            // The base cleanup runs first; the license number is then dropped so later searches in
            // this instance are no longer limited to that license.
            base.CleanUpStateSettings();
            
            this.VContext.Session.Remove(this.KeyValue);
        }

        //Session values should be unique to page and instance
        protected string SessionPopupSource 
        {
            get
            {
                // Holds the ID of the control that opened the licenses popup;
                // BldgApplicationsPopup sets it and PopupClosed clears it.
                return this.VContext.InstanceId + "_SOURCE";
            }
        }

        private string KeyValue
        {
            get
            {
                // Holds the key passed to InitView(object); PerformSearch adds a license filter
                // only while this entry exists.
                return this.VContext.InstanceId + "_InfoViewerInitVal";
            }
        }

        #region inits

        /// <summary>
        /// Initialize the search for the given license number.
        /// Override.
        /// </summary>
        /// <returns></returns>
        public override Welririx.Core.Result InitView(object oKey)
        {
            Result res = new Result();

            //if there is key passed in, get set it.
            string licenseNumber = (string) oKey;
            // Saved before the search so that PerformSearch can rebuild the license filter on
            // every later run, including the refresh in OnUpdateGrid.
            this.VContext.Session[this.KeyValue] = oKey;

            //Create criteria operatives
            Welririx.Core.Data.DBOperativeCollection dbOpCol = new DBOperativeCollection();
            // A result code of a single space counts as no result here; PerformSearch also accepts
            // null and empty codes.
            dbOpCol.Add(new Welririx.Core.Data.IDOperativeByCommonID ("CDR.BusinessLicense", "Inspection.InspectionResult.Code", ComparisonOperator.ISEQUALTO, " "));
            dbOpCol.Add(new Welririx.Core.Data.IDOperativeByCommonID ("CDR.BusinessLicense", "Inspection.LicenseApplication.LicenseNumber", ComparisonOperator.ISEQUALTO, oKey));
            // When the current employee's ID is a single space, no assignee filter is added and
            // inspections for every assignee are listed.
            if (((IEmployeeBase)CurrentUser.Employee).EmployeeID != " ")
            {
                dbOpCol.Add(new Welririx.Core.Data.IDOperativeByCommonID ("CDR.BusinessLicense", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.ISEQUALTO, ((IEmployeeBase)CurrentUser.Employee).EmployeeID.ToString()));
            }
            //Call base InitView which calls PerformSearch
            res = this.InitView(false, true, PagePath + "/LicenseInspectionRecordResultSearch.ascx", dbOpCol);
            return res;
        }
        /// <summary>
        /// Initialize the search.
        /// </summary>
        /// <returns></returns>
        public Welririx.Core.Result InitView(int key, bool bOpenInWindow)
        {
           // Same criteria as InitView() without a license filter; the caller decides through
           // bOpenInWindow whether the search opens in a window.
           Welririx.Core.Data.DBOperativeCollection dbOpCol = new DBOperativeCollection();
            dbOpCol.Add(new Welririx.Core.Data.IDOperativeByCommonID ("CDR.BusinessLicense", "Inspection.InspectionResult.Code", ComparisonOperator.ISEQUALTO, " "));
            if (((IEmployeeBase)CurrentUser.Employee).EmployeeID != " ")
            {
                dbOpCol.Add(new Welririx.Core.Data.IDOperativeByCommonID ("CDR.BusinessLicense", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.ISEQUALTO, ((IEmployeeBase)CurrentUser.Employee).EmployeeID.ToString()));
            }
            //Call base InitView which calls PerformSearch
            return this.InitView(bOpenInWindow, true, PagePath + "/LicenseInspectionRecordResultSearch.ascx", dbOpCol);
        }

        /// <summary>
        /// Initialize the newly created LicenseInspectionRecordResultSearchApplet
        /// </summary>
        /// <returns>Result</returns>
        public override Result InitView()
        {
            //Create criteria operatives
            Welririx.Core.Data.DBOperativeCollection dbOpCol = new DBOperativeCollection();
            dbOpCol.Add(new Welririx.Core.Data.IDOperativeByCommonID ("CDR.BusinessLicense", "Inspection.InspectionResult.Code", ComparisonOperator.ISEQUALTO, " "));
            if (((IEmployeeBase)CurrentUser.Employee).EmployeeID != " ")
            {
                dbOpCol.Add(new Welririx.Core.Data.IDOperativeByCommonID ("CDR.BusinessLicense", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.ISEQUALTO, ((IEmployeeBase)CurrentUser.Employee).EmployeeID.ToString()));
            }
            //Call base InitView which calls PerformSearch
            return this.InitView(true, PagePath + "/LicenseInspectionRecordResultSearch.ascx", dbOpCol);
        }

        #endregion

        #region PerformSearch

        /// <summary>
        /// PerformSearch
        /// </summary>
        /// <returns></returns>
        public override Result PerformSearch()
        {
            // The criteria are rebuilt on each call: the no-result group, plus the license filter
            // when a license number is in session, passed to the base as extra where operatives.
            Result res = Result.Success;
            Welririx.Core.Data.DBOperativeCollection dbOpColHold = new DBOperativeCollection();

            Welririx.Core.Data.DBOperativeCollection dbOpColResultHold = new DBOperativeCollection();
            dbOpColResultHold.Add(new Welririx.Core.Data.IDOperativeByCommonID ("CDR.BusinessLicense", "Inspection.InspectionResult.Code", Welririx.Core.Data.ComparisonOperator.ISNULL));
            dbOpColResultHold.Add(new Welririx.Core.Data.IDOperativeByCommonID ("CDR.BusinessLicense", "Inspection.InspectionResult.Code", ComparisonOperator.ISEQUALTO, ""));
            dbOpColResultHold.Add(new Welririx.Core.Data.IDOperativeByCommonID ("CDR.BusinessLicense", "Inspection.InspectionResult.Code", ComparisonOperator.ISEQUALTO, " "));

            // The three result-code conditions are nested with OR, so a row matches when its code
            // is null, empty or a single space.
            dbOpColHold.Add(new Welririx.Core.Data.IDOpNestCollection(dbOpColResultHold, Welririx.Core.Data.Concatinator.OR, Concatinator.NONE));
            if (this.VContext.Session[this.KeyValue] != null)
            {
                // ToString turns whatever InitView(object) stored into the license number text
                // used in the filter.
                string licenseNumber = this.VContext.Session[this.KeyValue].ToString();
                dbOpColHold.Add(new Welririx.Core.Data.IDOperativeByCommonID ("CDR.BusinessLicense", "Inspection.LicenseApplication.LicenseNumber", ComparisonOperator.ISEQUALTO, licenseNumber));
            }
                
            res = this.PerformSearchAddingWhereOps(dbOpColHold);
            return res;
        }
        #endregion

        #region ApplicationGroup

        public Result OnGroupNamePopup()
        {
            Result res = Result.Success;
            string grpName;
            // Reads the text of the control whose ID contains ebGroupName; it goes to the group
            // popup along with the BL product family.
            grpName = this.GetControlValueContaining("ebGroupName").ToString();
           
            // When the popup closes, OnGroupClosePopup receives the popup's grid state.
            res = res + base.CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", new Welririx.UI.Web.Events.EventDelegate(this.OnGroupClosePopup), true, CDRProductFamily.BL, grpName);
            return res;
        }

        public Result OnGroupClosePopup(params object[] val)
        {
            Result res = Result.Success;
            // If the first argument is not a grid state, nothing is changed and success is
            // returned.
            if (val != null && val.Length > 0 && val[0] is Welririx.UI.Web.Controls.GridState)
            {
                Welririx.UI.Web.Controls.GridState grid = val[0] as Welririx.UI.Web.Controls.GridState;
                if (grid != null && grid.SelectedRows.Count > 0)
                {
                    Welririx.UI.Web.Controls.GridState.GridRow gridRow;
                    IEnumerator rowEnumerator = grid.SelectedRows.GetEnumerator();

                    // When several rows are selected, each row overwrites the saved key and the
                    // name, so the last row enumerated wins.
                    while (rowEnumerator.MoveNext())
                    {
                        gridRow = (Welririx.UI.Web.Controls.GridState.GridRow) rowEnumerator.Current;
                        foreach (Welririx.UI.Web.Controls.GridState.GridCell gridCell in gridRow.Cells)
                        {
                            if (gridCell.Column.ID != null)
                            {
                                if (gridCell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                {
                                    // int.Parse throws if the key cell does not hold an integer.
                                    int appGroupKey = int.Parse(gridCell.Value.ToString());
                                    if (appGroupKey > 1)//reject global setting
                                        this.SaveStateValue("ApGroupKey", int.Parse(gridCell.Value.ToString()));
                                }
                                else if (gridCell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                    this.SetControlValue(this.VContext.SourceID, gridCell.Value.ToString(), new object[0]);
                            }
                        }
                    }
                }
            }
            return res;
        }
        #endregion

        #region record Result and Update Grid
        public Result OnRecordResult()
        {
            Result res = Result.Success;
            // Null means nothing is selected; otherwise there is one slot per selected row.
            int[] insKey = GetMultipleInspectionKeys();
            // One key opens the single record-result applet with that key; several open the group
            // applet with the whole array as one argument. Both children report back to
            // OnUpdateGrid.
            if (insKey != null)
            {
                // only one inspection selected - open Record Result directly
                if (insKey.Length == 1)
                    this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet", new Welririx.UI.Web.Events.EventDelegate(this.OnUpdateGrid), insKey[0]);
                    // several inspections selected - open Group Record Result
                else
                    this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultGroupApplet", new Welririx.UI.Web.Events.EventDelegate(this.OnUpdateGrid), (object) insKey);
            }
            else
                this.OpenMessageBox(LicenseInspectionRecordResultSearchApplet.NOINSPECTIONMSG, new object[0]);
            // The child applet's result is not merged into res, so this returns success even when
            // the message box is shown.
            return res;
        }

        public Result OnUpdateGrid(params object[] vals)
        {
            Result res = Result.Success;

            // Only a first value of true triggers the refresh; false leaves the grid as it is.
            if (vals.Length > 0 && (bool)vals[0])
            {
                // Running the search again drops inspections whose result was just recorded,
                // because they no longer match the no-result criteria.
                res = this.PerformSearch();
                if (res.IsSuccess)
                {
                    // Selections are cleared only after a successful search, so the next Record
                    // Result starts with no rows selected.
                    Welririx.UI.Web.Controls.GridState grid = (Welririx.UI.Web.Controls.GridState)base.GetControlValContaining("gBldgInspections");
                    if (grid != null)
                        res = grid.ClearSelections();
                }
            }
            return res;
        }
        #endregion

       /// <summary>
        /// OnRecordResultFromGIS - Look for InspectionKeys. If there is more than one,
        /// open Group record results, otherwise open Record Result
        /// </summary>
        /// <param name="cl"></param>
        /// <returns>Result</returns>
        /// 
        public Result OnRecordResultFromGIS(ComponentList cl)
        {
            Result res = Result.Success;
            // An empty list opens nothing and returns success; the check also makes sure
            // inspKeysArray[0] exists.
            if (cl.Count > 0)
            {
                // Each component is cast to IInspection and then to IInspectionBase; a component
                // of another type throws InvalidCastException.
                var inspKeys = cl.Select(x => ((IInspectionBase)(IInspection)x).InspectionKey);
                int[] inspKeysArray = inspKeys.ToArray();

                // For example, three components give three keys and open the group applet, while
                // one component opens the single applet with its key. No callback is passed, so
                // the grid is not refreshed afterwards.
                if (inspKeysArray.Length > 1)
                    res = res + base.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultGroupApplet", null, (object) inspKeysArray);
                else
                    res = res + base.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet", null, inspKeysArray[0]);
            }
            return res;
        }

        /// <summary>
        /// Gets the InspectionKey for the current grid row.
        /// </summary>
        private int GetInspectionKey()
        {
            int key = 0;

            string ctlID = "";
            // Takes the first control-value entry whose key ends with gBldgInspections, whatever
            // prefix the rendered ID carries.
            foreach (System.Collections.DictionaryEntry objHold in VContext.ControlValues)
            {
                if (objHold.Key.ToString().EndsWith("gBldgInspections"))
                {
                    ctlID = objHold.Key.ToString();
                    break;
                }
            }
            
            if (ctlID != null)
            {
                Welririx.UI.Web.Controls.GridState grid = this.GetControlValue(ctlID) as Welririx.UI.Web.Controls.GridState;
                // A grid with no SelectedKey shows the message box and returns 0.
                if (grid != null && grid.SelectedKey != null)
                {
                    if (grid.SelectedRows.Count > 0)
                    {
                        Welririx.UI.Web.Controls.GridState.GridRow gridRow;
                        IEnumerator rowEnumerator = grid.SelectedRows.GetEnumerator();

                        while (rowEnumerator.MoveNext())
                        {
                            gridRow = (Welririx.UI.Web.Controls.GridState.GridRow) rowEnumerator.Current;

                            foreach (Welririx.UI.Web.Controls.GridState.GridCell gridCell in gridRow.Cells)
                            {
                                if (gridCell.Column.ID != null && gridCell.Column.Bind.CompareTo("Inspection.InspectionKey") == 0)
                                {
                                    key = int.Parse(gridCell.Value.ToString());
                                    // The break leaves only the cell loop, so with several
                                    // selected rows the key from the last row enumerated is
                                    // returned.
                                    break;
                                }
                            }
                        } 
                    }
                }
                else
                    this.OpenMessageBox("Select a row from the grid.");
            }
            // Returns 0 when no InspectionKey cell was found.
            return key;
        }

        private int[] GetMultipleInspectionKeys()
        {
            int[] inspKey = null;
            int i = 0;

            // The grid's control ID is read from the control values under the base class's
            // EditBoxGridName entry.
            string ctlID = VContext.ControlValues[Welririx.Search.SearchApplet.EditBoxGridName] as string;
            
            if (ctlID != null)
            {
                Welririx.UI.Web.Controls.GridState grid = this.GetControlValue(ctlID) as Welririx.UI.Web.Controls.GridState;

                if (grid != null && grid.SelectedRows.Count > 0)
                {
                    // One slot per selected row. Because i only advances on a match, a row without
                    // an InspectionKey cell leaves a 0 at the end of the array.
                    inspKey = new int[grid.SelectedRows.Count];
                    Welririx.UI.Web.Controls.GridState.GridRow gridRow;
                    IEnumerator rowEnumerator = grid.SelectedRows.GetEnumerator();

                    while (rowEnumerator.MoveNext())
                    {
                        gridRow = (Welririx.UI.Web.Controls.GridState.GridRow) rowEnumerator.Current;

                        foreach (Welririx.UI.Web.Controls.GridState.GridCell gridCell in gridRow.Cells)
                        {
                            if (gridCell.Column.ID != null && gridCell.Column.Bind.CompareTo("Inspection.InspectionKey") == 0)
                            {
                                inspKey[i] = int.Parse(gridCell.Value.ToString());
                                i++;
                                // Stops at the first key cell, so each row fills at most one slot.
                                break;
                            }
                        }
                    }
                }
            }
            // Null when the grid ID or grid state is missing or no row is selected.
            return inspKey;
        }

        #region GIS and Popup
        /// <summary>
        /// BldgApplicationsPopup
        /// </summary>
        /// <returns></returns>
        public Result BldgApplicationsPopup()
        {
            Result res = Result.Success;
            object[] oParams = new object[1];
            oParams[0] = true;

            // Records which control opened the popup, because PopupClosed must know where to write
            // the chosen license.
            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

            // oParams carries the single value true to the licenses popup; PopupClosed handles its
            // result.
            res = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicensesPopupApplet", new Welririx.UI.Web.Events.EventDelegate(this.PopupClosed), oParams);
            return res;
        }
        /// <summary>
        /// PopupClosed
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Result PopupClosed(params object [] info)
        {
            // A missing or non-grid first argument returns success and changes nothing.
            if (info != null && info.Length > 0)
                if (info[0] is Welririx.UI.Web.Controls.GridState)
                {
                    if ( this.VContext.Session[this.SessionPopupSource] != null)
                    {
                        string sourceID = (string)this.VContext.Session[this.SessionPopupSource];
                        // Removed before use so a later callback cannot write into the same
                        // control again; if the grid has no selected key, the entry is still gone
                        // and nothing is written.
                        this.VContext.Session.Remove(this.SessionPopupSource);

                        Welririx.UI.Web.Controls.GridState grid = info[0] as Welririx.UI.Web.Controls.GridState;
                        // The selected key is converted to text and written into the control that
                        // opened the popup.
                        if (grid.SelectedKey != null)
                            return this.SetControlValue(sourceID, Welririx.Core.Converter.CastToString(grid.SelectedKey), new object[0]);
                    }
                }
            return Result.Success;
        }
        #endregion
    }
}
