/*
 * Drives the popup where an inspector records an inspection's result. It keeps three components in
 * CompList under fixed IDs: the inspection being recorded, a blank follow-up re-inspection and a
 * code-violation record. SetDefaultValues creates them fresh, and InitView loads the first one
 * from an inspection key. InitialLoad fills the result tabs. The previous/next handlers reload the
 * inspection and recompute access for tabs, save buttons, attachments and detail grids from rights
 * paths built from license type, inspection type and license status. Saving starts in
 * OnRecordResultSave, which validates and then records at once or opens a re-inspection or
 * compliance modal; those modals' OK handlers close naming "SaveInspection" with two false
 * arguments, matching SaveInspection's signature, and the save finishes there. State values such
 * as "Updated", "CurrentAction", "CurrentPage" and "CurrentInspType" carry data between these
 * calls, and CleanUpStateSettings clears them.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.Core.Utilities;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// Backend logic for the Record Inspection Results window. The purpose of
    /// this window is to allow the inspector to record the results of an inspection 
    /// from within the field.
    /// </summary>
    public class LicenseInspectionRecordResultApplet : InfoViewerApplet
    {
        #region Private fields

        /// <summary>
        /// CompList ID of the inspection whose result is recorded. The same text is also passed as
        /// the "Inspection" path segment in the HasAccess calls of the SetAccessOn*Area methods, so
        /// changing it changes those rights paths as well.
        /// </summary>
        private const string m_LicInspection = "Inspection";
        /// <summary>
        /// CompList ID of the second Inspection component, the re-inspection that the re-inspection
        /// modal fills in. SaveInspection passes it to RecordInspectionResult.
        /// </summary>
        private const string m_LicReInspection = "ReInspection";
        /// <summary>
        /// CompList ID of the code-violation component that SaveInspection passes to
        /// RecordInspectionResult together with the re-inspection.
        /// </summary>
        private const string m_LicComplianceInfo = "InspectionCodeViolation";
        /// <summary>
        /// Moniker used to create new inspection detail components, both when a detail type comes
        /// back from the popup and when checking rights before deleting a row.
        /// </summary>
        private const string InspectionDetailMoniker = "Welririx.CDR.BusinessLicense.InspectionDetail";
        #endregion

        #region Properties

        /// <summary>
        /// Session key for the key passed to InitInfoViewer. Like the other key properties below,
        /// it is prefixed with the instance ID so each applet instance gets its own session entry.
        /// CleanUpStateSettings removes it through this same property.
        /// </summary>
        private string InitialValue
        {
            get { return this.VContext.InstanceId + "_InfoViewerInitVal"; }
        }

		/// <summary>
		/// Session key under which InitInfoViewer stores the component name, which is
		/// m_LicInspection when called from InitView.
		/// </summary>
		public string ComponentName
        {
            get { return this.VContext.InstanceId + "_InfoViewerComponentName"; }
        }

        /// <summary>
        /// Session key holding the ID of the "gBldgInspections" grid state, written only when
        /// InitInfoViewer finds that grid state.
        /// </summary>
        private string GridName
        {
            get { return this.VContext.InstanceId + "_InfoViewerGridName"; }
        }

        /// <summary>
        /// Session key for the zoom column. InitInfoViewer always writes "Inspection.InspectionKey"
        /// into it when the grid state exists.
        /// </summary>
        private string ZoomColumn
        {
            get { return this.VContext.InstanceId + "_LastZoomColumn"; }
        }

        /// <summary>
        /// Gets the URL used to call the backend logic from AJAX
        /// </summary>
        protected override string PageUrl
        {
            // Same page that InitView opens and that InitialLoad checks CurrentPage against, so
            // the three must stay in step.
            get { return this.PagePath + "/LicenseInspectionRecordResult.aspx"; }
        } //get PageUrl()

        /// <summary>
        /// Session key holding VContext.SourceID, the control that opened a child popup. It is set
        /// just before CallChildApplet and read and removed in PopupClosed, so the popup's answer
        /// lands in the control that asked for it.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return this.VContext.InstanceId + "_SOURCE"; }
        }

        /// <summary>
        /// Holds "licenseType/inspectionType", as written by SetAccessFromInspectionType. The
        /// getter turns a missing value into an empty string, so callers always get a string.
        /// </summary>
        protected string CurrentInspType
        {
            get
            {
                if (this.GetStateValue("CurrentInspType") == null)
                    return "";
                return (string)this.GetStateValue("CurrentInspType");
            }
            set { this.SaveStateValue("CurrentInspType", value); }
        }

        /// <summary>
        /// State key for a bool that tells whether anything was saved. SetDefaultValues sets it to
        /// false, the save paths set it to true, and OnClose and OnCancelClick hand it back to the
        /// caller. Both of those cast it straight to bool, so it must be set before they run.
        /// </summary>
        const string UPDATED = "Updated";

        /// <summary>
        /// Splits CurrentInspType at the first two '/' parts; for example "Retail/Initial" gives
        /// "CDR/Business License/Application Types/Retail/Inspection/Initial/Record Inspection
        /// Results/". It returns null while no type has been stored, such as before InitialLoad or
        /// after cleanup.
        /// </summary>
        public string BaseAccessPath
        {
            get
            {
                if (!String.IsNullOrEmpty(this.CurrentInspType))
                {
                    string apType = this.CurrentInspType.Split('/')[0];
                    string inspType = this.CurrentInspType.Split('/')[1];
                    return "CDR/Business License/Application Types/" + apType + "/Inspection/" + inspType + "/Record Inspection Results/";
                }
                else
                    return null;
            }
        }

        public string AccessType
        {
            get { return "RecordInspectionResult"; }
        }

        /// <summary>
        /// Result code of the inspection as last loaded or saved. InitialLoad, the previous/next
        /// handlers and SaveInspection refresh it. Like CurrentInspType, a missing value reads as
        /// an empty string.
        /// </summary>
        private string InitialResultCode
        {
            get
            {
                if (this.GetStateValue("InitialResultCode") == null)
                    return "";
                else
                    return this.GetStateValue("InitialResultCode").ToString();
            }
            set { this.SaveStateValue("InitialResultCode", value); }
        }
        #endregion

        #region AJAX
        /// <summary>
        /// Retrieves the data saved in the applet state among postbacks.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            // Adds no state of its own; all saved settings come from the base applet.
            return base.RetrieveStateSettings();
        } //RetrieveStateSettings()

        /// <summary>
        /// Stores the data for postback.
        /// </summary>
        /// <param name="final">True to write for the final time, after the new value is created.</param>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        } //SaveStateSettings()

        #endregion

        #region Overridden methods

        /// <summary>
        /// Clears posible session parameters
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Runs the base cleanup first, then removes every state value and session key this
            // applet writes. The state keys here are plain names, while the session keys come from
            // the instance-prefixed properties, so both lists are needed. Any new state or session
            // key added to the applet should be cleared here too.
            base.CleanUpStateSettings();
            this.ClearStateValue("CurrentPage");
            this.ClearStateValue("CurrentInspType");
            this.ClearStateValue("InfoViewerGridName");
            this.ClearStateValue("InfoViewerInitVal");
            this.ClearStateValue("InfoViewerComponentName");
            this.ClearStateValue("LastZoomColumn");
            this.ClearStateValue("IsZoomView");
            this.ClearStateValue(UPDATED);
            this.ClearStateValue("CurrentAction");
            this.ClearStateValue("InitialResultCode");
            this.ClearStateValue("IsEndorsement");
            this.VContext.Session.Remove(this.SessionPopupSource);
            this.VContext.Session.Remove(this.GridName);
            this.VContext.Session.Remove(this.ZoomColumn);
            this.VContext.Session.Remove(this.ComponentName);
            this.VContext.Session.Remove(this.InitialValue);
        }

        /// <summary>
        /// Allows components to default values after their New method is called
        /// </summary>
        protected override Result SetDefaultValues()
        {
            // Failures in the base call or in creating components are shown through OpenErrorBox
            // instead of being thrown. The result of the base call is what gets returned.
            Result res = Result.Success;

            this.PageValidationMode = PageValidationMode.CollectionsOnly;
            
            try
            {
                // The base runs first; then CompList is emptied so it holds only the three
                // components added below, each under its fixed ID.
                res = base.SetDefaultValues();

                if (this.CompList != null)
                    this.CompList.Clear();

				// The same moniker is created twice: once for the inspection being recorded and
				// once for the re-inspection to schedule. A null from NewComponent is simply not
				// added, so later GetByID calls can return null, which most handlers check.
				IInspection inspection = (IInspection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Inspection", null, this.CurrentUser); 
                if (inspection != null)
                    this.CompList.Add(inspection, m_LicInspection);

				IInspection reInspection = (IInspection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Inspection", null, this.CurrentUser);
                if (reInspection != null)
                    this.CompList.Add(reInspection, m_LicReInspection);

				IInspectionCodeViolation complianceInfo = (IInspectionCodeViolation)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.InspectionCodeViolation", null, this.CurrentUser); 
				if (complianceInfo != null)
					this.CompList.Add(complianceInfo, m_LicComplianceInfo);

                // Resets the saved flag to false because the components are brand new.
                this.SaveStateValue(UPDATED, false);
            }

            catch (Exception exp)
            {
                OpenErrorBox(exp);
            }
            return res;
        } //SetDefaultValues()

        /// <summary>
        /// Sets the navigation bar items to on or off.
        /// </summary>
        /// <param name="Disable"></param>
        /// <returns></returns>
        private Result DisableSaveButton(bool Disable)
        {
            // Sends one command per button to the "nbLicInspectionRecordResult" navigation bar, so
            // the record button and the save-and-close button are always disabled or enabled
            // together. The two command results are combined with +=.
            Result res = Result.Success;

            res += base.Page.AddCommand(new CmdSetInternalButtonDisabled("nbLicInspectionRecordResult", "btnInspectionRecord", Disable));
            res += base.Page.AddCommand(new CmdSetInternalButtonDisabled("nbLicInspectionRecordResult", "btnSaveClose", Disable));

            return res;
        }

        /// <summary>
        /// This is inherited from InfoViewerApplet
        /// </summary>
        /// <param name="key"></param>
        /// <param name="componentName"></param>
        /// <returns></returns>
        public override Result InitInfoViewer(object key, string componentName)
        {
			// Stores the key and component name in both session (instance-prefixed keys) and state
			// (plain names). The grid ID and zoom column go to session only when the
			// "gBldgInspections" grid state is found, but the state copies are written in every
			// case. It always returns Success.
			VContext.Session[InitialValue] = key;
			VContext.Session[ComponentName] = componentName;

			// The grid is looked up by partial name, so a decorated ID such as
			// "<prefix>_gBldgInspections" still matches.
			GridState gridState = (GridState)GetControlValueContaining("gBldgInspections");

			if (gridState != null)
			{
				string gridName = gridState.ID;

				VContext.Session[GridName] = gridName;
				VContext.Session[ZoomColumn] = "Inspection.InspectionKey";
			} //if

			SaveStateValue("InfoViewerGridName", GetDecoratedName("gBldgInspections"));
            SaveStateValue("InfoViewerInitVal", key);
            SaveStateValue("InfoViewerComponentName", componentName);
            SaveStateValue("LastZoomColumn", "Inspection.InspectionKey");

            return Result.Success;
        }//InitInfoViewer()

        /// <summary>
        /// This is commonly used when trying to override the InitView(object objKey) 
        /// with an array of parameters.
        /// </summary>
        /// <param name="oParam"></param>
        /// <returns></returns>
        public Result InitView(object[] oParam)
        {
            // oParam[0] must be a boxed int inspection key. With two items, [1] is the zoom flag;
            // with three, [2] is also the endorsement flag. With any other length only the key is
            // used, and IsZoomView is defaulted to false by the called overload. A null array
            // returns an error result without opening anything.
            Result res = Result.Success;

            if (oParam != null)
            {
                if (oParam.Length == 2)
                {
                    this.SaveStateValue("IsZoomView", (bool)oParam[1]);
                }
                else if (oParam.Length == 3)  // Endorsement
                {
                    this.SaveStateValue("IsZoomView", (bool)oParam[1]);
                    this.SaveStateValue("IsEndorsement", (bool)oParam[2]);
                }

                // An int argument binds to InitView(object), not to this array overload, so the
                // boxed key reaches the single-key version.
                res = this.InitView((int)oParam[0]);
            }
            else
                res = new Result(4115001, ResultSeverity.Error, "No Inspection Key Provided");

            return res;
        } //InitView()

        /// <summary>
        /// The key must be a boxed int; any other type fails the cast and ends in the error box.
        /// The CompList inspection is loaded by key, and on success the record page opens and
        /// CurrentPage is set, which is what lets InitialLoad do its work.
        /// </summary>
        public override Result InitView(object objKey)
        {
            Result res = Result.Success;

            try
            {
                int nInspKey = (int)objKey;
                
                // Defaults the zoom flag only if the array overload has not already set it.
                if (this.GetStateValue("IsZoomView") == null)
                {
                    this.SaveStateValue("IsZoomView", false);
                }

                // Registers the key with the info viewer before loading, so navigation state
                // exists even if the load fails.
                this.InitInfoViewer(nInspKey, m_LicInspection);

                // Now get the inspection key
                IInspection inspection = (IInspection)CompList.GetByID(m_LicInspection);
                // Reuses the inspection component created in SetDefaultValues instead of making a
                // new one, so every other handler sees the loaded data.
                inspection.InspectionKey = nInspKey;
                res = inspection.LoadByKey();

				if (res.IsSuccess)
				{
					// The linked license application is loaded only when its key is greater than
					// 1. OnLicenseViewer uses the same test before opening the viewer.
					if (inspection.LicenseApplication.LicenseKey > 1)
					{
						inspection.LicenseApplication.LoadByKey();
					}

					// CurrentPage is what InitialLoad compares against, so this line and that
					// check must use the same page name.
					res = OpenWindow(this.PagePath + "/LicenseInspectionRecordResult.aspx", 800, 636);
					this.SaveStateValue("CurrentPage", "LicenseInspectionRecordResult.aspx");
				}
				else
					throw new Exception(res.Description);
            }
            catch (Exception exp)
            {
                OpenErrorBox(exp);
            }

            return res;
        } // InitView()

        /// <summary>
        /// Called the first time this applet is initialized
        /// </summary>
        protected override Result InitialLoad()
        {
            // Does work only when CurrentPage is the record-result page; other pages of this
            // applet skip straight to returning Success. For each tab page in "tpResultInfo" whose
            // moniker is this applet, it assigns the instance ID and loads the user control named
            // by the tab's Method. Method names not in the switch load nothing here.
            Result res = Result.Success;
             
            string curPage = "";
            curPage = (string)GetStateValue("CurrentPage");

            // no need to set ParentNavBar since this is a popup window
            if (curPage.Length > 0 && curPage.CompareTo("LicenseInspectionRecordResult.aspx") == 0)
            {
                LicenseInspectionRecordResult licInspection = this.VContext.Page as LicenseInspectionRecordResult;
                TabPane tabPnResultInfo = licInspection.FindControl("tpResultInfo") as TabPane;
                foreach (System.Web.UI.Control ctrl in tabPnResultInfo.Controls)
                {
                    TabPage tabPg = ctrl as TabPage;
                    if (tabPg.Moniker == "Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet")
                    {
                        tabPg.AppletId = this.VContext.InstanceId;
                        switch (tabPg.Method)
                        {
                            case "Rule_swpResults":
                                res = tabPg.LoadContent(this.PagePath + "/LicenseInspRecResultsTabResults.ascx");
                                break;

                            case "Rule_swpCodeViolations":
                                res = tabPg.LoadContent(this.PagePath + "/LicenseInspRecResultsTabCodeViols.ascx");
                                break;

                            case "Rule_swpLog":
                                res = tabPg.LoadContent(this.PagePath + "/LicenseInspRecResultsTabLog.ascx");
                                break;

                            case "Rule_swpConditions":
                                res = tabPg.LoadContent(this.PagePath + "/LicenseInspRecResultsTabConditions.ascx");
                                break;
                        } //switch

                    } //if LicenseInspectionRecordResultApplet
                }
                // The base load runs after the tab contents exist, and its result is combined with
                // the last tab result.
                res += base.InitialLoad();


				if (res.IsSuccess)
				{
					// Captures the starting result code, but only when the loads above succeeded.
					IInspection currInspection = (IInspection)CompList.GetByID(m_LicInspection);

					//We need it to see whether to change the access
					if (currInspection != null)
						InitialResultCode = currInspection.InspectionResult.Code;
				}

				// Passing false means the save buttons are set only when the type pair differs
				// from CurrentInspType. On a first load after cleanup the stored value is empty,
				// so tabs and buttons are always set.
				res += this.SetAccessFromInspectionType(false);

			} //if on the proper view

            return res;
        }//InitialLoad()

        /// <summary>
        /// Fills the tab using the source control and keys[0] as the tab ID. Only when that
        /// succeeds does it apply the application-details access, because the grid exists only
        /// after the tab is filled.
        /// </summary>
        public Result Rule_swpApplicationDetails(params object[] keys)
        {
            Result res = Result.Success;

            res = base.FillTab(base.VContext.SourceID, (string)keys[0], this.PagePath + "/LicenseInspectionApplicationDetails.ascx");

            if (res.IsSuccess)
                res = SetAccessOnLicenseDetailArea();

            return res;
        }//Rule_swpApplicationDetails()


        /// <summary>
        /// Same pattern as the application-details tab, but for the inspection details grid and its
        /// access rules.
        /// </summary>
        public Result Rule_swpInspectionDetails(params object[] keys)
        {
            Result res = Result.Success;

            res = base.FillTab(base.VContext.SourceID, (string)keys[0], this.PagePath + "/LicenseInspectionViewerDetails.ascx");

            if (res.IsSuccess)
                res = SetAccessOnInspectionDetailArea();

            return res;
        }//Rule_swpInspectionDetails()

        /// <summary>
        /// The comments tab is filled with no extra access step.
        /// </summary>
        public Result Rule_swpComments(params object[] keys)
        {
            Result res = Result.Success;

            res = base.FillTab(base.VContext.SourceID, (string)keys[0], this.PagePath + "/LicenseInspRecResultsTabComments.ascx");
            return res;
        }//Rule_swpComments()

        /// <summary>
        /// Attachment access is applied only after the tab fills successfully, since the
        /// attachments control comes from that content.
        /// </summary>
        public Result Rule_swpAttachments(params object[] keys)
        {
            Result res = Result.Success;
            res = base.FillTab(base.VContext.SourceID, (string)keys[0], this.PagePath + "/LicenseInspViewerAttachmentsTab.ascx");
            if (res.IsSuccess)
                SetAccessOnAttachmentArea();

            return res;
        }//Rule_swpAttachments()


        /// <summary>
        /// Builds a throwaway InspectionResult holding the text already typed in
        /// "ebInspectionResult" as the popup's starting value. It passes the current inspection
        /// inside a collection as the filter and records the source control, so PopupClosed can
        /// write the chosen code back. Without an inspection component nothing opens and Success is
        /// returned.
        /// </summary>
        public Result OnResultCodePopup()
        {
            Result res = Result.Success;

            // get the code typed so far
			IInspectionResult result = (IInspectionResult)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.InspectionResult", null, this.CurrentUser);
            if (result != null)
                result.Code = (string)GetControlValueContaining("ebInspectionResult");

            // get the filter
            IInspection inspection = (IInspection)CompList.GetByID(m_LicInspection);
            if (inspection != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                InspectionCollection inspections = (InspectionCollection)NewComponent("Welririx.CDR.BusinessLicense.InspectionCollection");
                inspections.Add(inspection);
                res = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionResultCodePopupApplet", 
                    new EventDelegate(this.PopupClosed), result, inspections);
            }
            return res;
        }//OnResultCodePopup()

        public void OnRecordResultCancel()
        {
            //just want to clear the componentlist so UI will redirect and call SetDefaultValue() to reset
            //components
            this.CompList.Clear();
            this.CloseView();
        }//OnRecordResultCancel()

        public Result OnPreviousInspResult() //just need something that makes a buttonbar first button
        {
            return Result.Success;
        }//OnPreviousInspResult()

        /// <summary>
        /// A string val is a label row; anything else is taken as the inspection key (int) of the
        /// row being moved to. For a key, the shared inspection component is reloaded,
        /// InitialResultCode is refreshed and access is recomputed before the base moves the
        /// viewer. After that, the attachment, license-detail and inspection-detail access run in
        /// turn, each only while the combined result is still successful.
        /// </summary>
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Result isRes = Result.Success;

            if (!(val is string))
            {
                // Reloading this one component keeps every area that reads CompList in step with
                // the row shown.
                IInspection currInsp = (IInspection)CompList.GetByID(LicenseInspectionRecordResultApplet.m_LicInspection);
                if (currInsp != null)   // always should be if logic0ed out properly
                {
                    currInsp.InspectionKey = (int)val;
                    currInsp.LoadByKey();
                    this.InitialResultCode = currInsp.InspectionResult.Code;
                }
                // The argument is true, so the save buttons are set from the rights again even
                // when the inspection type is unchanged.
                isRes = isRes + this.SetAccessFromInspectionType(true);
            }

            // The base navigation runs after the reload, so anything it renders reflects the new
            // inspection.
            isRes = isRes + base.InfoPreviousButtonClicked(val, windowClosed);

            //first make sure that its not a string because of labels and now it should be an inspection

            if (isRes.IsSuccess) //val is the PK (int)
                SetAccessOnAttachmentArea();
            if (isRes.IsSuccess)
                isRes = SetAccessOnLicenseDetailArea();
            if (isRes.IsSuccess)
                isRes = SetAccessOnInspectionDetailArea();

            return isRes;
        }//InfoPreviousButtonClicked()
        
        /// <summary>
        /// Mirrors InfoPreviousButtonClicked step for step; only the base call differs. Any change
        /// to one handler should be made in both.
        /// </summary>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            Result isRes = Result.Success;

            if (!(val is string))
            {
                IInspection currInsp = (IInspection)CompList.GetByID(LicenseInspectionRecordResultApplet.m_LicInspection);
                if (currInsp != null)   // always should be if logic0ed out properly
                {
                    currInsp.InspectionKey = (int)val;
                    currInsp.LoadByKey();
                    this.InitialResultCode = currInsp.InspectionResult.Code;
                }
                // true forces the save buttons to be set again even when the inspection type pair
                // is unchanged.
                isRes = isRes + this.SetAccessFromInspectionType(true);
            }

            isRes = isRes + base.InfoNextButtonClicked(val, windowClosed);
            
            //first make sure that its not a string because of labels and now it should be an inspection

            if (isRes.IsSuccess) // val is the PK (int)
                SetAccessOnAttachmentArea();
            if (isRes.IsSuccess)
                isRes = SetAccessOnLicenseDetailArea();
            if (isRes.IsSuccess)
                isRes = SetAccessOnInspectionDetailArea();

            return isRes;

        }//InfoNextButtonClicked()

        /// <summary>
        /// Hands the saved flag to the caller so the opener can tell whether any result was
        /// recorded during the session.
        /// </summary>
        public Result OnCancelClick()
        {
            bool bUpdated = (bool)this.GetStateValue(LicenseInspectionRecordResultApplet.UPDATED);
            return this.CloseModalView(bUpdated);
        }//OnCancelClick()

        /// <summary>
        /// Runs only when page validation passes and the re-inspection component exists; otherwise
        /// it returns Success and the modal stays open. An assignee whose EmployeeID is empty or
        /// exactly " " counts as unassigned, and IsAssigned is set to false. A named assignee must
        /// be an inspector, or a message is shown and the modal stays open.
        /// </summary>
        public Result OnReInspectionOkay()
        {
            Result isRes = Result.Success;
            bool openWindow = true;

            if (this.ValidatePageControls())
            {
                IInspection reinsp = (IInspection)this.CompList.GetByID(LicenseInspectionRecordResultApplet.m_LicReInspection);
                if (reinsp != null)
                {
                    // The length check runs before CompareTo, so an empty ID and a single space
                    // are both treated as no assignee.
                    if (reinsp.AssignedTo != null &&  
                        reinsp.AssignedTo.EmployeeID.Length > 0 &&
						reinsp.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        if (reinsp.AssignedTo.IsInspector)
                            reinsp.IsAssigned = true;
                        else
                        {
                            openWindow = false;
                            base.OpenMessageBox("The assigned employee is not an inspector");
                        } 
                    }
                    else
					{
						reinsp.IsAssigned = false;
                    }

                    if (openWindow)
                    {
                        // The flag is set before closing so the close hands back true. Closing
                        // names "SaveInspection", which records the result together with this
                        // re-inspection.
                        this.SaveStateValue(LicenseInspectionRecordResultApplet.UPDATED, true);
						isRes = this.CloseModalView("SaveInspection", false, false);
                    }
                }
            }
            return isRes;
        } //OnReInspectionOkay()

        /// <summary>
        /// Closes the compliance modal the same way as OnReInspectionOkay but with no assignee
        /// check. The code-violation component filled on that page reaches SaveInspection.
        /// </summary>
        public Result OnComplyOkay()
        {
            Result isRes = Result.Success;

            if (this.ValidatePageControls())
			{
				this.SaveStateValue(LicenseInspectionRecordResultApplet.UPDATED, true);
                isRes = this.CloseModalView("SaveInspection", false, false);
			}
			
			return isRes;
        }//OnComplyOkay()

        /// <summary>
        /// Acts only when all three CompList components exist; otherwise it returns Success and
        /// does nothing. When the re-inspection has a scheduled date and the inspection type has a
        /// schedule-condition handler (HandlerKey above 1), that handler is called with the license
        /// application and the re-inspection. A bool false reply clears the date and shows the
        /// "NotSchedule" message. The result is then recorded with the re-inspection and the
        /// violation.
        /// </summary>
        public Result SaveInspection(bool bUseDefault, bool bCloseStatus)
        {
            Result res = Result.Success;

            IInspection inspection = (IInspection)CompList.GetByID(LicenseInspectionRecordResultApplet.m_LicInspection);
            IInspection reInspection = (IInspection)CompList.GetByID(LicenseInspectionRecordResultApplet.m_LicReInspection);
            IInspectionCodeViolation codeViolation = (IInspectionCodeViolation)CompList.GetByID(LicenseInspectionRecordResultApplet.m_LicComplianceInfo);

            if (inspection != null && reInspection != null && codeViolation != null)
            {
				InitialResultCode = inspection.InspectionResult.Code;

                if (reInspection.ScheduledDateTime != NullDefault.DateTimeDefault &&
                    inspection.InspectionType.ScheduleConditionFormula.HandlerKey > 1)
                {
                    object ofReturn = null;
                    res = ServerApplication.InvokeSpecificEvent(inspection.InspectionType.ScheduleConditionFormula.HandlerKey,
                        this.CurrentUser.UserInfo, out ofReturn, inspection.LicenseApplication, reInspection);

                    // Only an exact bool false clears the date. A null, a non-bool or true leaves
                    // the scheduled date as entered.
                    if (res.IsSuccess && ofReturn != null && ofReturn.GetType() == typeof(bool) && (bool)ofReturn == false)
                    {
                        reInspection.ScheduledDateTime = NullDefault.DateTimeDefault;

                        string key = "NotSchedule";
                        string msg = this.LoadLocalString(key);
                        res = this.OpenMessageBox(msg);
                    }
                }

                // Recording always gets both components, even when the scheduled date was just
                // cleared above.
                res += inspection.RecordInspectionResult(reInspection, codeViolation);

                if (res.IsSuccess)
                {
                    // Child applets get their data before the window closes or the inspection
                    // reloads.
                    res = this.ToChildApplets();

                    // CurrentAction comes from OnRecordResultSave's first argument. Only
                    // "Save&Close" closes the window; "Save" or no value reloads the inspection so
                    // the window shows what was stored.
                    if (this.GetStateValue("CurrentAction") != null)
                    {
                        string action = Converter.CastToString(this.GetStateValue("CurrentAction"));
                        if (action.Equals("Save&Close"))
                        {
                            this.SaveStateValue(LicenseInspectionRecordResultApplet.UPDATED, true);
                            res += this.OnClose();
                        }
                        else
                            res += inspection.Load();
                    }
                    else
                        res += inspection.Load();
                }
            }

           return res;
        }//SaveInspection()


        /// <summary>
        /// Sends "Save&amp;Close" as the first argument, so OnRecordResultSave saves CurrentAction
        /// for the close path and SaveInspection later reads it.
        /// </summary>
        public Result OnClickRecordCodeViolationSaveAndClose()
        {
            Result isRes = Result.Success;

            isRes = isRes + this.OnRecordResultSave("Save&Close");

            return isRes;
        }//OnClickRecordCodeViolationSaveAndClose()

        /// <summary>
        /// this function gets called when the user wants to store the complete inspection information
        /// from the Record Inspection Results pop-up window.
        /// </summary>
        /// <returns></returns>
        public Result OnRecordResultSave(params object[] objValues)
        {
            // Checks the result code against the filter codes for this inspection type, validates
            // the page and checks the inspector before anything is recorded. Then the loaded
            // InspectionResult decides the path: a ReInspect action or a checked partial opens a
            // re-inspection modal and returns; Comply with open violations uses the
            // auto-compliance status or opens the compliance modal; every other case records
            // directly. The modal paths record nothing here, because SaveInspection finishes them
            // after the modal's OK.
            Result res = Result.Success;
            // Name of the local string shown as the success message on the non-closing paths.
            string key = "RecordResultSuccess";

            IInspection inspection = (IInspection)this.CompList.GetByID(LicenseInspectionRecordResultApplet.m_LicInspection);
            if (inspection != null)
            {
                bool bOkay = true;

                // A blank code skips the filter check. A non-blank invalid code puts a message on
                // the decorated "ebInspectionResult" field and blocks the save, but
                // ValidatePageControls still runs so its messages appear at the same time.
                if (inspection.InspectionResult.Code.Trim() != "" &&
                    !CDRUtils.ValidateFilterCode(CDRProductFamily.LicenseProcessing, CDRFilterCodeGroupType.InspectionResult, inspection.InspectionType.InspectionTypeKey, inspection.InspectionResult.Code, this.CurrentUser))
                {
                    string msg = "Invalid Inspection Result";
                    res += base.SetValidationMessage(this.GetDecoratedName("ebInspectionResult"), msg);
                    bOkay = false;
                }

                if (this.ValidatePageControls())
                {
                    if (bOkay)
                    {
                        // A named InspectedBy who is not an inspector only gets a validation
                        // message, and nothing is recorded. An empty or single-space ID passes
                        // this check.
                        if (inspection.InspectedBy.EmployeeID != null &&
                            inspection.InspectedBy.EmployeeID.Length > 0 &&
                            inspection.InspectedBy.EmployeeID.CompareTo(" ") != 0 && 
                            !inspection.InspectedBy.IsInspector)
                        {
                            base.SetValidationMessage(this.GetDecoratedName("ebInspBy"), "Invalid Inspector");
                        }
                        else
                        {
                            // getting intro because of endorsement
                            string intro = NullDefault.StringDefault;
                            if (this.GetStateValue("IsEndorsement") != null)
                            {
                                bool isEndorse = (bool)this.GetStateValue("IsEndorsement");
                            }


                            // A first argument of "Save&Close" stores that action; any other value
                            // stores "Save". With no arguments CurrentAction keeps its earlier
                            // value and intro stays the default, so the "Save&Close" tests below
                            // are false.
                            if (objValues != null && objValues.Length > 0)
                            {
                                intro = Converter.CastToString(objValues[0]);

                                if (intro.Equals("Save&Close"))
                                    this.SaveStateValue("CurrentAction", "Save&Close");
                                else
                                    this.SaveStateValue("CurrentAction", "Save");
                            }
                            // set the inspector of current user
                            inspection.ResultBy.EmployeeID = this.CurrentUser.Employee.EmployeeID; // user's

                            // finally retrieve the InspectionResult
                            res = inspection.InspectionResult.LoadByKey();

                            // The InspectionResult loaded just above supplies ResultAction,
                            // CheckForPartial and the auto-compliance status used below. Any open
                            // code violation on the inspection makes the compliance branches
                            // possible.
                            bool bNeedResponse = false;
                            if (inspection.GetOpenCodeViolationCount() > 0)
                            {
                                bNeedResponse = true;
                            }

                            // Partial counts only when the result type allows it and the
                            // inspection itself is marked partial.
                            bool bIsPartialChecked = false;
                            if (inspection.InspectionResult.CheckForPartial && inspection.IsPartial)
                            {
                                bIsPartialChecked = true;
                            }

                            if (res.IsSuccess)
                            {
                                // check to see whether we need to re-inspect
								if (inspection.InspectionResult.ResultAction == LicenseInspectionResultAction.ReInspect || bIsPartialChecked)
                                {
                                    // Inside the re-inspect branch, the combined
                                    // compliance-and-re-inspection page is used only for a Comply
                                    // action with a blank auto-compliance status and at least one
                                    // open violation. For example, a checked partial with Comply,
                                    // a blank status and 2 open violations opens
                                    // LicenseComplianceInfoReInspection; every other case opens
                                    // the plain re-inspection page.
                                    if (inspection.InspectionResult.ResultAction == LicenseInspectionResultAction.Comply &&
                                        String.IsNullOrEmpty(inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.Trim()) &&
                                        bNeedResponse != false)
                                    {
                                        res = this.OpenModalWindow(this.PagePath + "/LicenseComplianceInfoReInspection.aspx", 700, 636, "Schedule Re-Inspection");
                                        this.SaveStateValue("CurrentPage", "LicenseComplianceInfoReInspection.aspx");
                                    }
                                    else
                                    {
                                        res = this.OpenModalWindow(this.PagePath + "/LicenseReInspection.aspx", 500, 636, "Schedule Re-Inspection");
                                        this.SaveStateValue("CurrentPage", "LicenseReInspection.aspx");
                                    }
                                    // Returns without recording. CurrentPage now names the modal,
                                    // and its OK handler finishes the save.
                                    return res;
                                }
                            }

                            // Reached when no re-inspection was needed: a Comply action with open
                            // violations.
                            if (res.IsSuccess && 
                                inspection.InspectionResult.ResultAction == LicenseInspectionResultAction.Comply &&
                                bNeedResponse != false)
                            {
                                // A status that is empty or exactly " " means no automatic status,
                                // so the user fills in compliance details in the modal and
                                // OnComplyOkay finishes the save.
                                if (inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.Length == 0 ||
									inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.CompareTo(" ") == 0)
                                {
                                    res = this.OpenModalWindow(this.PagePath + "/LicenseComplianceInfo.aspx", 500, 336, "Compliance Information");
                                    this.SaveStateValue("CurrentPage", "LicenseComplianceInfo.aspx");
                                    return res;
                                }
                                else
                                {
									// With an automatic status, a fresh violation is built holding
									// that status and the current time, then recorded with no
									// re-inspection. On success the applet is marked clean and
									// saved, then either closes or shows the success message and
									// reloads the code-violation grid.
									IInspectionCodeViolation codeViolation = this.NewComponent<IInspectionCodeViolation>();
                                    if (codeViolation != null)
                                    {
                                        codeViolation.ViolationStatus.Code = inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code; 
                                        codeViolation.StatusDateTime = DateTime.Now;
                                        res = inspection.RecordInspectionResult(null, codeViolation);

                                        if (res.IsSuccess)
                                        {
                                            this.IsClean = true;
                                            this.SaveStateValue(LicenseInspectionRecordResultApplet.UPDATED, true);

                                            if (intro.Equals("Save&Close"))
                                            {
                                                res = this.OnClose();
                                            }
                                            else
                                            {
                                                base.OpenMessageBox(this.LoadLocalString(key));
                                                res = ReloadInspectionsGrid();
                                            }

                                        }
                                    }
                                    else
                                        res = this.OpenMessageBox("Cannot create InspectionCodeViolation Component");
                                }
                            }
                            else if (res.IsSuccess)
                            {
                                // Plain record with no re-inspection or violation, followed by
                                // passing data to the child applets. The saved flag is set once
                                // recording succeeds. The window closes only when ToChildApplets
                                // also succeeded and the action is "Save&Close"; in every other
                                // case the success message is shown.
                                res = inspection.RecordInspectionResult();

                                if (res.IsSuccess)
                                {
								res = this.ToChildApplets();

                                this.IsClean = true;
                                this.SaveStateValue(LicenseInspectionRecordResultApplet.UPDATED, true);
										if (res.IsSuccess && intro.Equals("Save&Close"))
									{
                                    res += this.OnClose();
									}
									else
                                    base.OpenMessageBox(this.LoadLocalString(key));
                                }
                            }
                        }
                    }
                }
            } //if inspection

            return res;
        }//OnRecordResultSave()

        /// <summary>
        /// Calls the "ReloadInspectionsGrid" event on every child delegate whose moniker is the
        /// code-violation grid applet. Each call gets a new VisualContext built for that child's
        /// applet ID. The results are summed; with no matching child it returns Success.
        /// </summary>
        public Result ReloadInspectionsGrid()
        {
            Result res = Result.Success;

            foreach (VisualDelegate vs in this.ChildDelegates)
            {
                if (vs.Moniker.Equals("Welririx.CDR.BusinessLicense.LicenseInspCodeViolationGridApplet"))
                {
                    res += VisualApplet.CallEventProc(new VisualContext(this.VContext.InstanceId, this.VContext.Page, null,
                                     vs.AppletID, vs.Moniker, null, null), "ReloadInspectionsGrid", null, true);
                }
            }
            return res;
        }

        /// <summary>
        /// Clears "ebSameTripInspNo" when it holds 1, or holds non-empty text that Int32.Parse
        /// cannot read (the exception is caught). For example "1" or "abc" is cleared and "3" is
        /// kept. Then it records the source control and opens the inspection popup with the single
        /// argument true.
        /// </summary>
        public Result OnLicenseInspectionPopup()
        {
            Result res = Result.Success;
            object[] param = new object[1];
            param[0] = true;

            try
            {
                object oTemp = GetControlValueContaining("ebSameTripInspNo");
                if (oTemp != null && Converter.CastToString(oTemp).Length > 0 &&
                    Int32.Parse(Converter.CastToString(oTemp)) == 1)
                {
                    SetControlValueContaining("ebSameTripInspNo", "");
                }
            }
            catch
            {
                SetControlValueContaining("ebSameTripInspNo", "");
            }

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            res = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionPopupApplet",
                new EventDelegate(this.PopupClosed), param);

            return res;
        }//OnLicenseInspectionPopup()

        // this is coming back from the LicenseInspectionDetailsPopupApplet            
        public Result OnInspectionDetailPopupClosed(params object[] val)
        {
            Result res = Result.Success;
			int nDetailtypekey;
			IInspectionDetail detail;
            GridState gs = this.FindGridState("gridInspectionDetails");
            if (gs != null)
            {
                if (val.Length > 2 && val[2].ToString().Length > 0)
                {
                    bool bExists = false;
                    nDetailtypekey = int.Parse(val[2].ToString());

                    IInspection inspection = (IInspection)this.CompList.GetByID(m_LicInspection);

					// A linear scan over the loaded details is the only duplicate check, so it
					// relies on InspectionDetails being current.
					foreach (IInspectionDetail inspDetail in inspection.InspectionDetails)
                    {
                        if (inspDetail.InspectionDetailType.InspectionDetailTypeKey == nDetailtypekey)
                        {
                            bExists = true;
                            break;
                        }
                    }

                    if (!bExists)
                    {
                        detail = (IInspectionDetail)this.NewComponent(LicenseInspectionRecordResultApplet.InspectionDetailMoniker);
                        detail.InspectionDetailType.InspectionDetailTypeKey = nDetailtypekey;
                        detail.Inspection.InspectionKey = inspection.InspectionKey;
                        // The in-memory list and grid change only after the stored add succeeds,
                        // so they never show a detail that failed to save.
                        res = detail.AddInspectionDetail();
                        if (res.IsSuccess)
                        {
                            inspection.InspectionDetails.Add(detail);
                            gs.Refresh(true);
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// This function is here to handle the generic code popup closing.  It converts the 
        /// full grid state to a simple key string that is put back into the control with the 
        /// id stored when the popup was opened.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Result PopupClosed(params object[] info)
        {
            // Handles two reply shapes. A GridState as the first item writes its SelectedKey into
            // the source control; a null SelectedKey consumes the session entry but writes
            // nothing. Any other first item is written as its ToString text. Both paths remove the
            // session entry so a later popup cannot reuse it. Null or empty info changes nothing,
            // and the method returns Success except when SetControlValue's result is returned.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    this.PerformToWindow = false;

                    string popupsource = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState gs = info[0] as GridState;

                    if (gs.SelectedKey != null)
                        return this.SetControlValue(popupsource, Converter.CastToString(gs.SelectedKey));
                }
            }
            else if (info != null && info.Length > 0 && VContext.Session[SessionPopupSource] != null)
            {
                string popupsource = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
                this.SetControlValue(popupsource, info[0].ToString());
            }
            return Result.Success;
        }//PopupClosed()

        /// <summary>
        /// Opens the license viewer for the linked application with no close callback, only when
        /// the license key is above 1. It always returns Success.
        /// </summary>
        public Result OnLicenseViewer()
        {
            Result res = Result.Success;

            IInspection inspection = (IInspection)CompList.GetByID(m_LicInspection);

            if (inspection != null && inspection.LicenseApplication.LicenseKey > 1)
            {
                this.CallChildApplet("Welririx.CDR.BusinessLicense.LicApplicationViewerApplet",
                                     null, inspection.LicenseApplication.LicenseKey);
            }

            return res;
        }//OnLicenseViewer()

        /// <summary>
        /// Clicking the Close button.
        /// </summary>
        public Result OnClose()
        {
            // Passes the saved flag as the only close parameter, so the opener learns whether a
            // result was recorded.
            object[] arrParam = new object[1];
            if (arrParam != null)
            {
                arrParam[0] = (bool)this.GetStateValue(UPDATED);
            }
            return CloseView(true, arrParam);
        }//OnClose()

        /// <summary>
        /// Finds the grid state that has the passed in string as part of its id.  This allows you
        /// to find grid states of grids that are not added to the stateslist (ie they are pages
        /// in a tab pane).
        /// </summary>
        /// <param name="sGridID"></param>
        /// <returns></returns>
        private GridState FindGridState(string sGridID)
        {
            // Matches a control-value key equal to the ID or containing "_" plus the ID; for
            // example "x1_gridApplicationDetails" matches "gridApplicationDetails". The type check
            // compares the full type name as a string. The first match in dictionary enumeration
            // order wins, and null means no grid state was found.
            string checkID = "_" + sGridID;
            foreach (System.Collections.DictionaryEntry entry in this.VContext.ControlValues)
            {
                if (entry.Key.ToString() == sGridID || entry.Key.ToString().IndexOf(checkID) != -1)
                {
                    if (entry.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
                    {
                        return (GridState)entry.Value;
                    }
                }
            }
            return null;
        }//FindGridState

        /// <summary>
        /// Called from the Add License Detail pop-up after a license detail type is selected.
        /// </summary>
        /// Returns the result from processing the event.
        /// <param name="val">The license information that is returned from the popup.</param>
        public Result UpdateDetailsGrid(params object[] val)
        {
            // Ignores the popup's values and refreshes the application details grid if its state
            // is found; it always returns Success.
            Result res = Result.Success;
            GridState gs = this.FindGridState("gridApplicationDetails");
            if (gs != null)
                gs.Refresh(true);
            return res;
        }//UpdateDetailsGrid

        /// <summary>
        /// Opens the child applet to select the license detail type to add.
        /// </summary>
        public Result OnAddLicenseDetail()
        {
            // Passes the license type key and true to the details popup. DetailPopupClosed then
            // adds the chosen detail type.
            Result res = Result.Success;

            ILicenseApplication license = ((IInspection)CompList.GetByID(
                LicenseInspectionRecordResultApplet.m_LicInspection)).LicenseApplication;
            if (license != null)
            {
                this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
                res = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseApplicationDetailsPopupApplet",
                                           new EventDelegate(this.DetailPopupClosed), license.LicenseType.LicenseTypeKey, true);
            }
            return res;
        }//OnAddLicenseDetail

        /// <summary>
        /// Passes the inspection key and true to the inspection-details popup;
        /// OnInspectionDetailPopupClosed receives its answer.
        /// </summary>
        public Result OnAddInspectionDetail()
        {
			Result res = Result.Success;

			IInspection inspection = (IInspection)CompList.GetByID(m_LicInspection);
			if (inspection != null)
			{
				this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
				res = this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionDetailsPopupApplet", new EventDelegate(this.OnInspectionDetailPopupClosed), inspection.InspectionKey, true);
			}

			return res;
        }

        /// <summary>
        /// Called from the Add License Detail pop-up after a license detail type is selected.
        /// </summary>
        /// <param name="val">The license detail information that is returned from the popup.</param>
        public Result DetailPopupClosed(params object[] val)
        {
            // Mirrors OnInspectionDetailPopupClosed for license application details. It needs the
            // "gridApplicationDetails" state and a non-empty val[2] type key, skips types the
            // license already has, and updates the in-memory list and grid only after
            // AddApplicationDetail succeeds.
            Result res = Result.Success;
            int nDetialtypekey;
            GridState rs = this.FindGridState("gridApplicationDetails");
            if (rs != null)
            {
                if (val.Length > 2 && val[2].ToString().Length > 0)
                {
                    bool bExists = false;
                    nDetialtypekey = int.Parse(val[2].ToString());
                    ILicenseApplication license = 
                        ((IInspection)CompList.GetByID(LicenseInspectionRecordResultApplet.m_LicInspection)).LicenseApplication;
                    foreach(ILicenseDetail licDetail in license.LicenseDetails)
                    {
                        if (licDetail.LicenseDetailType.LicenseDetailTypeKey == nDetialtypekey)
                        {
                            bExists = true;
                            break;
                        }
                    }

                    if (!bExists)
                    {
						ILicenseDetail detail = (ILicenseDetail)this.NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail");
						detail.LicenseDetailType.LicenseDetailTypeKey = nDetialtypekey;
                        detail.LicenseApplication.LicenseKey = license.LicenseKey;
                        res = detail.AddApplicationDetail();
                        if (res.IsSuccess)
                        {
                            license.LicenseDetails.Add(detail);
                            rs.Refresh(true);
                        }
                    }
                }
            }
            return res;
        }//DetailPopupClosed()

        /// <summary>
        /// Called from pressing either the Edit Detail button or the grid contents.  Sets up the 
        /// data to pass to the detail editing applet and then invokes it.
        /// </summary>
        public Result OnEditDetail()
        {
            Result res = Result.Success;

            ILicenseApplication license = ((IInspection)CompList.GetByID(
                LicenseInspectionRecordResultApplet.m_LicInspection)).LicenseApplication;
            if (license != null)
            {
                this.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseApplicationDetailApplet", new EventDelegate(UpdateDetailsGrid), license);
            }
            return res;
        }//OnEditDetail

        /// <summary>
        /// Overridden this method to check whether the user has access to delete license details or inspection details.
        /// </summary>
        /// <param name="gs"></param>
        /// <param name="compID"></param>
		protected override Result DeleteGridRows(GridState gs, string compID)
        {
            // For the two detail grids, each key marked for deletion is checked on its own: the
            // detail is loaded, its access ID is resolved to a rights path and both the type and
            // status Delete rights are checked. Allowed rows are deleted through the base one at a
            // time; denied rows get a message on the grid. The grid is refreshed once after all
            // keys. Every other grid is handed straight to the base.
            Result res = Result.Success;

            if(gs.ID.IndexOf("gridApplicationDetails") != -1)
            {
                ILicenseDetail detail;
                string sAccessPath = null;
				// ToArray takes a snapshot because the loop body clears and refills DeletedKeys. A
				// row whose load fails is skipped with no message.
				foreach (int ndetailkey in gs.DeletedKeys.ToArray())
                {
                    detail = (ILicenseDetail)this.NewComponent("Welririx.CDR.BusinessLicense.LicenseDetail");
                    detail.LicenseDetailKey = ndetailkey;

                    res = detail.LoadByKey();
                    if (res.IsSuccess)
                    {
                        int nDetAccessId = detail.LicenseDetailType.AccessItem.AccessId;
                        if (nDetAccessId != 0 && nDetAccessId != 1) //Delete only if not a link.
                        {
                            Result accRes = this.CurrentUser.GetAccPath(nDetAccessId, ref sAccessPath);
                            if (accRes.IsSuccess)
                            {
                                // Drops the last path segment and appends "/Delete"; for example
                                // "A/B/C" becomes "A/B", so the right checked is "A/B/Delete".
                                int nPosTemp = sAccessPath.LastIndexOf("/");
                                sAccessPath = sAccessPath.Remove(nPosTemp, sAccessPath.Length - nPosTemp);
                                // The second path ties the right to the license's current status
                                // code, so the same detail can be deletable under one status and
                                // not another.
                                bool haveAccRight = this.CurrentUser.HaveAccRight(sAccessPath + "/Delete",
                                        "CDR/Business License/Status Codes/License Detail/Delete/Status/" + detail.LicenseApplication.BusinessLicenseStatus.Code);
                                if (haveAccRight)
                                {
                                    // The base deletes every key in DeletedKeys, so it gets this row's key alone.
                                    gs.DeletedKeys.Clear();
                                    gs.DeletedKeys.Add(ndetailkey);
                                    res += base.DeleteGridRows(gs, compID);
                                }
                                else
                                {
                                    this.SetValidationMessage(gs.ID, "User does not have access to delete " +
                                        detail.LicenseDetailType.Description + " application details.");
                                }
                            }
                            else
                            {
                                // If the access path cannot be resolved, that row is not deleted
                                // and a message box is shown instead of a grid message.
                                this.OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                                this.SetValidationMessage(gs.ID, "User does not have access to delete " +
                                detail.LicenseDetailType.Description + " application details.");
                        }
                    }
                }
                // One refresh after the loop covers every outcome: deleted rows, denied rows and
                // rows whose load failed.
                gs.Refresh(true);
            }
            else if(gs.ID.IndexOf("gridInspectionDetails") != -1)
            {
                // Same checks as the application-details branch. The status right here uses the
                // status of the license application reached through the inspection.
                IInspectionDetail detail;
                string sAccessPath = null;
				foreach (int ndetailkey in gs.DeletedKeys.ToArray())
				{
					detail = (IInspectionDetail)this.NewComponent(LicenseInspectionRecordResultApplet.InspectionDetailMoniker);
                    detail.InspectionDetailKey = ndetailkey;

                    res = detail.LoadByKey();
                    if (res.IsSuccess)
                    {
                        int nDetAccessId = detail.InspectionDetailType.AccessItem.AccessId;
                        if (nDetAccessId != 0 && nDetAccessId != 1) //Delete only if not a link.
                        {
                            Result accRes = this.CurrentUser.GetAccPath(nDetAccessId, ref sAccessPath);
                            if (accRes.IsSuccess)
                            {
                                int nPosTemp = sAccessPath.LastIndexOf("/");
                                sAccessPath = sAccessPath.Remove(nPosTemp, sAccessPath.Length - nPosTemp);
                                bool haveAccRight = this.CurrentUser.HaveAccRight(sAccessPath + "/Delete",
                                    "CDR/Business License/Status Codes/Inspection/Inspection Detail/Delete/Status/" + detail.Inspection.LicenseApplication.BusinessLicenseStatus.Code);
                                if (haveAccRight)
                                {
                                    // The base deletes every key in DeletedKeys, so it gets this row's key alone.
                                    gs.DeletedKeys.Clear();
                                    gs.DeletedKeys.Add(ndetailkey);
                                    res += base.DeleteGridRows(gs, compID);
                                }
                                else
                                {
                                    this.SetValidationMessage(gs.ID, "User does not have access to delete " +
                                    detail.InspectionDetailType.Description + " inspection details.");
                                }
                            }
                            else
                            {
                                this.OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            this.SetValidationMessage(gs.ID, "User does not have access to delete " +
                                detail.InspectionDetailType.Description + " inspection details.");
                        }
                    }
                }
                gs.Refresh(true);
            }
            else
            {
                // Grids other than the two detail grids get no extra rights check.
                res = base.DeleteGridRows(gs, compID);
            }
            return res;
        }//DeleteGridRows()


        #endregion // Overridden methods
        #region Private Methods
        /// <summary>
        /// Reads license type, inspection type code and license status from the inspection, and
        /// does nothing unless all three are non-blank, which includes the case of no inspection
        /// component. Each of view, delete and add needs both the type-path right and the
        /// status-path right. A control found on the server gets access IDs of 0 when allowed and
        /// -1 otherwise; when it is not found, commands set CanView, CanDelete and CanAdd and call
        /// RefreshButtonAccess on the page.
        /// </summary>
        private Result SetAccessOnAttachmentArea()
        {
            Result res = Result.Success;
            string sApType = "";
            string sInspType = "";
            string sStatus = "";
            IInspection inspection = (IInspection)this.CompList.GetByID(m_LicInspection);
            if (inspection != null)
            {
                // The license type comes from the license application here, whereas
                // SetAccessFromInspectionType takes it from the inspection type.
                sApType = inspection.LicenseApplication.LicenseType.LicenseType;
                sInspType = inspection.InspectionType.Code;
                sStatus = inspection.LicenseApplication.BusinessLicenseStatus.Code;
            }
            if (!String.IsNullOrEmpty(sApType.Trim()) && !String.IsNullOrEmpty(sInspType.Trim()) && !String.IsNullOrEmpty(sStatus.Trim()))
            {
                bool bCheck = this.CurrentUser.HasAccess("CDR", "Business License", "Application Types", sApType, m_LicInspection, sInspType, "Record Inspection Results", "View Attachments", "View Attachments");
                // The non-short-circuit & means both HasAccess calls always run. The result is
                // true only when both return true.
                bool bCheck2 = bCheck & this.CurrentUser.HasAccess("CDR", "Business License", "Status Codes", m_LicInspection, "Record Inspection Results", "View Attachments", "View", "Status", sStatus);
                bool bDelCheck = this.CurrentUser.HasAccess("CDR", "Business License", "Application Types", sApType, m_LicInspection, sInspType, "Record Inspection Results", "View Attachments", "Delete");
                bool bDelCheck2 = bDelCheck & this.CurrentUser.HasAccess("CDR", "Business License", "Status Codes", m_LicInspection, "Record Inspection Results", "View Attachments", "Delete", "Status", sStatus);
                bool bAddCheck = this.CurrentUser.HasAccess("CDR", "Business License", "Application Types", sApType, m_LicInspection, sInspType, "Record Inspection Results", "View Attachments", "Add");
                bool bAddCheck2 = bAddCheck & this.CurrentUser.HasAccess("CDR", "Business License", "Status Codes", m_LicInspection, "Record Inspection Results", "View Attachments", "Add", "Status", sStatus);
                AttachmentsCtl attCtl = (AttachmentsCtl)this.FindControl(this.GetDecoratedName("AttachmentsCtl1"));
                if (attCtl != null)
                {
                    attCtl.ViewAccessId = bCheck2 ? 0 : -1;
                    attCtl.DeleteAccessId = bDelCheck2 ? 0 : -1;
                    attCtl.AddAccessId = bAddCheck2 ? 0 : -1;
                }
                else
                {
                    res += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("AttachmentsCtl1"), "CanView", bCheck2));
                    res += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("AttachmentsCtl1"), "CanDelete", bDelCheck2));
                    res += this.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("AttachmentsCtl1"), "CanAdd", bAddCheck2));
                    res += this.Page.AddCommand(new CmdInvokeMethod(this.GetDecoratedName("AttachmentsCtl1"), "RefreshButtonAccess"));
                }
            }
            return res;
        }//SetAccessOnAttachmentArea()

        /// <summary>
        /// Same type and status rules as the attachment area, applied to "gridApplicationDetails".
        /// A grid control found on the server gets access IDs of 0 or -1. Otherwise its grid state
        /// gets the CanDelete and CanAdd flags, and the "_Outer" wrapper is shown or hidden by the
        /// view right. If neither is found, nothing changes.
        /// </summary>
        private Result SetAccessOnLicenseDetailArea()
        {
            Result res = Result.Success;
            string sApType = "";
            string sInspType = "";
            string sStatus = "";
            IInspection inspection = (IInspection)this.CompList.GetByID(m_LicInspection);
            if (inspection != null)
            {
                sApType = inspection.LicenseApplication.LicenseType.LicenseType;
                sInspType = inspection.InspectionType.Code;
                sStatus = inspection.LicenseApplication.BusinessLicenseStatus.Code;
            }
            if (!String.IsNullOrEmpty(sApType.Trim()) && !String.IsNullOrEmpty(sInspType.Trim()) && !String.IsNullOrEmpty(sStatus.Trim()))
            {
                bool bCheck = this.CurrentUser.HasAccess("CDR", "Business License", "Application Types", sApType, m_LicInspection, sInspType, "Record Inspection Results", "View Application Details", "View Application Details");
                bool bCheck2 = bCheck & this.CurrentUser.HasAccess("CDR", "Business License", "Status Codes", m_LicInspection, "Record Inspection Results", "View Application Details", "View", "Status", sStatus);
                bool bDelCheck = this.CurrentUser.HasAccess("CDR", "Business License", "Application Types", sApType, m_LicInspection, sInspType, "Record Inspection Results", "View Application Details", "Delete");
                bool bDelCheck2 = bDelCheck & this.CurrentUser.HasAccess("CDR", "Business License", "Status Codes", m_LicInspection, "Record Inspection Results", "View Application Details", "Delete", "Status", sStatus);
                bool bAddCheck = this.CurrentUser.HasAccess("CDR", "Business License", "Application Types", sApType, m_LicInspection, sInspType, "Record Inspection Results", "View Application Details", "Add");
                bool bAddCheck2 = bAddCheck & this.CurrentUser.HasAccess("CDR", "Business License", "Status Codes", m_LicInspection, "Record Inspection Results", "View Application Details", "Add", "Status", sStatus);

                // First check whether the grid is rendered
                string gridID = "gridApplicationDetails";
                Grid grid = (Grid)this.FindControl(this.GetDecoratedName(gridID));
                if (grid != null)
                {
                    grid.ViewAccessID = bCheck2 ? 0 : -1;
                    grid.DeleteAccessID = bDelCheck2 ? 0 : -1;
                    grid.AddAccessID = bAddCheck2 ? 0 : -1;
                }
                else
                {
                    // The state lookup uses the decorated grid name, so it finds the state of a
                    // grid that is not rendered on this request.
                    GridState gridSt = this.GetControlValueContaining<GridState>(this.GetDecoratedName(gridID));
                    if (gridSt != null)
                    {
                        gridSt.CanDelete = bDelCheck2;
                        gridSt.CanAdd = bAddCheck2;
                        res += this.ShowControl(this.GetDecoratedName(gridID) + "_Outer", bCheck2);
                    }
                }
            }
            return res;
        }//SetAccessOnLicenseDetailArea()

        /// <summary>
        /// Identical to SetAccessOnLicenseDetailArea except for the grid ID and the "View
        /// Inspection Details" path segment. Keep the two in step when changing either.
        /// </summary>
        private Result SetAccessOnInspectionDetailArea()
        {
            Result res = Result.Success;
            string sApType = "";
            string sInspType = "";
            string sStatus = "";
            IInspection inspection = (IInspection)this.CompList.GetByID(m_LicInspection);
            if (inspection != null)
            {
                sApType = inspection.LicenseApplication.LicenseType.LicenseType;
                sInspType = inspection.InspectionType.Code;
                sStatus = inspection.LicenseApplication.BusinessLicenseStatus.Code;
            }
            if (!String.IsNullOrEmpty(sApType.Trim()) && !String.IsNullOrEmpty(sInspType.Trim()) && !String.IsNullOrEmpty(sStatus.Trim()))
            {
                bool bCheck = this.CurrentUser.HasAccess("CDR", "Business License", "Application Types", sApType, m_LicInspection, sInspType, "Record Inspection Results", "View Inspection Details", "View Inspection Details");
                bool bCheck2 = bCheck & this.CurrentUser.HasAccess("CDR", "Business License", "Status Codes", m_LicInspection, "Record Inspection Results", "View Inspection Details", "View", "Status", sStatus);
                bool bDelCheck = this.CurrentUser.HasAccess("CDR", "Business License", "Application Types", sApType, m_LicInspection, sInspType, "Record Inspection Results", "View Inspection Details", "Delete");
                bool bDelCheck2 = bDelCheck & this.CurrentUser.HasAccess("CDR", "Business License", "Status Codes", m_LicInspection, "Record Inspection Results", "View Inspection Details", "Delete", "Status", sStatus);
                bool bAddCheck = this.CurrentUser.HasAccess("CDR", "Business License", "Application Types", sApType, m_LicInspection, sInspType, "Record Inspection Results", "View Inspection Details", "Add");
                bool bAddCheck2 = bAddCheck & this.CurrentUser.HasAccess("CDR", "Business License", "Status Codes", m_LicInspection, "Record Inspection Results", "View Inspection Details", "Add", "Status", sStatus);

                // First check whether the grid is rendered
                string gridID = "gridInspectionDetails";
                Grid grid = (Grid)this.FindControl(this.GetDecoratedName(gridID));
                if (grid != null)
                {
                    grid.ViewAccessID = bCheck2 ? 0 : -1;
                    grid.DeleteAccessID = bDelCheck2 ? 0 : -1;
                    grid.AddAccessID = bAddCheck2 ? 0 : -1;
                }
                else
                {
                    GridState gridSt = this.GetControlValueContaining<GridState>(this.GetDecoratedName(gridID));
                    if (gridSt != null)
                    {
                        gridSt.CanDelete = bDelCheck2;
                        gridSt.CanAdd = bAddCheck2;
                        res += this.ShowControl(this.GetDecoratedName(gridID) + "_Outer", bCheck2);
                    }
                }
            }
            return res;
        }//SetAccessOnInspectionDetailArea()

        /// <summary>
        /// Tab visibility is recomputed only when the license and inspection type pair changes, the
        /// save buttons also on previous or next. Save needs both the type right and the status right.
        /// </summary>
        private Result SetAccessFromInspectionType(bool cameFromNextPrevious)
        {
            // Example: CurrentInspType holds "Retail/Initial" and the inspection now has type pair
            // "Retail/Follow". The pair differs, so it is stored, the tabs are reset and the save
            // buttons are set from the rights. With an unchanged pair, nothing happens unless
            // cameFromNextPrevious is true. DisableSaveButton's own result is not added to the
            // returned result.
            Result res = Result.Success;

            IInspection inspection = (IInspection)this.CompList.GetByID(LicenseInspectionRecordResultApplet.m_LicInspection);
            if (inspection != null)
            {
                string sAp = inspection.InspectionType.LicenseType.LicenseType;
                string sIns = inspection.InspectionType.Code;

                // After cleanup the getter returns an empty string, so the first call always
                // counts as a change.
                if (CurrentInspType == null || CurrentInspType != sAp + "/" + sIns)
                {
                    CurrentInspType = sAp + "/" + sIns;
                    res += SetAccessOnTabPanes(sAp, sIns);

                    // Saving needs the type-path "Record Inspection Results" right together with
                    // the status-path View right for the license's current status.
                    if (this.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sAp + "/Inspection/" + sIns + "/Record Inspection Results/Record Inspection Results",
                        "CDR/Business License/Status Codes/Inspection/Record Inspection Results/View/Status/" + inspection.LicenseApplication.BusinessLicenseStatus.Code))
                    {
                        DisableSaveButton(false);
                    }
                    else
                    {
                        DisableSaveButton(true);
                    }
                }
                else
                {
                    // For the same type, moving with previous or next sets save from the rights again.
                    if (cameFromNextPrevious)
                    {
                        DisableSaveButton(!this.CurrentUser.HaveAccRight("CDR/Business License/Application Types/" + sAp + "/Inspection/" + sIns + "/Record Inspection Results/Record Inspection Results",
                            "CDR/Business License/Status Codes/Inspection/Record Inspection Results/View/Status/" + inspection.LicenseApplication.BusinessLicenseStatus.Code));
                    }
                }
            }

            return res;
        }//SetAccessFromInspectionType
        #endregion //Private Methods
        #region Other Private Methods

        /// <summary>
        /// Sends one CmdShowTab per tab in "tpResultInfo", each shown only when both the type-path
        /// and status-path rights hold. tpgApplViewer9 follows View Inspection Details,
        /// tpgApplViewer8 follows View Application Details, and the others follow attachments,
        /// conditions, log and code violations. With apType "Retail" and inspType "Initial", the
        /// log right is ".../Application Types/Retail/Inspection/Initial/Record Inspection
        /// Results/View Log/View Log/View Log".
        /// </summary>
        private Result SetAccessOnTabPanes(string apType, string inspType)
        {
            Result res = Result.Success;
            bool bShow;
            IInspection inspection = (IInspection)this.CompList.GetByID(m_LicInspection);
            if (inspection != null)
            {
                string sAP = "CDR/Business License/Application Types/" + apType + "/Inspection/" + inspType + "/" + "Record Inspection Results" + "/";
                string sStatus = "CDR/Business License/Status Codes/Inspection/Record Inspection Results/";
                bShow = this.CurrentUser.HaveAccRight(sAP + "View Inspection Details/View Inspection Details", sStatus + "View Inspection Details/View/Status/" + inspection.LicenseApplication.BusinessLicenseStatus.Code);
                res += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgApplViewer9", bShow));

                bShow = this.CurrentUser.HaveAccRight(sAP + "View Application Details/View Application Details", sStatus + "View Application Details/View/Status/" + inspection.LicenseApplication.BusinessLicenseStatus.Code);
                res += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgApplViewer8", bShow));

                bShow = this.CurrentUser.HaveAccRight(sAP + "View Attachments/View Attachments", sStatus + "View Attachments/View/Status/" + inspection.LicenseApplication.BusinessLicenseStatus.Code);
                res += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgAttachments", bShow));

                // Conditions, log and code violations use a three-level right name, while the
                // details and attachment tabs use two levels. Any new tab must follow the matching
                // pattern.
                bShow = this.CurrentUser.HaveAccRight(sAP + "View Conditions/View Conditions/View Conditions", sStatus + "View Conditions/View Conditions/View/Status/" + inspection.LicenseApplication.BusinessLicenseStatus.Code);
                res += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgConditions", bShow));

                bShow = this.CurrentUser.HaveAccRight(sAP + "View Log/View Log/View Log", sStatus + "View Log/View Log/View/Status/" + inspection.LicenseApplication.BusinessLicenseStatus.Code);
                res += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgLog", bShow));

                bShow = this.CurrentUser.HaveAccRight(sAP + "View Code Violations/View Code Violations/View Code Violations", sStatus + "View Code Violations/View Code Violations/View/Status/" + inspection.LicenseApplication.BusinessLicenseStatus.Code);
                res += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgCodeViolations", bShow));
            }
            return res;
        }//SetAccessOnTabPanes

        #endregion //Other Private Methods
    } // LicenseInspectionRecordResultApplet CLASS
} // Welririx.CDR.BusinessLicense NAMESPACE
