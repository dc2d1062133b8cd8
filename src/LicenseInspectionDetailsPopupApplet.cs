/*
 * Shows a modal grid of inspection detail types and hands the chosen one back to the caller. An
 * InitView overload opens the window and can first load an inspection by integer key, saving its
 * license status code in state and copying its inspection type onto the shared detail-type
 * component that SetDefaultValues registers. InitialLoad queries detail types for that type's
 * license type. When RestrictResults is set, it re-queries without the types the user may not add.
 * Row selection toggles the Select button, and OnGridSelected closes the window with the split
 * class name and the key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;


using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Search;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Pop up applet used to display the Inspection Detail Types that you have access to:
    /// </summary>
    #region Overviews
    /// <OVERVIEW>
    ///     Pop up applet used to display the Inspection Detail Types that you have access to.
    /// </OVERVIEW>
    /// <History_START>
    ///     Table: 
    ///     Modified: Thursday, October 21, 2004 1:26:21 PM [UID: admin  Name: System Administrator]
    ///     Table: InspectionDetailType
    ///     Modified: Monday, March 14, 2005 10:25:29 PM [UID: admin  Name: System Administrator]
    ///     Table: InspectionDetailType
    ///     Sub-Table: InspectionType
    ///     Modified: Monday, March 21, 2005 11:34:34 AM [UID: admin  Name: System Administrator]
    ///     Table: InspectionDetailType
    ///     Sub-Table: AccessItem
    ///     Modified: Monday, 18 April 2005 5:03:28 PM [UID: admin  Name: System Administrator]
    ///     Table: InspectionDetailType
    ///     Sub-Table: AccessItem
    ///     Modified: Thursday, April 21, 2005 10:45:33 AM [UID: admin  Name: System Administrator]
    ///     Table: InspectionDetailType
    ///     Sub-Table: AccessItem
    ///     Modified: Wednesday, May 04, 2005 1:59:59 PM [UID: admin  Name: System Administrator]
    ///     Table: InspectionDetailType
    ///     Sub-Table: AccessItem
    ///     Modified: Wednesday, May 04, 2005 4:38:43 PM [UID: admin  Name: System Administrator]
    ///     Table: InspectionDetailType
    ///     Sub-Table: AccessItem
    ///     Modified: Thursday, May 05, 2005 1:30:46 PM [UID: admin  Name: System Administrator]
    ///     Table: InspectionDetailType
    ///     Sub-Table: AccessItem
    ///     Modified: Tuesday, May 10, 2005 4:57:56 PM [UID: admin  Name: System Administrator]
    ///     Table: AccessItem
    ///     Modified: Tuesday, May 10, 2005 4:58:26 PM [UID: admin  Name: System Administrator]
    ///     Table: AccessItem
    ///     Modified: Tuesday, May 10, 2005 4:58:35 PM [UID: admin  Name: System Administrator]
    ///     Table: InspectionDetailType
    ///     Sub-Table: AccessItem
    ///     Modified: Tuesday, May 10, 2005 5:05:04 PM [UID: admin  Name: System Administrator]
    ///     Table: AccessItem
    ///     Modified: Tuesday, May 10, 2005 6:38:27 PM [UID: admin  Name: System Administrator]
    /// </History_END>
    #endregion
    public class LicenseInspectionDetailsPopupApplet : Welririx.UI.Web.ChildVisualApplet
    {
        #region PopUp Constants
        /// <summary>
        /// Title passed to OpenModalWindow by both InitView paths that open the window.
        /// </summary>
        private const string POPUPTITLE = "Inspection Detail Types";
        #endregion

        #region Component Constants
        /// <summary>
        /// Both the CompList ID of the shared detail-type component and the base table name of the
        /// query.
        /// </summary>
        private const string m_DETAIL = "InspectionDetailType";
        /// <summary>
        /// Component type that SetDefaultValues registers under m_DETAIL.
        /// </summary>
        private const string InspectionDetailTypeMoniker = "Welririx.CDR.BusinessLicense.InspectionDetailType";
        private const string CdrApplicationName = "CDR.BusinessLicense";
        #endregion

        #region Control Constants
        private const string NavigationBarID = "PageNavBar";
        private const string NavigationBarSelectButtonID = "NavBarSelectButton";
        /// <summary>
        /// Control ID used both to read grid state on selection and to find the grid when loading
        /// data.
        /// </summary>
        private const string InspectionDetailTypeGridID = "InspectionDetailTypeGrid";
        #endregion

        public LicenseInspectionDetailsPopupApplet()
        {
        }
        protected override string PageUrl
        {
            get { return PagePath + "/LicenseInspectionDetailsPopup.aspx"; }
        }

        /// <summary>
        /// Persisted in applet state so the choice made in InitView(key, restrictResults) survives
        /// until InitialLoad runs the query; a missing value reads as false.
        /// </summary>
        protected bool RestrictResults
        {
            get { return (GetStateValue("RestrictResults") != null && (bool)GetStateValue("RestrictResults")); }
            set { SaveStateValue("RestrictResults", value); }
        }

        protected bool SelectBtnDisabled
        {
            get
            {
                // No saved value means the button was never disabled, so report false.
                if (GetStateValue("SelectBtnDisabled") == null)
                {
                    return false;
                }
                else
                {
                    return (bool)GetStateValue("SelectBtnDisabled");
                }
            }
            set { SaveStateValue("SelectBtnDisabled", value); }
        }

        /// <summary>
        /// Registers the detail-type component only after the base defaults succeed; InitView(key)
        /// and InitialLoad both fetch it by m_DETAIL and skip their work when it is absent.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();

            if (result.IsSuccess)
            {
                CompList.Add(InspectionDetailTypeMoniker, m_DETAIL);
            }

            return result;

        }
        /// <summary>
        /// Opens the popup with no inspection context, so no status code is saved and the
        /// component's inspection type is left as it is.
        /// </summary>
        public override Result InitView()
        {
            Result result = Result.Success;

            try
            {

                // An exception is shown in an error box, and Success is still returned because
                // result is not changed in the catch.
                result = OpenModalWindow(PageUrl,
                                            625,
                                            296,
                                            POPUPTITLE);
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }

            return result;
        }
        /// <summary>
        /// Only an int key is used; a null key, a key of another type or a failed load falls back
        /// to the parameterless InitView, whose result replaces the load result.
        /// </summary>
        public override Result InitView(object key)
        {
            Result result = Result.Success;

            IInspection inspection = (IInspection)NewComponent("Welririx.CDR.BusinessLicense.Inspection", CurrentUser);
            if (key != null && inspection != null && key.GetType() == typeof(int))
            {
                inspection.InspectionKey = (int)key;
                result += inspection.LoadByKey();
                if (result.IsSuccess)
                {
                    // Saved for LoadInspectionDetailType, which appends this code to the status
                    // access path when RestrictResults is on.
                    SaveStateValue("StatusCode", inspection.LicenseApplication.BusinessLicenseStatus.Code);

                    try
                    {
                        IInspectionDetailType inspectionDetailType = (IInspectionDetailType)CompList.GetByID(m_DETAIL);
                        // InitialLoad later reads this same CompList entry, so setting the type
                        // here decides which license type the query filters on.
                        if (inspectionDetailType != null)
                            inspectionDetailType.InspectionType = inspection.InspectionType;

                        result = OpenModalWindow(PageUrl,
                                                 625,
                                                 296,
                                                 POPUPTITLE);
                    }
                    catch (Exception exc)
                    {
                        OpenErrorBox(exc);
                    }
                }
                else
                    result = this.InitView();
            }
            else result = this.InitView();

            return result;
        }

        /// <summary>
        /// Stores the flag before delegating so the later load can read it from state.
        /// </summary>
        public Result InitView(object key, bool restrictResults)
        {
            RestrictResults = restrictResults;
            return this.InitView(key);
        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            result += base.InitialLoad();
            // Loads the grid only if SetDefaultValues registered the component.
            IInspectionDetailType inspectionDetailType = (IInspectionDetailType)CompList.GetByID(m_DETAIL);
            if (inspectionDetailType != null)
            {
                result += LoadInspectionDetailType(inspectionDetailType);
            }

            if (result.IsSuccess)
            {
                // Nothing is selected right after loading, so the state flag and the client button
                // are both set to disabled to stay in step.
                SelectBtnDisabled = true;
                result += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
            }
            return result;

        }
        /// <summary>
        /// Clears the three state values this applet adds, so a later opening starts with
        /// RestrictResults false, the button enabled and no status code.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("RestrictResults");
            ClearStateValue("SelectBtnDisabled");
            ClearStateValue("StatusCode");
        }

        /// <summary>
        /// Enables Select when at least one grid row is selected and disables it otherwise; with no
        /// grid state the button stays enabled.
        /// </summary>
        public Result OnRowSelected()
        {
            Result result = Result.Success;
            bool SBtnDisabled = false;

            GridState grid = (GridState)GetControlValueContaining(InspectionDetailTypeGridID);
            if (grid != null)
            {
                SBtnDisabled = (grid.SelectedRows.Count > 0 ? false : true);
            }
            SelectBtnDisabled = SBtnDisabled;

            result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, SBtnDisabled));

            return result;
        }
        public Result OnGridSelected()
        {
            // Defaults returned when nothing is selected: two empty strings and 1.
            object[] returnArgs = new object[3] { "", "", 1 };
            GridState grid = (GridState)GetControlValue(InspectionDetailTypeGridID);

            if (grid.SelectedRows.Count > 0)
            {
                // The selected row's full class name is split at its last dot; for example, A.B.C
                // gives namespace A.B and class C.
                string className = grid.SelectedRows[0].Cells[m_DETAIL + ".ClassName"].Value.ToString();
                if (className.Length > 0)
                {
                    returnArgs[0] = className.Substring(0, className.LastIndexOf("."));
                    returnArgs[1] = className.Substring(className.LastIndexOf(".") + 1);
                }
                // The third slot is replaced by the grid's selected key, not a row cell.
                returnArgs[2] = grid.SelectedKey;
            }

            return CloseModalView(returnArgs);
        }
        /// <summary>
        /// Builds and runs the detail-type query and, if RestrictResults is set, a second query
        /// without the rows the user may not add, then loads the result into the grid state or the
        /// grid control.
        /// </summary>
        private Result LoadInspectionDetailType(IInspectionDetailType inspectionDetailType) // For Welririx.CDR.BusinessLicense.InspectionDetailType tables
        {
            Result result = Result.Success;

            // Runs the query against the default provider of the component's user.
            SqlBuilder sqlBuilder = new SqlBuilder(inspectionDetailType.UserInfo.UsersDefaultProvider);

            sqlBuilder.InitializeQuery();
            
            DBOperativeCollection operatives = new DBOperativeCollection();

            // A license type key above 1 filters rows to that license type; otherwise the filter
            // is ClassName not equal to the string "null".
            if (inspectionDetailType.InspectionType.LicenseType.LicenseTypeKey > 1)
            {
                operatives.Add(new IDOperativeByCommonID(CdrApplicationName, "InspectionDetailType.InspectionType.LicenseType",
                                                           ComparisonOperator.Equals, inspectionDetailType.InspectionType.LicenseType.LicenseTypeKey));
            }
            else
            {
                operatives.Add(new IDOperativeByCommonID(CdrApplicationName, "InspectionDetailType.ClassName",
                                                           ComparisonOperator.DoesNotEqual, "null"));
            }

            if (operatives.Count > 0)
            {
                sqlBuilder.SetAllWhereOperatives(operatives);
            }
            // Joins the license type, add-on formula and add-on process state tables so their
            // columns can be selected and filtered.
            sqlBuilder.AddTableToQuery(CdrApplicationName, m_DETAIL);
            sqlBuilder.AddTableToQuery(CdrApplicationName, "InspectionDetailType.InspectionType.LicenseType");
            sqlBuilder.AddTableToQuery(CdrApplicationName, "InspectionDetailType.AddOnConditionFormula");
            sqlBuilder.AddTableToQuery(CdrApplicationName, "InspectionDetailType.InspectionType.AddOnProcessState");

            sqlBuilder.AddSelectColumn(CdrApplicationName, "InspectionDetailType.InspectionDetailTypeKey");
            sqlBuilder.AddSelectColumn(CdrApplicationName, "InspectionDetailType.Description");
            sqlBuilder.AddSelectColumn(CdrApplicationName, "InspectionDetailType.AddOnConditionFormula.HandlerDisplayName");
            sqlBuilder.AddSelectColumn(CdrApplicationName, "InspectionDetailType.DisplayOrder");
            sqlBuilder.AddSelectColumn(CdrApplicationName, "InspectionDetailType.PagePath");
            sqlBuilder.AddSelectColumn(CdrApplicationName, "InspectionDetailType.ClassName");
            sqlBuilder.AddSelectColumn(CdrApplicationName, "InspectionDetailType.AccessItem");
            // Sorts by description for display.
            sqlBuilder.AddOrderBy(CdrApplicationName, "InspectionDetailType.Description");

            DataSetPager pagerResult;

            result = sqlBuilder.ExecuteSql(out pagerResult);
            
            // The restriction pass runs only after the first query succeeds.
            if (result.IsSuccess && RestrictResults)
            {
                int detailTypeKey;
                int accessKey;
                Result accessResult;
                // Index 0 holds the item's access path, trimmed below; index 1 holds the status
                // access path prefix.
                string[] accPath = new string[2];
                ArrayList excludeDetailTypeKeys = new ArrayList();

                foreach (DataRow row in pagerResult.Tables[0].Rows)
                {
                    // Reads the key and the access ID from the raw result row by column name.
                    detailTypeKey = Converter.CastToInt(row["APLICINSPDTLTYPEKEY"]);
                    accessKey = CurrentUser.GetProvider().GetInt(row["ACCESSID"]);

                    // Check S/U Flags before Requesting the Access Path from the Server.
                    if (accessKey != 0 && accessKey != 1)
                    {
                        // Any failure to get the access path excludes the row.
                        accessResult = CurrentUser.GetAccPath(accessKey, ref accPath[0]);

                        if (accessResult.IsSuccess)
                        {
                            // Cuts the path at its last slash; for example, X/Y/Z becomes X/Y, and
                            // the add right checked is X/Y/Add.
                            int lastSlash = accPath[0].LastIndexOf("/");
                            accPath[0] = accPath[0].Remove(lastSlash, accPath[0].Length - lastSlash);
                            accPath[1] = "CDR/Business License/Status Codes/Inspection/Inspection Detail/Add/Status/";

                            bool haveAccess = false;
                            string statusCode = "";
                            // No saved status code leaves the prefix with an empty code appended.
                            if(GetStateValue("StatusCode") != null)
                                statusCode = GetStateValue("StatusCode").ToString();
                            
                            // The row stays only if the user has the add right on the item path
                            // together with the status path for the saved code.
                            haveAccess = CurrentUser.HaveAccRight(accPath[0] + "/Add", accPath[1] + statusCode);

                            if (!haveAccess)
                            {
                                excludeDetailTypeKeys.Add(detailTypeKey);
                            }
                        }
                        else
                        {
                            excludeDetailTypeKeys.Add(detailTypeKey);
                        }
                    }
                    else
                    {
                        // Access keys 0 and 1 are always excluded.
                        excludeDetailTypeKeys.Add(detailTypeKey);
                    }
                }

                if (result.IsSuccess && excludeDetailTypeKeys.Count > 0)
                {
                    // Added to the same operatives, so the license type or class name filter still
                    // applies on the second run.
                    operatives.Add(new IDOperativeByCommonID(CdrApplicationName, "InspectionDetailType.InspectionDetailTypeKey",
                                                              ComparisonOperator.NotIn, excludeDetailTypeKeys));
                    sqlBuilder.SetAllWhereOperatives(operatives);

                    // The second run replaces pagerResult and result, so the grid shows only the
                    // rows that remain.
                    result = sqlBuilder.ExecuteSql(out pagerResult);      
                }       
            }
            if (result.IsSuccess)
            {
                GridState gridState = (GridState)GetControlValue(InspectionDetailTypeGridID);

                // If the query returned no table, the grid is left untouched.
                if (pagerResult.Tables.Count > 0)
                {
                    DataTablePager myTablePager = pagerResult.Tables[0];
                    // Prefers the posted grid state and falls back to the grid control found by
                    // ID; if neither exists, the data is dropped.
                    if (gridState != null)
                        gridState.AddData(myTablePager);

                    else if (gridState == null)
                    {
                        Grid grid = (Grid)FindControl(InspectionDetailTypeGridID);
                        if (grid != null)
                            grid.AddData(myTablePager);
                    }
                }
            }

            // Returns the result of the last query that was executed.
            return result;
        }
        
    }
}
