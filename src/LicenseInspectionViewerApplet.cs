/*
 * Drives a popup viewer for a single license inspection record. SetDefaultValues registers an
 * Inspection component and a TemplateSetup component in the component list, and the InitView
 * overloads load the inspection by key and open the viewer page. Tabs are either preloaded in
 * InitialLoad or filled on demand by the Rule_ handlers. Every visible area is then gated on two
 * access checks: one on the application-type/inspection-type path and one on the status-code path
 * built from the application's business license status. Constraint records for the application's
 * process state can further hide or disable single fields. Child popups write results back through
 * callbacks or through a control id held in session under SessionPopupSource, and
 * CleanUpStateSettings clears the state keys that the handlers share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;
using Welririx.CDR.BusinessLicense;
using static Welririx.CDR.CDRProductFamily;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Hooks into the info viewer base through overrides of InitialLoad, InitView,
    /// SetDefaultValues, next/previous navigation, edit, grid row deletion and state cleanup. It
    /// also exposes public Rule_ and On handlers. Tab pages carry method names such as
    /// Rule_swpSite, which InitialLoad matches against.
    /// </summary>
    public class LicenseInspectionViewerApplet : InfoViewerApplet
    {
        /// <summary>
        /// Moniker of the child applet that OnAddInspectionDetail opens to pick an inspection
        /// detail type.
        /// </summary>
        const string InspectionDetailsPopupAppletMoniker = "Welririx.CDR.BusinessLicense.LicenseInspectionDetailsPopupApplet";
        /// <summary>
        /// Moniker passed to NewComponent whenever an inspection detail component is created, both
        /// in the grid delete path and after the detail popup closes.
        /// </summary>
        const string InspectionDetailMoniker = "Welririx.CDR.BusinessLicense.InspectionDetail";
        /// <summary>
        /// Serves two roles at once. It is the component-list ID under which SetDefaultValues
        /// registers the inspection, and it is the "Inspection" segment of every access path built
        /// from the segment lists below, so changing it changes both.
        /// </summary>
        const string m_INSP = "Inspection";
        /// <summary>
        /// Component-list ID for the template setup component. Both InitView paths that open the
        /// window first check that a component is registered under it.
        /// </summary>
        const string m_TMPL = "TemplateSetup";
        /// <summary>
        /// Server license name that HasAsset checks together with the template setup's ShowAsset
        /// flag.
        /// </summary>
        const string m_Asset = "Asset Management";
        /// <summary>
        /// Localized string key that OnRecordResult shows when the history grid has no selected
        /// rows.
        /// </summary>
        const string NoSelectedInspectionsLocalizedKey = "NoSelectedInspections";
        /// <summary>
        /// Substring used to find the history grid's state among the control values, since the
        /// stored key carries the applet prefix.
        /// </summary>
        const string HistoryGridKey = "historyGrid";


        /// <summary>
        /// Builds a session key that is unique per applet instance; for instance id "A7" it is
        /// "A7_SOURCE". Popup openers store the id of the control that started the popup under this
        /// key, PopupClosed reads and removes it, and CleanUpStateSettings removes it as well.
        /// </summary>
        protected string SessionPopupSource
        {
            // Get the session key with the client-side popup behavior message
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        /// <summary>
        /// Lazily computed flag, cached in applet state under "HasAsset". It is true only when the
        /// template setup's ShowAsset is set and the user holds the Asset Management server
        /// license. The setter overwrites the cache, and CleanUpStateSettings clears it so the next
        /// read recalculates it.
        /// </summary>
        protected bool HasAsset
        {
            get
            {   //getter assumes we want to calculate HasAsset
                if (GetStateValue("HasAsset") == null)
                {
                    Result result = Result.Success;
                    // A fresh template setup component is created here, separate from the one
                    // SetDefaultValues registers, and its product family is set to FamilyLicense
                    // from the statically imported CDRProductFamily.
                    ITemplateSetup ts = NewComponent<ITemplateSetup>();
                    ts.CDRProductFamily = FamilyLicense;

                    //search database so it overwrites default values from the xml
                    ts.LoadByKey();
                    // The && short-circuits, so the purchased-license lookup runs only when
                    // ShowAsset is already true; the computed value is cached before it is
                    // returned.
                    bool _HasAsset = ts.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
                    SaveStateValue("HasAsset", _HasAsset);
                    return _HasAsset;
                }
                else
                {
                    // The cast assumes that whatever was stored under "HasAsset", by this getter
                    // or by the setter, is a bool.
                    return (bool)GetStateValue("HasAsset");
                }
            }
            set
            {
                SaveStateValue("HasAsset", value);
            }
        }

        /// <summary>
        /// Holds "licenseType/inspectionCode", for example "Retail/FIRE".
        /// SetAccessFromInspectionType and the next/previous handlers write it, and BaseAccessPath
        /// reads it.
        /// </summary>
        protected string CurrentInspType
        {
            get
            {
                return (string)GetStateValue("CurrentInspType");
            }
            set
            {
                SaveStateValue("CurrentInspType", value);
            }
        }

        /// <summary>
        /// Turns CurrentInspType into the view-inspection access root, returning null until that
        /// value is set. For "Retail/FIRE", the part before the first slash is the application type
        /// and the part after it is the inspection type, giving "CDR/Business License/Application
        /// Types/Retail/Inspection/FIRE/View Inspection/". The value must contain a slash, or
        /// indexing element 1 of the split throws.
        /// </summary>
        public string BaseAccessPath
        {
            get
            {
                if (CurrentInspType != null)
                {
                    string strAppType = CurrentInspType.Split('/')[0];
                    string strInspType = CurrentInspType.Split('/')[1];
                    return "CDR/Business License/Application Types/" + strAppType + "/" + 
                        m_INSP + "/" + strInspType + "/" + "View Inspection" + "/";
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Fixed identifier string that this viewer reports.
        /// </summary>
        public string AccessType
        {
            get
            {
                return "InspectionViewer";
            }
        }

        /// <summary>
        /// Resolves to the same LicenseInspectionViewer.aspx page that the InitView overloads open.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return PagePath + "/LicenseInspectionViewer.aspx";
            }
        }

        /// <summary>
        /// Lets the user edit only when two rights hold together: Update under the
        /// application-type/inspection-type path, and Update under the status-code path for the
        /// application's current business license status. Otherwise the base edit handling is
        /// skipped and the localized NoEditAccess message is shown in a message box.
        /// </summary>
        public override Result InfoEditButtonClicked(string editID)
        {
            Result result = Result.Success;

            IInspection insp = (IInspection)CompList.GetByID(m_INSP);
            bool appTypeInspHasUpdateAccess = true;

            // The segments name the application's license type and the inspection type code, for
            // example CDR, Business License, Application Types, Retail, Inspection, FIRE, View
            // Inspection, Update.
            string[] keys = new string[] {
                "CDR", "Business License", "Application Types",
                insp.LicenseApplication.LicenseType.LicenseType, m_INSP,
                insp.InspectionType.Code, "View Inspection", "Update"
            };

            // The second list ends with the application's current status code, for example CDR,
            // Business License, Status Codes, Inspection, View Inspection, Update, Status, ACTIVE,
            // so edit access can differ per status.
            string[] keys2 = new string[] {
                "CDR", "Business License", "Status Codes",
                m_INSP, "View Inspection", "Update", "Status",insp.LicenseApplication.BusinessLicenseStatus.Code
            };

            // Both checks must pass. The earlier true default is always overwritten here.
            appTypeInspHasUpdateAccess = CurrentUser.HasAccess(keys) && CurrentUser.HasAccess(keys2);

            if (appTypeInspHasUpdateAccess)
            {
                result = base.InfoEditButtonClicked(editID);
            }
            else
            {
                const string noEditAccessKey = "NoEditAccess";
                // No substitution arguments are passed for the localized message.
                string noEditMessage = LoadLocalString(noEditAccessKey, new string[0]);

                result = OpenMessageBox(noEditMessage);
            }

            return result;
        }

        /// <summary>
        /// Runs the base cleanup first and then removes every state key this applet sets, so a
        /// reused instance starts without a stale zoom, endorsement, status-grid or asset flag.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue("CurrentInspType");
            ClearStateValue("InOriginalInitialLoad");
            ClearStateValue("IsZoomView");
            ClearStateValue("IsCheckStatusGrid");
            // If EndorsementView is true, then it's zoom to endorsement from Viewer
            ClearStateValue("IsEndorsement");

            // Clear session settings
            VContext.Session.Remove(SessionPopupSource);
            // Clearing the cached flag makes the next HasAsset read query the template setup and
            // license again.
            ClearStateValue("HasAsset");
        }

        /// <summary>
        /// Preloads the tab pages bound to this applet, applies tab and action access, and only
        /// then runs the base load. The InOriginalInitialLoad flag is set only while the tabs load
        /// and access is applied; InitialLoad(string) skips SetAccessOnTabSwap while the flag is
        /// present.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            LicenseInspectionViewer viewerPage = VContext.Page as LicenseInspectionViewer;
            SaveStateValue("InOriginalInitialLoad", true);
            // Expects the current page to be a LicenseInspectionViewer that contains a tab pane
            // named tpInspApplInfo.
            TabPane tpInspInfo = (TabPane)viewerPage.FindControl("tpInspApplInfo");
            foreach (Control ctl in tpInspInfo.Controls)
            {
                // Every control in the pane is expected to be a TabPage, because Moniker is read
                // from the converted value without a null check.
                TabPage tabPg = ctl as TabPage;
                // Only tabs whose moniker names this applet get this instance id and may be
                // preloaded. The three method names below load their user controls now; other tabs
                // are filled later through the Rule_ handlers.
                if (tabPg.Moniker == "Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet")
                {
                    tabPg.AppletId = VContext.InstanceId;
                    switch (tabPg.Method)
                    {
                        case "Rule_swpSite":
                            result = tabPg.LoadContent(PagePath + "/LicenseInspViewerSiteTab.ascx");
                            // The asset box is hidden only after the site tab content is loaded,
                            // because before that FindControl has no control to return.
                            if (!HasAsset)
                            {
                                EditBox assetKeyEditBox = FindControl<EditBox>(GetDecoratedName("ebAsset"));
                                if (assetKeyEditBox != null)
                                {
                                    assetKeyEditBox.Visible = false;
                                }
                            }
                            // Server-side constraints on the site tab's address, location and
                            // asset fields are applied while the controls still exist on the
                            // server.
                            result = result + InitialLoadCheckConstraints("LicenseInspViewerSiteTab");
                            break;
                        case "Rule_swpCodeViol":
                            result = tabPg.LoadContent(PagePath + "/LicenseInspRecResultsTabCodeViols.ascx");
                            break;
                        case "Rule_swpLog":
                            result = tabPg.LoadContent(PagePath + "/LicenseInspRecResultsTabLog.ascx");
                            break;
                        default:
                            break;
                    }
                }
            }
            // Access is set from the inspection type before the base load, which also records
            // CurrentInspType for later tab loads.
            result = result + SetAccessFromInspectionType();

            ClearStateValue("InOriginalInitialLoad");

            // Load the rest of the parts
            result = result + base.InitialLoad();

            // InitView(int) sets IsCheckStatusGrid when the viewer was opened from an inspection
            // status grid. In that case the next and previous buttons are hidden, and the flag is
            // cleared so it affects only this load.
            if (result.IsSuccess && GetStateValue("IsCheckStatusGrid") != null)
            {
                if ((bool)GetStateValue("IsCheckStatusGrid"))
                {
                    Button btNext = (Button)FindControl("btNext");
                    Button btPrevious = (Button)FindControl("btPrevious");
                    if (btNext != null)
                    {
                        btNext.Visible = false;
                    }
                    if (btPrevious != null)
                    {
                        btPrevious.Visible = false;
                    }
                }
                ClearStateValue("IsCheckStatusGrid");
            }

            return result;
        }

        /// <summary>
        /// Runs the base load for one id and then the tab-swap access step, except while
        /// InitialLoad() is still in its own tab and access phase.
        /// </summary>
        protected override Result InitialLoad(string id)
        {
            Result result = Result.Success;

            result = result + base.InitialLoad(id);
            if (GetStateValue("InOriginalInitialLoad") == null)
            {
                result = result + SetAccessOnTabSwap();
            }

            return result;
        }

        /// <summary>
        /// Defaults IsZoomView to false when no caller set it. The 800 by 636 viewer window opens
        /// only when SetDefaultValues registered a template setup component; without one, Success
        /// is returned and nothing opens.
        /// </summary>
        public override Result InitView()
        {
            Result result = Result.Success;

            if (GetStateValue("IsZoomView") == null)
            {
                SaveStateValue("IsZoomView", false);
            }

            ITemplateSetup ts = (ITemplateSetup)CompList.GetByID(m_TMPL);
            if (ts != null)
            {
                result = OpenWindow(PagePath + "/LicenseInspectionViewer.aspx", 800, 636);
            }

            return result;
        }

        /// <summary>
        /// Unwraps an array argument and converts it with Convert.ToInt32, so a string "42" or a
        /// boxed 42 both reach InitView(int) as 42.
        /// </summary>
        public override Result InitView(object key)
        {
            key = UnwrapArray(key);

            return InitView(Convert.ToInt32(key));
        }

        /// <summary>
        /// Dispatches on argument count. Zero or more than three arguments open the window without
        /// loading a record. One to three arguments take val[0] as the inspection key; a bool in
        /// val[1] sets IsZoomView, and with three arguments a bool in val[2] sets IsEndorsement.
        /// For example, (42, true, true) loads key 42 in zoom and endorsement mode, while (42, "x")
        /// loads 42 and ignores the string. A null array falls back to InitView().
        /// </summary>
        public Result InitView(params object[] val)
        {
            Result result = Result.Success;
            if (val != null)
            {
                if (val.Length == 0 || val.Length > 3)
                {
                    ITemplateSetup ts = (ITemplateSetup)CompList.GetByID(m_TMPL);

                    if (GetStateValue("IsZoomView") == null)
                    {
                        SaveStateValue("IsZoomView", false);
                    }

                    if (ts != null)
                    {
                        result = OpenWindow(PagePath + "/LicenseInspectionViewer.aspx", 800, 636);
                    }
                }
                else
                {
                    // ParseKey accepts a numeric string or a boxed int.
                    int nApLicInspKey = ParseKey(val[0]);
                    if (val.Length == 3 && val[2].GetType() == typeof(bool))
                    {
                        SaveStateValue("IsEndorsement", (bool)val[2]);
                    }
                    // In-Viewer zoom is different
                    if (val.Length == 2 || val.Length == 3)
                    {
                        if (val[1].GetType() == typeof(bool))
                        {
                            SaveStateValue("IsZoomView", (bool)val[1]);
                        }
                    }
                    result = InitView(nApLicInspKey);
                }
            }
            else
            {
                result = InitView();
            }

            return result;
        }

        /// <summary>
        /// Initializes the info viewer with the key and the inspection's component id, loads that
        /// inspection by primary key, and then opens the window through InitView().
        /// </summary>
        public Result InitView(int nAPLicInspKey)
        {
            Result result = Result.Success;

            // init viewer
            InitInfoViewer(nAPLicInspKey, m_INSP);

            // primary key is use to search for the insp.
            IComponent insp = CompList.GetByID(m_INSP);
            insp.PrimaryKey = nAPLicInspKey;
            insp.LoadByKey();

            result = InitView();

            // A source id containing "gInspStatus" marks a launch from the inspection status grid,
            // which InitialLoad reads to hide navigation.
            if (VContext.SourceID != null && VContext.SourceID.Contains("gInspStatus"))
            {
                SaveStateValue("IsCheckStatusGrid", true);
            }

            return result;
        }

        /// <summary>
        /// Runs only after the base defaults succeed. It registers a new Inspection component under
        /// "Inspection" and a TemplateSetup loaded by the FamilyLicense key under "TemplateSetup";
        /// the template is added only when NewComponent returned one.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();

            if (result.IsSuccess)
            {
                CompList.Add("Welririx.CDR.BusinessLicense.Inspection", m_INSP);

                ITemplateSetup ts = (ITemplateSetup)NewComponent("Welririx.CDR.TemplateSetup", Context.CurrentUser);

                if (ts != null)
                {
                    ts.PrimaryKey = FamilyLicense;
                    ts.LoadByKey();
                    CompList.Add(ts, m_TMPL);
                }
            }

            return result;
        }

        // Overridden to change the current inspection type
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            Result result = Result.Success;

            if (result.IsSuccess)
            {
                if (!(val is string))
                {
                    IInspection obj = (IInspection)CompList.GetByID(m_INSP);

                    if (obj != null)
                    {
                        // Unboxing with (int) requires val to hold a boxed int.
                        obj.InspectionKey = (int)val;
                        result = obj.LoadByKey();
                        // Uses the inspection type's own license type, producing a value such as
                        // "Retail/FIRE".
                        CurrentInspType = obj.InspectionType.LicenseType.LicenseType + "/" + obj.InspectionType.Code;
                    }
                }
            }

            if (result.IsSuccess)
            {
                result = base.InfoNextButtonClicked(val, windowClosed);
            }

            if (result.IsSuccess)
            {
                result = result + SetAccessFromInspectionType();
            }

            if (result.IsSuccess)
            {
                result = InfoNextPrevCheckConstraints();
            }

            if (result.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }

            if (result.IsSuccess)
            {
                result = SetAccessOnLicenseDetailArea();
            }
            if (result.IsSuccess)
            {
                result = SetAccessOnInspectionDetailArea();
            }

            return result;
        }

        // Overridden to change the current inspection type
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Result result = Result.Success;

            if (result.IsSuccess)
            {
                if (!(val is string))
                {
                    IInspection obj = (IInspection)CompList.GetByID(m_INSP);

                    if (obj != null)
                    {
                        obj.InspectionKey = (int)val;
                        result = obj.LoadByKey();
                        CurrentInspType = obj.InspectionType.LicenseType.LicenseType + "/" + obj.InspectionType.Code;
                    }
                }
            }

            if (result.IsSuccess)
            {
                result = base.InfoPreviousButtonClicked(val, windowClosed);
            }

            if (result.IsSuccess)
            {
                result = result + SetAccessFromInspectionType();
            }

            if (result.IsSuccess)
            {
                result = InfoNextPrevCheckConstraints();
            }

            if (result.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }

            if (result.IsSuccess)
            {
                result = SetAccessOnLicenseDetailArea();
            }

            if (result.IsSuccess)
            {
                result = SetAccessOnInspectionDetailArea();
            }

            return result;
        }

        /// <summary>
        /// Saves the loaded inspection. The schedule condition is checked first, but only if
        /// ScheduledDateTime differs from the value originally loaded; for example, a change from
        /// 9:00 to 10:00 triggers the check, while an unchanged time goes straight to Update. On
        /// success a CmdUpdateRecordSuccess command is queued on the page.
        /// </summary>
        public Result UpdateRule()
        {
            Result result = Result.Success;

            IInspection insp = (IInspection)CompList.GetByID(m_INSP);

            if (insp != null)
            {
                // The cast requires the original ScheduledDateTime data value to be a non-null
                // DateTime.
                if (insp.ScheduledDateTime != (DateTime)insp.GetOriginalDataValue("ScheduledDateTime"))
                {
                    result = insp.CheckScheduleCondition();
                }

                if (result.IsSuccess)
                {
                    result = result + insp.Update();
                }
            }

            if (result.IsSuccess)
            {
                Page.AddCommand(new CmdUpdateRecordSuccess());
            }

            return result;
        }

        /// <summary>
        /// Converts a key argument to int. A string goes through int.Parse, so "42" gives 42 and
        /// "abc" throws FormatException. Every other type goes through an unboxing cast, which
        /// throws InvalidCastException for anything but a boxed int, such as a long.
        /// </summary>
        static int ParseKey(object key)
        {
            int nKey;
            if (key.GetType() == typeof(string))
            {
                nKey = int.Parse((string)key);
            }
            else if (key.GetType() == typeof(int))
            {
                nKey = (int)key;
            }
            else
            {
                nKey = (int)key;
            }

            return nKey;
        }

        // On Inspection Record Results
        public Result OnInspRecordResults()
        {
            // Opens the record result applet only for a loaded inspection with a key above 1, so
            // keys 0 and 1 count as no record. The arguments depend on state: in endorsement mode
            // they are the key, the zoom flag and true; in zoom mode only, the key and true;
            // otherwise just the key. When the child closes, ReloadInfoViewer runs.
            Result result = Result.Success;

            IInspection insp = (IInspection)CompList.GetByID(m_INSP);

            if (insp != null)
            {
                if (insp.InspectionKey > 1)
                {
                    bool isZoomViewState = false;
                    bool isEndorsement = false; // only present when it is a zoom to endorsement

                    if (GetStateValue("IsZoomView") != null)
                    {
                        isZoomViewState = (bool)GetStateValue("IsZoomView");
                    }

                    if (GetStateValue("IsEndorsement") != null)
                    {
                        isEndorsement = (bool)GetStateValue("IsEndorsement");
                    }
                    // when click zoom from Endorsement
                    if (isEndorsement)
                    {
                        result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet", new EventDelegate(ReloadInfoViewer), insp.InspectionKey, isZoomViewState, isEndorsement);
                    }
                    else if (isZoomViewState)
                    {
                        result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet", new EventDelegate(ReloadInfoViewer), insp.InspectionKey, true);
                    }
                    else
                    {
                        result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet", new EventDelegate(ReloadInfoViewer), insp.InspectionKey);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Refreshes the viewer after results were recorded. The child collections are reloaded in
        /// a fixed order that stops at the first failure. A second copy of the record is then read
        /// by key, and its result, schedule and assignment fields are copied onto the registered
        /// inspection, so the component list keeps the same object while showing fresh values.
        /// </summary>
        public Result ReloadInfoViewer(params object[] val)
        {
            Result result = Result.Success;

            IInspection insp = (IInspection)CompList.GetByID(m_INSP);
            IInspection tmpInsp = (IInspection)NewComponent("Welririx.CDR.BusinessLicense.Inspection");

            if (insp != null && tmpInsp != null)
            {
                if (insp.InspectionKey > 1)
                {
                    // The load order is license details, inspection details, attachments, code
                    // violations, then logs; each runs only if everything before it succeeded.
                    result = insp.LicenseApplication.LicenseDetails.Load();
                    if (result.IsSuccess)
                    {
                        result = result + insp.InspectionDetails.Load();
                    }
                    if (result.IsSuccess)
                    {
                        result = result + insp.InspectionAttachments.Load();
                    }
                    if (result.IsSuccess)
                    {
                        result = result + insp.InspectionCodeViolations.Load();
                    }
                    if (result.IsSuccess)
                    {
                        result = result + insp.Logs.Load();
                    }

                    // The temporary component reads the current row. Its own load result does not
                    // affect the returned result; on failure the copy is simply skipped.
                    tmpInsp.InspectionKey = insp.InspectionKey;
                    Result tmpResult = tmpInsp.LoadByKey();
                    if (tmpResult.IsSuccess)
                    {
                        insp.InspectedBy = tmpInsp.InspectedBy;
                        insp.StartDateTime = tmpInsp.StartDateTime;
                        insp.CompletedDateTime = tmpInsp.CompletedDateTime;
                        insp.InspectionResult = tmpInsp.InspectionResult;
                        insp.ResultDateTime = tmpInsp.ResultDateTime;
                        insp.ResultBy = tmpInsp.ResultBy;
                        insp.InspectionHours = tmpInsp.InspectionHours;
                        insp.OdometerStart = tmpInsp.OdometerStart;
                        insp.OdometerStop = tmpInsp.OdometerStop;
                        insp.SameTripInspection = tmpInsp.SameTripInspection;
                        insp.Comments = tmpInsp.Comments;
                        insp.InspectionStatus = tmpInsp.InspectionStatus;
                        insp.AssignedTo = tmpInsp.AssignedTo;
                        insp.IsAssigned = tmpInsp.IsAssigned;
                        insp.ScheduledBy = tmpInsp.ScheduledBy;
                        insp.ScheduledDateTime = tmpInsp.ScheduledDateTime;
                        insp.TimePreference = tmpInsp.TimePreference;
                        // Inspection ref.
                        insp.LastModifiedDateTime = tmpInsp.LastModifiedDateTime;
                    }
                }
            }

            // Grid states and the code violation grid are refreshed only when the collection
            // reloads succeeded.
            if (result.IsSuccess)
            {
                UpdateGridStates();

                ReloadInspCodeViolationsGrid();
            }

            return result;
        }

        /// <summary>
        /// Finds each child delegate with the code violation grid applet moniker and calls its
        /// ReloadInspectionsGrid event procedure through a new VisualContext for that child. With
        /// no such child, the method returns Success and does nothing.
        /// </summary>
        public Result ReloadInspCodeViolationsGrid()
        {
            Result result = Result.Success;

            foreach (VisualDelegate visualDelegate in ChildDelegates)
            {
                // When user views license inspection, there is no LicenseInspCodeViolationGridApplet
                if (visualDelegate.Moniker.Equals("Welririx.CDR.BusinessLicense.LicenseInspCodeViolationGridApplet"))
                {
                    // We just want to fresh up the re-rendering the inspection grid in the license
                    // inspection code violation grid applet and not recalculate
                    result = result + VisualApplet.CallEventProc(new VisualContext(VContext.InstanceId, VContext.Page, null, visualDelegate.AppletID, visualDelegate.Moniker, null, null), "ReloadInspectionsGrid",
                       null, true);
                }
            }

            return result;
        }

        /// <summary>
        /// Opens the license application viewer for the inspection's license when the license key
        /// is above 1, with no close callback.
        /// </summary>
        public Result OnLicenseViewer()
        {
            Result result = Result.Success;

            IInspection insp = (IInspection)CompList.GetByID(m_INSP);

            if (insp != null)
            {
                if (insp.LicenseApplication.LicenseKey > 1)
                {
                    result = CallChildApplet("Welririx.CDR.BusinessLicense.LicApplicationViewerApplet", null, insp.LicenseApplication.LicenseKey);
                }
            }

            return result;
        }

        // On the address drilldown button, goes to the Site tab to view the locations for this Inspection.
        public Result OnAddressInfoViewer()
        {
            // Loads the inspection first if it is not loaded yet, because the address key is read
            // through the license application. Nothing opens for address keys of 1 or below.
            Result result = Result.Success;

            IInspection insp = (IInspection)CompList.GetByID(m_INSP);

            if (insp != null)
            {
                if (insp.IsLoaded == false)
                {
                    insp.LoadByKey();
                }

                int AddressKey = insp.LicenseApplication.Address.AddressKey;

                if (AddressKey > 1)
                {
                    // The source control id is stored before the child opens, so PopupClosed can
                    // later write a returned value back to it.
                    VContext.Session[SessionPopupSource] = VContext.SourceID;

                    result = CallChildApplet("Welririx.Property.AddressViewerApplet", null, AddressKey, true);
                }
            }

            return result;
        }

        /// <summary>
        /// Fills the tab named by keys[0], which must be a string, with the application details
        /// user control. License-detail grid access is applied afterwards, since the grid exists
        /// only once the tab is filled.
        /// </summary>
        public Result Rule_swpApplicationDetails(params object[] keys)
        {
            Result result = Result.Success;

            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseInspectionApplicationDetails.ascx");

            if (result.IsSuccess)
            {
                result = SetAccessOnLicenseDetailArea();
            }

            return result;
        }
        /// <summary>
        /// Fills the inspection details tab and then applies view, add and delete access to its
        /// grid, the same way the application details tab is handled.
        /// </summary>
        public Result Rule_swpInspectionDetails(params object[] keys)
        {
            Result result = Result.Success;

            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseInspectionViewerDetails.ascx");

            if (result.IsSuccess)
            {
                result = SetAccessOnInspectionDetailArea();
            }

            return result;
        }


        /// <summary>
        /// Fills the inspection tab with no extra access or constraint step.
        /// </summary>
        public Result Rule_swpInsp(params object[] keys)
        {
            Result result = Result.Success;

            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseInspViewerInspectionTab.ascx");

            return result;
        }

        /// <summary>
        /// After filling the info tab, runs the info-tab constraint pass, which may hide priority,
        /// category, business type, names or comments.
        /// </summary>
        public Result Rule_swpInfo(params object[] keys)
        {
            Result result = Result.Success;

            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseInspViewerInfoTab.ascx");
            if (result.IsSuccess)
            {
                result = InitialLoadCheckConstraints("LicenseInspViewerInfoTab");
            }

            return result;
        }

        /// <summary>
        /// Fills the results tab with no extra access step.
        /// </summary>
        public Result Rule_swpResults(params object[] keys)
        {
            Result result = Result.Success;

            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseInspViewerResultsTab.ascx");

            return result;
        }

        /// <summary>
        /// Fills the attachments tab and then sets the attachment control's view, add and delete
        /// rights.
        /// </summary>
        public Result Rule_swpAttachments(params object[] keys)
        {
            Result result = Result.Success;

            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseInspViewerAttachmentsTab.ascx");

            if (result.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }

            return result;
        }

        /// <summary>
        /// Fills the history tab and then shows recordResultsLink only when both the
        /// application-type right and the status-code right for View History / Record Results hold.
        /// For license type Retail, code FIRE and status ACTIVE, the segments end in Retail,
        /// Inspection, FIRE, View Inspection, View History, Record Results, and in Record Results,
        /// Status, ACTIVE.
        /// </summary>
        public Result Rule_swpHistory(params object[] keys)
        {
            Result result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseInspectionHistory.ascx");
            IInspection tmpInsp = CompList.GetById<IInspection>(m_INSP);

            //check access to see if the record results link should be visible

            string inspType = tmpInsp.InspectionType.Code;
            string appType = tmpInsp.LicenseApplication.LicenseType.LicenseType;

            bool recResultLinkVisible = (CurrentUser.HasAccess("CDR", "Business License", "Application Types",
                                                appType, m_INSP, inspType,
                                                    "View Inspection", "View History", "Record Results") &&
                                             CurrentUser.HasAccess("CDR", "Business License", "Status Codes",
                                                 m_INSP, "View Inspection",
                                                    "View History", "Record Results",
                                                    "Status", tmpInsp.LicenseApplication.BusinessLicenseStatus.Code));


            //set visibility based on access found
            SetControlAttribute("recordResultsLink", "Visible", recResultLinkVisible);


            return result;

        }

        /// <summary>
        /// Fills the tab with the no-access user control.
        /// </summary>
        public Result Rule_swpPermission(params object[] keys)
        {
            Result result = Result.Success;

            result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/LicenseInspectionNoAccessTab.ascx");

            return result;
        }

        /// <summary>
        /// Used to find the grid state that has the specified grid ID.
        /// </summary>
        private GridState FindGridState(string sGridID)
        {
            // Add an underscore because in the control values,
            // grids are still keyed with the applet ID prepended,
            // and an underscore follows the applet ID
            string sGridIDExt = "_" + sGridID;
            // from ControlValues
            IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();

            // Scans the current control values for a key that equals the grid id or contains "_"
            // plus the id. For example, "gridInspectionDetails" matches the key
            // "A7_gridInspectionDetails". The first matching GridState is returned, or null when
            // none is found.
            while (enumerator.MoveNext())
            {
                // gridIDExt is used because in the control values,
                // all grid IDs get the applet ID appended, so
                // this is to handle that
                if ((enumerator.Key.ToString() == sGridID) ||
                     (enumerator.Key.ToString().IndexOf(sGridIDExt) != -1))
                {
                    // The full type name is compared exactly, so only values whose runtime type is
                    // GridState itself are accepted.
                    if (enumerator.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
                    {
                        return (GridState)enumerator.Value;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Callback used by OnEditDetail. It refreshes the application details grid when its state
        /// is found, and its arguments are ignored.
        /// </summary>
        public Result UpdateDetailsGrid(params object[] val)
        {
            Result result = Result.Success;

            GridState gs = FindGridState("gridApplicationDetails");
            if (gs != null)
            {
                gs.Refresh(true);
            }

            return result;
        }

        /// <summary>
        /// Stores the source control id and opens the application details popup with the
        /// application's license type key. DetailPopupClosed handles the chosen detail type.
        /// </summary>
        public Result OnAddLicenseDetail()
        {
            Result result = Result.Success;

            ILicenseApplication obj = ((IInspection)CompList.GetByID(m_INSP)).LicenseApplication;

            if (obj != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseApplicationDetailsPopupApplet", new EventDelegate(DetailPopupClosed), obj.LicenseType.LicenseTypeKey, true);
            }

            return result;
        }

        /// <summary>
        /// Filters grid row deletion through per-detail-type rights. For the application detail and
        /// inspection detail grids, each pending key is loaded and checked on its own, then either
        /// deleted alone or refused with a validation message. The grid refreshes afterwards. Any
        /// other grid goes to the base deletion unchanged.
        /// </summary>
        protected override Result DeleteGridRows(GridState gs, string compID)
        {
            Result result = Result.Success;

            // lets see if this is an Application Detail grid
            if (gs.ID.IndexOf("gridApplicationDetails") != -1)
            {
                IInspection objInspection = (IInspection)CompList.GetByID(m_INSP);

                // Iterates over a snapshot, because the loop body clears and refills DeletedKeys.
                foreach (int nLicAppDetailKey in gs.DeletedKeys.ToArray())
                {
                    ILicenseDetail objAppDetail = (ILicenseDetail)NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail");
                    objAppDetail.LicenseDetailKey = nLicAppDetailKey;
                    result = objAppDetail.LoadByKey();

                    if (result.IsSuccess)
                    {
                        // The right is taken from the access item of the detail's type, so
                        // different detail types can carry different delete rights.
                        int nLocalAccessID = objAppDetail.LicenseDetailType.AccessItem.AccessId;

                        // Access ids 0 and 1 are treated as having no usable access item, and
                        // deletion of that row is refused.
                        if (nLocalAccessID != 0 && nLocalAccessID != 1 &&
                            objInspection != null)
                        {
                            string sAccPath = null;
                            Result res = CurrentUser.GetAccPath(nLocalAccessID, ref sAccPath);
                            if (res.IsSuccess)
                            {
                                // Drops the last path segment so Delete can be appended. For
                                // example, "CDR/Business License/Details/Food/View" becomes
                                // "CDR/Business License/Details/Food", and the check uses
                                // ".../Food/Delete".
                                int index = sAccPath.LastIndexOf("/");
                                sAccPath = sAccPath.Remove(index, sAccPath.Length - index);

                                // The status-code path adds the application's current status, for
                                // example ".../License Detail/Delete/Status/ACTIVE"; both paths
                                // must grant the right.
                                bool bdcFormHasAccess = CurrentUser.HaveAccRight(sAccPath + "/" + "Delete",
                                                    "CDR/Business License/Status Codes/License Detail/Delete/Status/" +
                                                        objInspection.LicenseApplication.BusinessLicenseStatus.Code);

                                if (bdcFormHasAccess)
                                {
                                    // The base deletes every key in DeletedKeys, so it is handed
                                    // this permitted key alone.
                                    gs.DeletedKeys.Clear();
                                    gs.DeletedKeys.Add(nLicAppDetailKey);
                                    result = result + base.DeleteGridRows(gs, compID);
                                }
                                else
                                {
                                    const string noRightsMsgTemplate = "User does not have access to delete {0} application details.";

                                    SetValidationMessage(gs.ID, String.Format(noRightsMsgTemplate, objAppDetail.LicenseDetailType.Description));
                                }
                            }
                            else
                            {
                                // When the access path cannot be found, a message box is shown and
                                // this key is skipped, while the loop continues with the rest.
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            const string noRightsMsgTemplate = "User does not have access to delete {0} application details.";

                            SetValidationMessage(gs.ID, String.Format(noRightsMsgTemplate, objAppDetail.LicenseDetailType.Description));
                        }
                    }
                }
                // Refreshes once after all keys were processed, so allowed and refused rows both
                // show their current state.
                gs.Refresh(true);
            }
            else if (gs.ID.IndexOf("gridInspectionDetails") != -1)
            {
                // Same per-key check as the application detail branch, but it loads inspection
                // details and checks the Inspection/Inspection Detail status-code path.
                IInspection objInspection = (IInspection)CompList.GetByID(m_INSP);
                foreach (int nInspectionsDetailKey in gs.DeletedKeys.ToArray())
                {
                    IInspectionDetail objInspectionDetail = (IInspectionDetail)NewComponent(InspectionDetailMoniker);
                    objInspectionDetail.InspectionDetailKey = nInspectionsDetailKey;
                    result = objInspectionDetail.LoadByKey();

                    if (result.IsSuccess)
                    {
                        int nLocalAccessID = objInspectionDetail.InspectionDetailType.AccessItem.AccessId;

                        if (nLocalAccessID != 0 && nLocalAccessID != 1 &&
                            objInspection != null)
                        {
                            string sAccPath = null;
                            Result res = CurrentUser.GetAccPath(nLocalAccessID, ref sAccPath);
                            if (res.IsSuccess)
                            {
                                int index = sAccPath.LastIndexOf("/");
                                sAccPath = sAccPath.Remove(index, sAccPath.Length - index);

                                bool bdcFormHasAccess = CurrentUser.HaveAccRight(sAccPath + "/" + "Delete",
                                                    "CDR/Business License/Status Codes/Inspection/Inspection Detail/Delete/Status/" +
                                                        objInspection.LicenseApplication.BusinessLicenseStatus.Code);

                                if (bdcFormHasAccess)
                                {
                                    // Same single-key hand-off to the base deletion as in the
                                    // application detail branch.
                                    gs.DeletedKeys.Clear();
                                    gs.DeletedKeys.Add(nInspectionsDetailKey);
                                    result = result + base.DeleteGridRows(gs, compID);
                                }
                                else
                                {
                                    const string noRightsMsgTemplate = "User does not have access to delete {0} inspection details.";

                                    SetValidationMessage(gs.ID, String.Format(noRightsMsgTemplate, objInspectionDetail.InspectionDetailType.Description));
                                }
                            }
                            else
                            {
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            const string noRightsMsgTemplate = "User does not have access to delete {0} inspection details.";

                            SetValidationMessage(gs.ID, String.Format(noRightsMsgTemplate, objInspectionDetail.InspectionDetailType.Description));
                        }
                    }
                }
                gs.Refresh(true);
            }
            else
            {
                // Grids other than the two detail grids get the base deletion of every pending
                // key.
                result = base.DeleteGridRows(gs, compID);
            }

            return result;
        }

        /// <summary>
        /// Stores the source control id and opens the inspection details popup with the inspection
        /// key; OnInspectionDetailPopupClosed receives the choice.
        /// </summary>
        public Result OnAddInspectionDetail()
        {
            Result result = Result.Success;

            IInspection obj = (IInspection)CompList.GetByID(m_INSP);

            if (obj != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                result = CallChildApplet(InspectionDetailsPopupAppletMoniker, new EventDelegate(OnInspectionDetailPopupClosed), obj.InspectionKey, true);
            }

            return result;
        }
        /// <summary>
        /// Expects the chosen detail type key as text in val[2]; for val {a, b, "15"}, type 15 is
        /// added. Nothing happens when the grid state is missing, fewer than three values arrive or
        /// the text is empty. A type the inspection already has is not added twice. Otherwise a
        /// detail is created, linked to the inspection, saved through AddInspectionDetail, appended
        /// to the collection and the grid is refreshed.
        /// </summary>
        public Result OnInspectionDetailPopupClosed(params object[] val)
        {
            Result result = Result.Success;

            GridState gs = FindGridState("gridInspectionDetails");

            if (gs != null && val.Length > 2 && val[2].ToString().Length > 0)
            {
                bool bDetailTypeExist = false;
                // Int32.Parse throws on text that is not a whole number.
                int nItemTypeValue = Int32.Parse(val[2].ToString());

                IInspection objInsp = (IInspection)CompList.GetByID(m_INSP);
                foreach (IInspectionDetail objInspectionDetail in objInsp.InspectionDetails)
                {
                    if (objInspectionDetail.InspectionDetailType.InspectionDetailTypeKey == nItemTypeValue)
                    {
                        bDetailTypeExist = true;
                        break;
                    }
                }

                if (!bDetailTypeExist)
                {
                    IInspectionDetail obj = (IInspectionDetail)NewComponent(InspectionDetailMoniker);

                    obj.InspectionDetailType.InspectionDetailTypeKey = nItemTypeValue;
                    obj.Inspection.InspectionKey = objInsp.InspectionKey;

                    result = obj.AddInspectionDetail();

                    if (result.IsSuccess)
                    {
                        objInsp.InspectionDetails.Add(obj);

                        gs.Refresh(true);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// License detail counterpart of OnInspectionDetailPopupClosed. It reads the type key from
        /// val[2], skips types the application already has, saves a new detail linked to the
        /// application's key, and refreshes the application details grid.
        /// </summary>
        public Result DetailPopupClosed(params object[] val)
        {
            Result result = Result.Success;

            GridState gs = FindGridState("gridApplicationDetails");
            if (gs != null && val.Length > 2 && val[2].ToString().Length > 0)
            {
                bool bDetailTypeExist = false;
                int nItemTypeValue = Int32.Parse(val[2].ToString());

                ILicenseApplication app = ((IInspection)CompList.GetByID(m_INSP)).LicenseApplication;

                // Make sure detail type does not already exist
                foreach (ILicenseDetail obj in app.LicenseDetails)
                {
                    if (obj.LicenseDetailType.LicenseDetailTypeKey == nItemTypeValue)
                    {
                        bDetailTypeExist = true;
                        break;
                    }
                }

                if (!bDetailTypeExist)
                {
                    ILicenseDetail obj = (ILicenseDetail)NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail");

                    obj.LicenseDetailType.LicenseDetailTypeKey = nItemTypeValue;
                    obj.LicenseApplication.LicenseKey = app.LicenseKey;

                    result = obj.AddApplicationDetail();

                    if (result.IsSuccess)
                    {
                        app.LicenseDetails.Add(obj);

                        gs.Refresh(true);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Passes the license application object itself to the detail applet; UpdateDetailsGrid
        /// refreshes the grid when that applet closes.
        /// </summary>
        public Result OnEditDetail()
        {
            Result result = Result.Success;

            ILicenseApplication app = ((IInspection)CompList.GetByID(m_INSP)).LicenseApplication;

            if (app != null)
            {
                result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseApplicationDetailApplet", new EventDelegate(UpdateDetailsGrid), app);
            }

            return result;
        }

        /// <summary>
        /// Before the inspection popup opens, clears the same-trip field when it holds 1, so "1"
        /// becomes "" while "0" is kept; any exception while reading or parsing also clears it. The
        /// source control id is stored for PopupClosed, and the popup receives a single true
        /// argument.
        /// </summary>
        public Result OnLicInspectionPopup()
        {
            Result result = Result.Success;
            object[] objVals = {true};

            try
            {
                object objSameTripInspection = GetControlValueContaining("ebInspSameTripInsp");

                if (objSameTripInspection != null && Converter.CastToString(objSameTripInspection).Length > 0 &&
                    Int32.Parse(Converter.CastToString(objSameTripInspection)) == 1)
                {
                    SetControlValueContaining("ebInspSameTripInsp", "");
                }
            }
            catch
            {
                // If there was an exception, it is likely that we have an empty list
                SetControlValueContaining("ebInspSameTripInsp", "");
            }


            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionPopupApplet", new EventDelegate(PopupClosed), objVals);

            return result;
        }

        // illicins.asp in ASP100 version
        public Result PopupClosed(params object[] info)
        {
            // Do not release the context. There could be multiple grid selections;
            // the 'PerformToWindow' flag allows the Grid.fill() to quit as appropriate
            //
            // Peel apart the values sent by the popup
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                // Handles two shapes of return. With a GridState in info[0], the grid's selected
                // key is written to the stored control. With any other first value, its ToString()
                // result is written. The session entry is removed as soon as it is read, so a
                // later close without a new opener writes nothing.
                if (VContext.Session[SessionPopupSource] != null)
                {
                    PerformToWindow = false;
                    string destCtlId = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState grid = info[0] as GridState;
                    // With no selected row, the stored control id has already been removed and
                    // nothing is written.
                    if (grid.SelectedKey != null)
                    {
                        return SetControlValue(destCtlId, Converter.CastToString(grid.SelectedKey));
                    }
                }
            }
            else
            {
                if (info != null && info.Length > 0 && VContext.Session[SessionPopupSource] != null)
                {
                    string destCtlId = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    SetControlValue(destCtlId, info[0].ToString());
                }
            }

            return Result.Success;
        }

        #region "Security Methods"
        /// <summary>
        /// Derives view, delete and add rights for the attachments area; each right needs both the
        /// application-type path and the status-code path. The &amp; operator evaluates both checks
        /// every time. If any of the application type, inspection type or status is blank, nothing
        /// changes.
        /// </summary>
        private Result SetAccessOnAttachmentArea()
        {
            Result result = Result.Success;

            // Empty defaults keep the blank checks below valid when no inspection is registered,
            // so that case does nothing.
            string appType = "";
            string inspType = "";
            string appStatus = "";


            IInspection insp = (IInspection)CompList.GetByID(m_INSP);
            if (insp != null)
            {
                appType = insp.LicenseApplication.LicenseType.LicenseType;
                inspType = insp.InspectionType.Code;
                appStatus = insp.LicenseApplication.BusinessLicenseStatus.Code;
            }

            // only handle attachments if we do have data for it.
            if (!String.IsNullOrEmpty(appType.Trim()) &&
                !String.IsNullOrEmpty(inspType.Trim()) &&
                !String.IsNullOrEmpty(appStatus.Trim()))
            {
                // view
                bool bCanView = CurrentUser.HasAccess("CDR", "Business License", "Application Types",
                                                    appType, m_INSP, inspType,
                                                       "View Inspection", "View Attachments", "View Attachments")
                             & CurrentUser.HasAccess("CDR", "Business License", "Status Codes",
                                                    m_INSP, "View Inspection",
                                                       "View Attachments", "View", "Status", appStatus);

                // delete
                bool bCanDelete = CurrentUser.HasAccess("CDR", "Business License", "Application Types",
                                                    appType, m_INSP, inspType,
                                                       "View Inspection", "View Attachments", "Delete")
                               & CurrentUser.HasAccess("CDR", "Business License", "Status Codes",
                                                    m_INSP, "View Inspection",
                                                       "View Attachments", "Delete", "Status", appStatus);

                // add
                bool bCanAdd = CurrentUser.HasAccess("CDR", "Business License", "Application Types",
                                                    appType, m_INSP, inspType,
                                                       "View Inspection", "View Attachments", "Add")
                            & CurrentUser.HasAccess("CDR", "Business License", "Status Codes",
                                                    m_INSP, "View Inspection",
                                                       "View Attachments", "Add", "Status", appStatus);

                // When the attachments control exists on the server, access ids are set directly,
                // with 0 meaning allowed and -1 denied. Otherwise client commands set CanView,
                // CanDelete and CanAdd and then invoke RefreshButtonAccess.
                AttachmentsCtl attachmentsCtl = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));
                if (attachmentsCtl != null)
                {
                    attachmentsCtl.ViewAccessId = bCanView ? 0 : -1;
                    attachmentsCtl.DeleteAccessId = bCanDelete ? 0 : -1;
                    attachmentsCtl.AddAccessId = bCanAdd ? 0 : -1;
                }
                else
                {
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanView", bCanView));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanDelete", bCanDelete));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanAdd", bCanAdd));
                    result = result + Page.AddCommand(new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"), "RefreshButtonAccess"));
                }
            }

            return result;
        }

        /// <summary>
        /// Applies View License Details rights to the application details grid, using the same
        /// two-path checks and blank-value guard as the attachments area.
        /// </summary>
        private Result SetAccessOnLicenseDetailArea()
        {
            Result result = Result.Success;

            string appType = "";
            string inspType = "";
            string appStatus = "";


            IInspection insp = (IInspection)CompList.GetByID(m_INSP);
            if (insp != null)
            {
                appType = insp.LicenseApplication.LicenseType.LicenseType;
                inspType = insp.InspectionType.Code;
                appStatus = insp.LicenseApplication.BusinessLicenseStatus.Code;
            }

            //only handle tab if we do have data for it.
            if (!String.IsNullOrEmpty(appType.Trim()) &&
                !String.IsNullOrEmpty(inspType.Trim()) &&
                !String.IsNullOrEmpty(appStatus.Trim()))
            {
                // view
                bool bCanView = CurrentUser.HasAccess("CDR", "Business License", "Application Types",
                                                    appType, m_INSP, inspType,
                                                       "View Inspection", "View License Details", "View License Details")
                             & CurrentUser.HasAccess("CDR", "Business License", "Status Codes",
                                                    m_INSP, "View Inspection",
                                                       "View License Details", "View", "Status", appStatus);

                // delete
                bool bCanDelete = CurrentUser.HasAccess("CDR", "Business License", "Application Types",
                                                    appType, m_INSP, inspType,
                                                       "View Inspection", "View License Details", "Delete")
                               & CurrentUser.HasAccess("CDR", "Business License", "Status Codes",
                                                    m_INSP, "View Inspection",
                                                       "View License Details", "Delete", "Status", appStatus);

                // add
                bool bCanAdd = CurrentUser.HasAccess("CDR", "Business License", "Application Types",
                                                    appType, m_INSP, inspType,
                                                       "View Inspection", "View License Details", "Add")
                            & CurrentUser.HasAccess("CDR", "Business License", "Status Codes",
                                                    m_INSP, "View Inspection",
                                                       "View License Details", "Add", "Status", appStatus);

                string gridId = "gridApplicationDetails";
                // When the grid control is on the server, its access ids are set to 0 or -1.
                Grid grid = (Grid)FindControl(GetDecoratedName(gridId));
                if (grid != null)
                {
                    grid.ViewAccessID = bCanView ? 0 : -1;
                    grid.DeleteAccessID = bCanDelete ? 0 : -1;
                    grid.AddAccessID = bCanAdd ? 0 : -1;
                }
                else
                {
                    // When the grid only exists on the client, add and delete go on its stored
                    // state. View is expressed by showing or hiding the "<decorated id>_Outer"
                    // container.
                    GridState gridState = GetControlValueContaining<GridState>(GetDecoratedName(gridId));
                    if (gridState != null)
                    {
                        gridState.CanDelete = bCanDelete;
                        gridState.CanAdd = bCanAdd;
                        result = result + ShowControl(GetDecoratedName(gridId) + "_Outer", bCanView);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Applies View Inspection Details rights to the inspection details grid in the same way as
        /// the license detail area.
        /// </summary>
        private Result SetAccessOnInspectionDetailArea()
        {
            Result result = Result.Success;

            string appType = "";
            string inspType = "";
            string appStatus = "";


            IInspection insp = (IInspection)CompList.GetByID(m_INSP);
            if (insp != null)
            {
                appType = insp.LicenseApplication.LicenseType.LicenseType;
                inspType = insp.InspectionType.Code;
                appStatus = insp.LicenseApplication.BusinessLicenseStatus.Code;
            }

            //only handle tab if we do have data for it.
            if (!String.IsNullOrEmpty(appType.Trim()) &&
                !String.IsNullOrEmpty(inspType.Trim()) &&
                !String.IsNullOrEmpty(appStatus.Trim()))
            {
                // view
                bool bCanView = CurrentUser.HasAccess("CDR", "Business License", "Application Types",
                                                    appType, m_INSP, inspType,
                                                       "View Inspection", "View Inspection Details", "View Inspection Details")
                             & CurrentUser.HasAccess("CDR", "Business License", "Status Codes",
                                                    m_INSP, "View Inspection",
                                                       "View Inspection Details", "View", "Status", appStatus);

                // delete
                bool bCanDelete = CurrentUser.HasAccess("CDR", "Business License", "Application Types",
                                                    appType, m_INSP, inspType,
                                                       "View Inspection", "View Inspection Details", "Delete")
                               & CurrentUser.HasAccess("CDR", "Business License", "Status Codes",
                                                    m_INSP, "View Inspection",
                                                       "View Inspection Details", "Delete", "Status", appStatus);

                // add
                bool bCanAdd = CurrentUser.HasAccess("CDR", "Business License", "Application Types",
                                                    appType, m_INSP, inspType,
                                                       "View Inspection", "View Inspection Details", "Add")
                            & CurrentUser.HasAccess("CDR", "Business License", "Status Codes",
                                                    m_INSP, "View Inspection",
                                                       "View Inspection Details", "Add", "Status", appStatus);

                string gridId = "gridInspectionDetails";
                Grid grid = (Grid)FindControl(GetDecoratedName(gridId));
                if (grid != null)
                {
                    grid.ViewAccessID = bCanView ? 0 : -1;
                    grid.DeleteAccessID = bCanDelete ? 0 : -1;
                    grid.AddAccessID = bCanAdd ? 0 : -1;
                }
                else
                {
                    GridState gridState = GetControlValueContaining<GridState>(GetDecoratedName(gridId));
                    if (gridState != null)
                    {
                        gridState.CanDelete = bCanDelete;
                        gridState.CanAdd = bCanAdd;
                        result = result + ShowControl(GetDecoratedName(gridId) + "_Outer", bCanView);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the application type from the inspection type's license type and the code from the
        /// inspection type. It stores them in CurrentInspType and then applies tab-pane and
        /// action-button access.
        /// </summary>
        private Result SetAccessFromInspectionType()
        {
            Result result = Result.Success;

            IInspection insp = (IInspection)CompList.GetByID(m_INSP);

            if (insp != null)
            {
                string sAppType = insp.InspectionType.LicenseType.LicenseType;
                string sInspType = insp.InspectionType.Code;

                // Save CurrentInspType so that it is kept before the tab is re-loaded.
                CurrentInspType = sAppType + "/" + sInspType;

                result = result + SetAccessOnTabPanes(sAppType, sInspType);
                result = result + SetAccessOnActionButtons(sAppType, sInspType);
            }

            return result;
        }

        /// <summary>
        /// Returns Success and changes nothing.
        /// </summary>
        private Result SetAccessOnTabSwap()
        {
            return Result.Success;
        }

        private Result SetAccessGridItems(string apType, string inspType)
        {
            return Result.Success;
        }

        private Result SetAccessGridItemsInOnLoad(string apType, string inspType)
        {
            return Result.Success;
        }

        /// <summary>
        /// Shows or hides each tab of tpInspApplInfo according to HaveAccRight, called with an
        /// application-type path and a status-code path. It tracks whether any tab ended up
        /// visible. The tab ids map as follows: tpgApplViewer9 to inspection details,
        /// tpgApplViewer8 to license details, tabPage6 to attachments, tabPage7 to log, tabPage5 to
        /// code violations, tabPage4 to results, tabPage3 to site, tabPage2 to license information,
        /// tabPage1 to license inspection, and tabHistory to history.
        /// </summary>
        private Result SetAccessOnTabPanes(string apType, string inspType)
        {
            Result result = Result.Success;

            bool bViewAccess;
            IInspection insp = (IInspection)CompList.GetByID(m_INSP);
            // For Retail and FIRE this gives "CDR/Business License/Application
            // Types/Retail/Inspection/FIRE/View Inspection/", and each check appends its own right
            // segments to it.
            string sAccessPath = "CDR/Business License/Application Types/" + apType + "/"
                                    + "Inspection" + "/" + inspType + "/" + "View Inspection" + "/";

            bool visibleTabs = false;

            if (insp != null)
            {
                bViewAccess =
                    CurrentUser.HaveAccRight(
                        sAccessPath + "View Inspection Details" + "/" +
                        "View Inspection Details",
                        "CDR" + "/" + "Business License" + "/" + "Status Codes" + "/" + "Inspection" + "/" +
                        "View Inspection" + "/" + "View Inspection Details" + "/" + "View/Status/" +
                        insp.LicenseApplication.BusinessLicenseStatus.Code);

                result =
                    result +
                    Page.AddCommand(new CmdShowTab("tpInspApplInfo", "tpgApplViewer9",
                                                   bViewAccess));

                if (bViewAccess)
                {
                    visibleTabs = true;
                }

                bViewAccess =
                    CurrentUser.HaveAccRight(
                        sAccessPath + "View License Details" + "/" +
                        "View License Details",
                        "CDR" + "/" + "Business License" + "/" + "Status Codes" + "/" + "Inspection" + "/" +
                        "View Inspection" + "/" + "View License Details" + "/" + "View/Status/" +
                        insp.LicenseApplication.BusinessLicenseStatus.Code);

                result =
                    result +
                    Page.AddCommand(new CmdShowTab("tpInspApplInfo", "tpgApplViewer8",
                                                   bViewAccess));

                if (bViewAccess)
                {
                    visibleTabs = true;
                }

                bViewAccess =
                    CurrentUser.HaveAccRight(
                        sAccessPath + "View Attachments" + "/" +
                        "View Attachments",
                        "CDR" + "/" + "Business License" + "/" + "Status Codes" + "/" + "Inspection" + "/" +
                        "View Inspection" + "/" + "View Attachments" + "/" + "View/Status/" +
                        insp.LicenseApplication.BusinessLicenseStatus.Code);

                result =
                    result +
                    Page.AddCommand(new CmdShowTab("tpInspApplInfo", "tabPage6",
                                                   bViewAccess));

                if (bViewAccess)
                {
                    visibleTabs = true;
                }

                // The log and code violation paths repeat their right name three times, and their
                // status paths twice, unlike the other tabs.
                bViewAccess =
                    CurrentUser.HaveAccRight(
                        sAccessPath + "View Log" + "/" +
                        "View Log" + "/" +
                        "View Log",
                        "CDR" + "/" + "Business License" + "/" + "Status Codes" + "/" + "Inspection" + "/" +
                        "View Inspection" + "/" + "View Log" + "/" + "View Log" + "/" + "View/Status/" +
                        insp.LicenseApplication.BusinessLicenseStatus.Code);

                result =
                    result +
                    Page.AddCommand(new CmdShowTab("tpInspApplInfo", "tabPage7",
                                                   bViewAccess));

                if (bViewAccess)
                {
                    visibleTabs = true;
                }
                bViewAccess =
                       CurrentUser.HaveAccRight(
                           sAccessPath + "View Code Violations" + "/" +
                           "View Code Violations" + "/" +
                           "View Code Violations",
                           "CDR" + "/" + "Business License" + "/" + "Status Codes" + "/" + "Inspection" + "/" +
                           "View Inspection" + "/" + "View Code Violations" + "/" + "View Code Violations" + "/" + "View/Status/" +
                           insp.LicenseApplication.BusinessLicenseStatus.Code);

                result =
                    result +
                    Page.AddCommand(new CmdShowTab("tpInspApplInfo", "tabPage5",
                                                   bViewAccess));

                if (bViewAccess)
                {
                    visibleTabs = true;
                }
                bViewAccess =
                  CurrentUser.HaveAccRight(
                      sAccessPath + "View Results" + "/" +
                      "View Results",
                      "CDR" + "/" + "Business License" + "/" + "Status Codes" + "/" + "Inspection" + "/" +
                      "View Inspection" + "/" + "View Results" + "/" + "View/Status/" +
                      insp.LicenseApplication.BusinessLicenseStatus.Code);

                result =
                    result +
                    Page.AddCommand(new CmdShowTab("tpInspApplInfo", "tabPage4",
                                                   bViewAccess));

                if (bViewAccess)
                {
                    visibleTabs = true;
                }

                // We need a way to check the constraint as this tab maybe have constraint on it
                bViewAccess =
                    CurrentUser.HaveAccRight(sAccessPath + "View Site Property/View Site Property",
                                            "CDR" + "/" + "Business License" + "/" + "Status Codes" + "/" + "Inspection" + "/" + "View Inspection" + "/" + "View Site Property" + "/" + "View/Status/" + insp.LicenseApplication.BusinessLicenseStatus.Code);

                // The site tab can also be hidden by a constraint. When the process state key is
                // above 1 and a SiteTab constraint for that state has the RestrictAll setting, the
                // tab is hidden even if the user holds the right.
                if (bViewAccess && insp.LicenseApplication.ProcessState.ProcessStateKey > 1)
                {
                    // Need to check Constraint
                    IConstraint constraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Constraint", null, CurrentUser);
                    if (constraint != null)
                    {
                        DBOperativeCollection operatives = new DBOperativeCollection();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                            ComparisonOperator.EqualsTo, CDRConstraintControlEnum.SiteTab));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                                                        ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = constraint.Load(operatives);

                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if (constraint.Setting == CDRConstraintsEnum.RestrictAll)
                            {
                                bViewAccess = false;
                            }
                        }
                    }
                }

                result = result + Page.AddCommand(new CmdShowTab("tpInspApplInfo", "tabPage3",
                                               bViewAccess));

                if (bViewAccess)
                {
                    visibleTabs = true;
                }

                bViewAccess =
                  CurrentUser.HaveAccRight(
                      sAccessPath + "View License Information" + "/" +
                      "View License Information",
                      "CDR" + "/" + "Business License" + "/" + "Status Codes" + "/" + "Inspection" + "/" +
                      "View Inspection" + "/" + "View License Information" + "/" + "View/Status/" +
                      insp.LicenseApplication.BusinessLicenseStatus.Code);

                result =
                    result +
                    Page.AddCommand(new CmdShowTab("tpInspApplInfo", "tabPage2",
                                                   bViewAccess));

                if (bViewAccess)
                {
                    visibleTabs = true;
                }

                bViewAccess =
                CurrentUser.HaveAccRight(
                    sAccessPath + "View License Inspection" + "/" +
                    "View License Inspection",
                    "CDR" + "/" + "Business License" + "/" + "Status Codes" + "/" + "Inspection" + "/" +
                    "View Inspection" + "/" + "View License Inspection" + "/" + "View/Status/" +
                    insp.LicenseApplication.BusinessLicenseStatus.Code);

                result =
                    result +
                    Page.AddCommand(new CmdShowTab("tpInspApplInfo", "tabPage1",
                                                   bViewAccess));

                if (bViewAccess)
                {
                    visibleTabs = true;
                }

                // History access
                if (CurrentUser.HasAccess("CDR", "Business License", "Application Types", apType,
                                          m_INSP, inspType,
                                          "View Inspection", "View History", "View History"))
                {
                    bViewAccess = CurrentUser.HasAccess("CDR", "Business License",
                                                        "Status Codes", m_INSP, "View Inspection",
                                                        "View History", "View", "Status",
                                                        insp.LicenseApplication.BusinessLicenseStatus.Code);
                }
                else
                {
                    bViewAccess = false;
                }

                result = result + Page.AddCommand(new CmdShowTab("tpInspApplInfo", "tabHistory",
                                               bViewAccess));

                if (bViewAccess)
                {
                    visibleTabs = true;
                }

                // If we have at least one visible tab, then hide the hidden tab
                if (visibleTabs)
                {
                    result = result + Page.AddCommand(new CmdShowTab("tpInspApplInfo",
                                                                     "tabPageHidden", false));
                }
                else
                {
                    result = result + Page.AddCommand(new CmdShowTab("tpInspApplInfo",
                                                                 "tabPageHidden", true));
                    SetCurrentTab(GetDecoratedName("tpInspApplInfo"),
                                  "tabPageHidden");
                    result = result +
                             Page.AddCommand(new CmdSetInternalButtonDisabled("btReports", true));
                }
            }

            return result;
        }

        /// <summary>
        /// Shows the mcInspRecordResults item of the btAction menu only when both the Action
        /// Menu/Record Results right on the application-type path and the one on the status-code
        /// path hold. For Retail, FIRE and ACTIVE, the paths end in ".../FIRE/View
        /// Inspection/Action Menu/Record Results" and ".../Action Menu/Record
        /// Results/Status/ACTIVE".
        /// </summary>
        private Result SetAccessOnActionButtons(string apType, string inspType)
        {
            Result result = Result.Success;

            // The sub menu will be refreshed on Form.action()
            string sAccessPath = "CDR/Business License/Application Types/" + apType + "/Inspection/" + inspType 
                                         + "/View Inspection" + "/" + "Action Menu" + "/";

            bool bActionMenuAccess;

            IInspection insp = (IInspection)CompList.GetByID(m_INSP);

            if (insp != null)
            {
                bActionMenuAccess =
                    CurrentUser.HaveAccRight(
                        sAccessPath + "Record Results",
                        "CDR" + "/" + "Business License" + "/" + "Status Codes" + "/" + "Inspection" + "/" +
                        "View Inspection" + "/" + "Action Menu" + "/" +
                        "Record Results" + "/" + "Status/" +
                        insp.LicenseApplication.BusinessLicenseStatus.Code);

                result =
                    result +
                    Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true,
                                                                             "mcInspRecordResults",
                                                                             bActionMenuAccess));


            }

            return result;

        }

        // Peg 36990. It takes 3-5 seconds to load convessor if we don't have constraints on first tab which has constraints on
        private Result InitialLoadCheckConstraints(string loadingPage)
        {

            // Applies constraint records on the server for the tab named in loadingPage. The
            // controls are hidden or disabled before the page renders. Nothing happens when the
            // process state key is 1 or below.
            Result result = Result.Success;

            IInspection insp = (IInspection)CompList.GetByID(m_INSP);

            if ((insp != null) && (insp.LicenseApplication.ProcessState.ProcessStateKey > 1))
            {
                IConstraint constraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Constraint", null, CurrentUser);
                if (constraint != null)
                {
                    // For the info tab, each field is checked against its own constraint control
                    // type together with the process state: InspAdditionalData for
                    // PriorityEditBox, LicInfoLicCategory for ebLicenseCategory, LicInfoLicType
                    // for ebTypeOfBusiness, LicInfoBusinessName for ebBusinessName, LicInfoDBAName
                    // for ebDBAName and LicInfoComments for ebComments. RestrictAll hides the
                    // control.
                    DBOperativeCollection operatives = new DBOperativeCollection();
                    // first tab
                    if (loadingPage == "LicenseInspViewerInfoTab")
                    {
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                ComparisonOperator.EqualsTo, CDRConstraintControlEnum.InspAdditionalData));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                             ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = constraint.Load(operatives);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            result = result + constraint.Load(operatives);
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                if (constraint.Setting == CDRConstraintsEnum.RestrictAll)
                                {
                                    EditBox ebInspPriority = (EditBox)FindControl(GetDecoratedName("PriorityEditBox"));
                                    if (ebInspPriority != null)
                                    {
                                        ebInspPriority.Visible = false;
                                    }
                                }
                            }
                        }

                        // A fresh criteria collection and a cleared component are used before each
                        // lookup, so criteria and values from the previous field do not carry into
                        // the next query.
                        operatives = new DBOperativeCollection();
                        result = result + constraint.Clear();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                ComparisonOperator.EqualsTo, CDRConstraintControlEnum.LicInfoLicCategory));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                             ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = result + constraint.Load(operatives);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            result = result + constraint.Load(operatives);
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                if (constraint.Setting == CDRConstraintsEnum.RestrictAll)
                                {
                                    EditBox ebLicCategory = (EditBox)FindControl(GetDecoratedName("ebLicenseCategory"));
                                    if (ebLicCategory != null)
                                    {
                                        ebLicCategory.Visible = false;
                                    }
                                }
                            }
                        }

                        operatives = new DBOperativeCollection();
                        result = result + constraint.Clear();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                ComparisonOperator.EqualsTo, CDRConstraintControlEnum.LicInfoLicType));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                             ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = result + constraint.Load(operatives);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            result = result + constraint.Load(operatives);
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                if (constraint.Setting == CDRConstraintsEnum.RestrictAll)
                                {
                                    EditBox ebLicServideTypecat = (EditBox)FindControl(GetDecoratedName("ebTypeOfBusiness"));
                                    if (ebLicServideTypecat != null)
                                    {
                                        ebLicServideTypecat.Visible = false;
                                    }
                                }
                            }
                        }

                        operatives = new DBOperativeCollection();
                        result = result + constraint.Clear();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                ComparisonOperator.EqualsTo, CDRConstraintControlEnum.LicInfoBusinessName));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                             ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = result + constraint.Load(operatives);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            result = result + constraint.Load(operatives);
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                if (constraint.Setting == CDRConstraintsEnum.RestrictAll)
                                {
                                    EditBox ebBusinessName = (EditBox)FindControl(GetDecoratedName("ebBusinessName"));
                                    if (ebBusinessName != null)
                                    {
                                        ebBusinessName.Visible = false;
                                    }
                                }
                            }
                        }

                        operatives = new DBOperativeCollection();
                        result = result + constraint.Clear();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                ComparisonOperator.EqualsTo, CDRConstraintControlEnum.LicInfoDBAName));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                             ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = result + constraint.Load(operatives);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            result = result + constraint.Load(operatives);
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                if (constraint.Setting == CDRConstraintsEnum.RestrictAll)
                                {
                                    EditBox ebDBAName = (EditBox)FindControl(GetDecoratedName("ebDBAName"));
                                    if (ebDBAName != null)
                                    {
                                        ebDBAName.Visible = false;
                                    }
                                }
                            }
                        }

                        operatives = new DBOperativeCollection();
                        result = result + constraint.Clear();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                ComparisonOperator.EqualsTo, CDRConstraintControlEnum.LicInfoComments));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                             ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = result + constraint.Load(operatives);
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            result = result + constraint.Load(operatives);
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                if (constraint.Setting == CDRConstraintsEnum.RestrictAll)
                                {
                                    HTMLComments ebComments = (HTMLComments)FindControl(GetDecoratedName("ebComments"));
                                    if (ebComments != null)
                                    {
                                        ebComments.Visible = false;
                                    }
                                }
                            }
                        }

                    }
                    // second tab
                    else if (loadingPage == "LicenseInspViewerSiteTab")
                    {
                        // The site tab reads a single SiteTab constraint that governs the address,
                        // location and asset boxes together.
                        operatives = new DBOperativeCollection();
                        result = constraint.Clear();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                ComparisonOperator.EqualsTo, CDRConstraintControlEnum.SiteTab));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                             ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = constraint.Load(operatives);

                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            // HighlightAllVisible leaves the fields untouched. RestrictAll hides
                            // them, Readonly disables them, and any other setting falls through
                            // the switch with no change.
                            if (constraint.Setting != CDRConstraintsEnum.HighlightAllVisible)
                            {
                                EditBox ebAddress = (EditBox)FindControl(GetDecoratedName("ebAddress"));
                                EditBox ebAppLocation = (EditBox)FindControl(GetDecoratedName("ebApplLocation"));

                                // The address and location boxes must both be present. The asset
                                // box is optional and is handled only when found, since it may be
                                // absent.
                                if (ebAddress != null && ebAppLocation != null)
                                {
                                    EditBox ebAsset = (EditBox)FindControl(GetDecoratedName("ebAsset"));
                                    switch (constraint.Setting)
                                    {
                                        case CDRConstraintsEnum.RestrictAll:
                                            {
                                                ebAddress.Visible = false;
                                                ebAppLocation.Visible = false;
                                                if (ebAsset != null)
                                                {
                                                    ebAsset.Visible = false;
                                                }
                                                break;
                                            }
                                        case CDRConstraintsEnum.Readonly:
                                            {
                                                ebAddress.Enabled = false;
                                                ebAppLocation.Enabled = false;
                                                if (ebAsset != null)
                                                {
                                                    ebAsset.Enabled = false;
                                                }
                                                break;
                                            }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            return result;
        }



        /// <summary>
        /// Reapplies the same field constraints as InitialLoadCheckConstraints after next or
        /// previous navigation. Because the page is already rendered, it queues client commands
        /// instead of changing server controls. Each constrained field has Required turned off and
        /// is made invisible on RestrictAll and visible for any other setting, so a field hidden
        /// for the previous record can reappear.
        /// </summary>
        private Result InfoNextPrevCheckConstraints()
        {
            Result result = Result.Success;

            IInspection insp = (IInspection)CompList.GetByID(m_INSP);

            if (insp != null)
            {
                if (insp.LicenseApplication.ProcessState.ProcessStateKey > 1)
                {

                    IConstraint constraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Constraint", null, CurrentUser);
                    if (constraint != null)
                    {
                        // The field-to-constraint mapping is the same as in the info-tab pass.
                        // Each field's lookup again starts from fresh criteria and a cleared
                        // component.
                        DBOperativeCollection operatives = new DBOperativeCollection();
                        // first tab
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                        ComparisonOperator.EqualsTo, CDRConstraintControlEnum.InspAdditionalData));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                                            ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = constraint.Load(operatives);

                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            switch (constraint.Setting)
                            {
                                case CDRConstraintsEnum.RestrictAll:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("PriorityEditBox"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("PriorityEditBox"), "Visible", false));
                                        break;
                                    }
                                default:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("PriorityEditBox"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("PriorityEditBox"), "Visible", true));
                                        break;
                                    }
                            }
                        }

                        operatives = new DBOperativeCollection();
                        result = constraint.Clear();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                        ComparisonOperator.EqualsTo, CDRConstraintControlEnum.LicInfoLicCategory));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                                            ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = constraint.Load(operatives);

                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            switch (constraint.Setting)
                            {
                                case CDRConstraintsEnum.RestrictAll:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLicenseCategory"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLicenseCategory"), "Visible", false));
                                        break;
                                    }
                                default:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLicenseCategory"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLicenseCategory"), "Visible", true));
                                        break;
                                    }
                            }
                        }

                        operatives = new DBOperativeCollection();
                        result = constraint.Clear();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                        ComparisonOperator.EqualsTo, CDRConstraintControlEnum.LicInfoLicType));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                                            ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = constraint.Load(operatives);

                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            switch (constraint.Setting)
                            {
                                case CDRConstraintsEnum.RestrictAll:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebTypeOfBusiness"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebTypeOfBusiness"), "Visible", false));
                                        break;
                                    }
                                default:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebTypeOfBusiness"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebTypeOfBusiness"), "Visible", true));
                                        break;
                                    }
                            }
                        }

                        operatives = new DBOperativeCollection();
                        result = constraint.Clear();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                        ComparisonOperator.EqualsTo, CDRConstraintControlEnum.LicInfoBusinessName));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                                            ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = constraint.Load(operatives);

                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            switch (constraint.Setting)
                            {
                                case CDRConstraintsEnum.RestrictAll:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBusinessName"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBusinessName"), "Visible", false));
                                        break;
                                    }
                                default:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBusinessName"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBusinessName"), "Visible", true));
                                        break;
                                    }
                            }
                        }

                        operatives = new DBOperativeCollection();
                        result = constraint.Clear();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                        ComparisonOperator.EqualsTo, CDRConstraintControlEnum.LicInfoDBAName));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                                            ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = constraint.Load(operatives);

                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            switch (constraint.Setting)
                            {
                                case CDRConstraintsEnum.RestrictAll:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDBAName"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDBAName"), "Visible", false));
                                        break;
                                    }
                                default:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDBAName"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDBAName"), "Visible", true));
                                        break;
                                    }
                            }
                        }

                        operatives = new DBOperativeCollection();
                        result = constraint.Clear();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                        ComparisonOperator.EqualsTo, CDRConstraintControlEnum.LicInfoComments));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                                            ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = constraint.Load(operatives);

                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            switch (constraint.Setting)
                            {
                                case CDRConstraintsEnum.RestrictAll:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", false));
                                        break;
                                    }
                                default:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", true));
                                        break;
                                    }
                            }
                        }

                        // The site fields follow the same rule. Asset commands are sent only when
                        // HasAsset is true, and ebApplLocation gets only a Visible command.
                        operatives = new DBOperativeCollection();
                        result = constraint.Clear();
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.ConstraintControlType",
                                                        ComparisonOperator.EqualsTo, CDRConstraintControlEnum.SiteTab));
                        operatives.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Constraint.Milestone.ProcessStateKey",
                                            ComparisonOperator.EqualsTo, insp.LicenseApplication.ProcessState.ProcessStateKey));
                        result = constraint.Load(operatives);

                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            switch (constraint.Setting)
                            {
                                case CDRConstraintsEnum.RestrictAll:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", false));
                                        if (HasAsset)
                                        {
                                            result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
                                            result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", false));
                                        }
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", false));
                                        break;
                                    }
                                default:
                                    {
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", true));
                                        if (HasAsset)
                                        {
                                            result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
                                            result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", true));
                                        }
                                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", true));
                                        break;
                                    }
                            }
                        }
                    }
                }
                else
                {
                    // At process state 1 or below, no constraints apply, so every constrained
                    // field is shown with Required off; the asset box is included only when
                    // HasAsset is true.
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("PriorityEditBox"), "Required", false));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("PriorityEditBox"), "Visible", true));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLicenseCategory"), "Required", false));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLicenseCategory"), "Visible", true));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebTypeOfBusiness"), "Required", false));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebTypeOfBusiness"), "Visible", true));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBusinessName"), "Required", false));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebBusinessName"), "Visible", true));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDBAName"), "Required", false));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDBAName"), "Visible", true));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", true));

                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", true));
                    if (HasAsset)
                    {
                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
                        result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", true));
                    }
                    result = result + Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", true));

                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Loads the license application first if needed. Nothing opens for asset keys of 1 or
        /// below. When both linear offsets are 0 or less, the general asset viewer opens. Otherwise
        /// the roadway viewer opens with the from and to offsets; for example, 120 and 450 are
        /// passed along with true.
        /// </summary>
        public Result OnAssetInfoViewer()
        {
            Result result = Result.Success;

            IInspection insp = (IInspection)CompList.GetByID(m_INSP);

            if (insp != null)
            {
                if (insp.LicenseApplication.IsLoaded == false)
                {
                    insp.LicenseApplication.LoadByKey();
                }

                int AssetKey = insp.LicenseApplication.Asset.AssetKey;

                if (AssetKey > 1)
                {
                    if (insp.LicenseApplication.LinearFromFeet <= 0 && insp.LicenseApplication.LinearToFeet <= 0)
                    {
                        result = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, insp.LicenseApplication.Asset.AssetKey);
                    }
                    else
                    {
                        result = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, insp.LicenseApplication.Asset.AssetKey,
                                                                    insp.LicenseApplication.LinearFromFeet, insp.LicenseApplication.LinearToFeet, true);
                    }
                }
            }

            return result;
        }

        public Result OnRecordResult()
        {
            // get state of the history grid
            Result result = Result.Success;

            // Looks up the history grid state through its key substring and refreshes it before
            // its selected keys are read.
            GridState historyGridState = GetControlValContaining<GridState>(HistoryGridKey);

            historyGridState.Refresh(true);

            // validation in case no inspections were selected

            if (historyGridState.SelectedKeys != null && historyGridState.SelectedKeys.Length > 0)
            {
                // Call Smart Form to do Record Results

                // when one row has been selected pass applet to handle the reporting 
                // to the single result applet

                if (historyGridState.SelectedKeys.Length == 1) 
                {
                    CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet", null, historyGridState.SelectedKeys);
                }
                else
                {
                    
                    CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultGroupApplet", null, historyGridState.SelectedKeys);
                }
            }
            else
            {
                OpenMessageBox(LoadLocalString(NoSelectedInspectionsLocalizedKey, new string[0]));
            }

            return result;
        }

    }
}
