/*
 * Drives the page for creating an inspection against a business licence, or against an endorsement
 * when opened with one, and lets the user schedule a re-inspection. Its components live in
 * CompList under fixed IDs: Inspection, LicenseApplication, ReInspection, InspectionCodeViolation
 * and, for endorsements, EndorsementActivity. Flags that must survive postbacks are kept in the
 * applet's state store. SaveLicInspection is the save path: it resolves a typed inspection type,
 * calls Validate, and may open the re-inspection modal and return early. OnReInspectionOkay then
 * sets the SaveInsp flag, so the next SaveLicInspection skips validation and calls
 * ScheduleReInspection after the inspection is added. Each popup stores the ID of the control that
 * raised it in session under SessionPopupSource, and its closed handler reads that entry and
 * removes it.
 */
using System;
using System.Web.UI;
using System.Collections.Generic;

using Welririx.Core.Security;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.CDR.BusinessLicense;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.BusinessLicense
{
	//
	// Licensed Establishment Inspection page.
	//
	public class CreateLicenseInspectionApplet : Welririx.UI.Web.ChildVisualApplet
	{
		/// <summary>
		/// m_INSP and m_LicInspection hold the same text, so both name the one CompList entry that
		/// the code also looks up with the literal "Inspection".
		/// </summary>
		private const string m_INSP = "Inspection";
		/// <summary>
		/// The parameterless InitView sets this state value to 1 and CleanUpStateSettings clears
		/// it; nothing else in this class reads it.
		/// </summary>
		private const string m_CURRAPPLTYPE = "CurrentApplType";
        private const string m_ENDRACT = "EndorsementActivity";
        private const string m_LicInspection = "Inspection";
		private const string m_LicReInspection = "ReInspection";
		private const string m_LicComplianceInfo = "InspectionCodeViolation";

        /// <summary>
        /// The instance created here is a placeholder: InitialLoad replaces it with the page's
        /// ebInspHrs control, and RetrieveStateSettings restores it from state on later requests.
        /// </summary>
        private EditBox ebInspectionHours = new EditBox();
        #region Methods
        public CreateLicenseInspectionApplet() : base()
		{
		}

        protected override string PageUrl
        {
            get
            {
                return base.PagePath + "/CreateLicenseInspection.aspx";
            }
        }

        /// <summary>
        /// The key is scoped to the applet instance, so two open instances do not overwrite each
        /// other's popup source control ID.
        /// </summary>
        protected  string  SessionPopupSource
        {
            
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }


        /// <summary>
        /// An unset state value reads as false. Only InitView sets it true, when given a non-string
        /// key, and SaveLicInspection and LicInspectionTypePopup use it to pick the endorsement
        /// path.
        /// </summary>
        protected    bool ForEndorsements
        {
            get
            {
                if (this.GetStateValue("ForEndorsements") == null)
                    return false;
                else
                    return (bool)this.GetStateValue("ForEndorsements");
            }
            set
            {
                this.SaveStateValue("ForEndorsements", value);
            }
        }


        /// <summary>
        /// Unlike the overloads that take a key, this shows the page through SetViewPage instead of
        /// OpenWindow and supplies no licence number.
        /// </summary>
        public override Result InitView()
		{
			this.SaveStateValue(m_CURRAPPLTYPE, 1);
            return SetViewPage(base.PagePath + "/CreateLicenseInspection.aspx");
		}

		/// <summary>
		/// Passes the licence number as a string, so the call takes the string branch of
		/// InitView(object) and ForEndorsements stays unset.
		/// </summary>
		public Result InitView(ILicenseApplication comp)
		{
			return InitView(comp.LicenseNumber);
		}


        /// <summary>
        /// objKey must not be null. A string is taken as the licence number; any other value is
        /// cast to IEndorsementBase, and then to IEndorsement, so any other type throws on the
        /// cast.
        /// </summary>
        public Result InitView(object objKey)
        {
            Result res          = Result.Success;
            string strAPNumber  = "";

            if (objKey.GetType() == typeof(string))
            {
                strAPNumber = objKey.ToString();
                // InitialLoad reads this value to lock the application number box, then clears it.
                this.SaveStateValue("InitialAPNo", objKey);
                 
            }
            else
            {
                strAPNumber = ((IEndorsementBase)objKey).LicenseApplication.LicenseNumber;
                this.SaveStateValue("InitialAPNo", strAPNumber);
                // The endorsement activity is created only for endorsements. SaveLicInspection
                // looks it up under m_ENDRACT only when ForEndorsements is true.
                IEndorsementActivity iEndorsementActivity = (IEndorsementActivity) NewComponent("Welririx.CDR.BusinessLicense.EndorsementActivity", CurrentUser);
                if (iEndorsementActivity != null)
                {
                    iEndorsementActivity.Endorsement = (IEndorsement)objKey;
                    CompList.Add(iEndorsementActivity, m_ENDRACT);
                }
                this.ForEndorsements = true;
            }
            // After the window opens, a non-empty number is written into the inspection's own
            // application and into the LicenseApplication component, if present. The Inspection
            // entry is dereferenced directly.
            res = OpenWindow(base.PagePath + "/CreateLicenseInspection.aspx", 800, 636);
            if (strAPNumber != null && strAPNumber.Length > 0)
            {
                IInspection iInspection = (IInspection)CompList.GetByID("Inspection");
                iInspection.LicenseApplication.LicenseNumber = strAPNumber;
                ILicenseApplication iLicenseApplication = (ILicenseApplication)CompList.GetByID("LicenseApplication");
                if (iLicenseApplication != null)
                {
                    iLicenseApplication.LicenseNumber = strAPNumber;
                }
            }
            return res;
        }


		/// <summary>
		/// On first load, a licence number passed to InitView disables the application number box
		/// so it cannot be changed. The inspection hours box is then found and kept in state.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result res = base.InitialLoad();

			EditBox ebApplicationNumber = (EditBox)this.FindControl("ebApplicationNumber");
			string strAPNum				= (string	)this.GetStateValue("InitialAPNo");
			if (ebApplicationNumber != null && 
				strAPNum != null				&& 
				strAPNum.Length > 0)
			{
			ebApplicationNumber.Enabled = false;
			}
			// The value is cleared whether or not the box was disabled, so the lock applies only
			// to this first load.
			this.ClearStateValue("InitialAPNo");

		    // FindControl<EditBox> replaces the field's placeholder. It is saved at once so that
		    // RetrieveStateSettings can restore it on later requests.
		    ebInspectionHours = FindControl<EditBox>("ebInspHrs"); 
            SaveStateValue("ebInspectionHours", ebInspectionHours);
			return res;
		}




		/// <summary>
		/// Each component is added only when its ID is missing from CompList, so repeated calls
		/// keep entries that already exist and their data.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = base.SetDefaultValues();
			
			if (res.IsSuccess)
        {
            if (this.CompList.GetByID(m_INSP) == null)
                this.CompList.Add("Welririx.CDR.BusinessLicense.Inspection", m_INSP);
            if (this.CompList.GetByID("LicenseApplication") == null)
                this.CompList.Add("Welririx.CDR.BusinessLicense.LicenseApplication", "LicenseApplication");

            
            // A new re-inspection and a new violation component are created on every call. When
            // their IDs already exist, the new instances are not added.
            IInspection iLicReInspection = ServerApplication.NewComponent<IInspection>(CurrentUser);
            if (this.CompList.GetByID(m_LicReInspection) == null)
                this.CompList.Add(iLicReInspection, m_LicReInspection);
            IInspectionCodeViolation iComplianceInfo = ServerApplication.NewComponent<IInspectionCodeViolation>(CurrentUser);            
            if (this.CompList.GetByID(m_LicComplianceInfo) == null)
                this.CompList.Add(iComplianceInfo, m_LicComplianceInfo);
		}

			return res;
		}

		/// <summary>
		/// Clears each state key this class writes, so a reused applet does not inherit a locked
		/// number, the endorsement mode or a pending SaveInsp flag.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue(m_CURRAPPLTYPE);
			ClearStateValue("InitialAPNo");
			ClearStateValue(SessionPopupSource);
			ClearStateValue("ForEndorsements");
			ClearStateValue("SaveInsp");
		    ClearStateValue("ebInspectionHours");

		}

	    /// <summary>
	    /// Stores the hours box in state on each save so that RetrieveStateSettings can give it
	    /// back to the field.
	    /// </summary>
	    protected override void SaveStateSettings()
	    {
            base.SaveStateSettings();
            SaveStateValue("ebInspectionHours", ebInspectionHours);
	    }


        /// <summary>
        /// The cast gives null if no box was stored. SaveLicInspection reads ebInspectionHours.ID
        /// only when the typed hours contain a minus sign.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            Result res = base.RetrieveStateSettings();
            ebInspectionHours = (EditBox) GetStateValue("ebInspectionHours");
            return res;
        }


        /// <summary>
        /// Runs in up to two passes. The first pass resolves the type and validates, and it may
        /// stop at a popup or at the re-inspection modal. A second pass, marked by SaveInsp =
        /// "true", adds the inspection and schedules the re-inspection.
        /// </summary>
        public Result SaveLicInspection()
        {
            Result res = Result.Success;

            bool blnSchedOkay		= false;
            bool blnFailed			= false;
            string strSave			= "";
            
            // The flag is read and then cleared, so it marks only the one call that follows
            // OnReInspectionOkay.
            if (this.GetStateValue("SaveInsp") != null)
                strSave = this.GetStateValue("SaveInsp").ToString();
            this.ClearStateValue("SaveInsp");

            IInspection iLicInspection = (IInspection)CompList.GetByID(m_LicInspection);
            ILicenseApplication iLicense = (ILicenseApplication)CompList.GetByID("LicenseApplication");
            if (iLicInspection != null && iLicense != null)
            {
                string strInspTypeCode	= "";
                string strInspTypeDescr	= "";
                
                // These read from controls whose IDs contain the given text. The code box may hold
                // only part of a code.
                strInspTypeCode		= (string)base.GetControlValContaining("ebInspectionType");
                strInspTypeDescr	= (string)base.GetControlValContaining("ebInspectionDescription");
               
                // The licence is loaded from the number in the box so that its licence type key
                // can be copied into the inspection type. The type lookup below filters by that
                // key.
                iLicInspection.LicenseApplication.LicenseNumber = (string)base.GetControlValue("ebApplicationNumber");
                iLicInspection.LicenseApplication.LoadByID();
                iLicInspection.InspectionType.LicenseType.LicenseTypeKey = iLicInspection.LicenseApplication.LicenseType.LicenseTypeKey;

                // An empty description means the typed code has not been resolved to a type yet.
                // Types of this licence type whose code starts with the typed text are loaded.
                if (strInspTypeDescr == "")
                {
                    IInspectionTypeCollection inspTypeCol = NewComponent<IInspectionTypeCollection>();
                    DBOperativeCollection inspTypeOper = new DBOperativeCollection();
                    inspTypeOper.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "InspectionType.LicenseType", ComparisonOperator.Equals, iLicInspection.LicenseApplication.LicenseType.LicenseTypeKey));
                    inspTypeOper.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "InspectionType.Code", ComparisonOperator.StartsWith, strInspTypeCode));
                    inspTypeCol.Load(inspTypeOper);
                    // Several matches open the type popup and return without saving, so the user
                    // must save again. For example, typing "FI" when the codes "FIRE" and "FIN"
                    // exist opens the popup. With no match the typed code is kept and the method
                    // carries on.
                    if (inspTypeCol.Count > 1)
                    {
                        res += LicInspectionTypePopup();
                        return res;
                    }
                    else if (inspTypeCol.Count == 1)
                    {
                        IInspectionType iLicInspType      = NewComponent<IInspectionType>();
                        // Loaded by the code of the single prefix match, which also replaces the
                        // typed (partial) code of the inspection's type.
                        foreach (IInspectionType iMatch in inspTypeCol) strInspTypeCode = iMatch.Code;
                        iLicInspType.Code						= strInspTypeCode;
                        iLicInspType.LicenseType.LicenseTypeKey = iLicInspection.LicenseApplication.LicenseType.LicenseTypeKey;
                        iLicInspType.Load();
                        iLicInspection.InspectionType.Code = iLicInspType.Code;
                        res += base.SetControlValueContaining("ebInspectionDescription", iLicInspType.Description);
                    }
                }

                // The second pass skips Validate, because the first pass validated before it
                // opened the modal.
                if (strSave.CompareTo("true") != 0)
                {
                    res += Validate(iLicInspection, iLicense, out blnFailed);
                }
                   
                // A result marked IsNoDataFound also stops the save, as does any control message
                // that set blnFailed.
                if ( (res.IsSuccess) && (!res.IsNoDataFound) && (!blnFailed) )
                {
                    if (strSave.CompareTo("true") != 0)
                    {
                        // A partial result means the result code is non-blank, the result asks for
                        // a partial check and the inspection is partial. That, or a result action
                        // of ScheduleReInspection, opens the re-inspection modal, and the save
                        // stops there.
                        if ((iLicInspection.InspectionResult.Code.Trim() != "") && (iLicInspection.InspectionResult.CheckForPartial) && (iLicInspection.IsPartial))
                        {
                            blnSchedOkay = true;
                        }
                        
                        if ((blnSchedOkay) || (iLicInspection.InspectionResult.ResultAction == LicenseInspectionResultAction.ScheduleReInspection))
                        {
                            res += base.OpenModalWindow(base.PagePath + "/LicenseReInspection.aspx", 700, 636, "Schedule Re-Inspection");
                            return res;
                        }
                    }

                   // The schedule condition is checked only when a scheduled date is set. Its
                   // result replaces res, so warnings gathered earlier are dropped.
                   if (iLicInspection.ScheduledDateTime != NullDefault.DateTimeDefault)
                   {
                       res     = iLicInspection.CheckScheduleCondition();
                   }

                   if (res.IsSuccess)
                   {
                       // Endorsement path: Add runs only when AddEndorsementActivity succeeded. A
                       // failure with code 4115003 puts the InvalidInspType message on the type
                       // box. Success closes the view.
                       if (ForEndorsements)
                       {
                           IEndorsementActivity iEndorsementActivity = (IEndorsementActivity)CompList.GetByID(m_ENDRACT);
                           if (iEndorsementActivity != null)
                           {
                               res += iEndorsementActivity.AddEndorsementActivity(iLicense, iLicInspection);

                               if (res.IsSuccess)
                               {
                                   res += iEndorsementActivity.Add(iLicense, iLicInspection);
                               }

                               if (res.HasFailed)
                               {
                                   if (res.Code == 4115003L)
                                   {
                                       res += DisplayMessage("InvalidInspType", "ebInspectionType");
                                   }
                               }
                               else
                               {
                                   CloseView(true);
                               }
                           }
                           else
                           {
                               // The warning comes from the branch where no EndorsementActivity
                               // component was found, which happens only if InitView did not
                               // create one.
                               res += new Result(4115997L, ResultSeverity.Warning, "Unexpected error during endorsement inspection add");
                           }
                       }
                       else
                       {
                           // Licence path. On the second pass the re-inspection is scheduled after
                           // AddInspection, because it records the result against the inspection
                           // that was just added.
                           res += iLicense.AddInspection(iLicInspection);

                           if (res.HasFailed)
                           {
                               if (res.Code == 4115003L)
                               {
                                   res += DisplayMessage("InvalidInspType", "ebInspectionType");
                               }
                           }
                           else
                           {
                               if (strSave.CompareTo("true") == 0)
                               {
                                   res     += ScheduleReInspection(iLicInspection);
                               }
                               if (res.IsSuccess)
                               {
                                   // The licence moves to its next state only when a result code
                                   // was entered. Scheduling alone does not advance it.
                                   if (iLicInspection.InspectionResult.Code.Trim() != "")
                                   {
                                       res += iLicense.ProcessNextState();
                                   }
                                   if (res.IsSuccess)
                                   {
                                       int appKey          = iLicInspection.LicenseApplication.LicenseKey;
                                       string inspNo		= iLicInspection.InspectionKey.ToString();
                                       int inspKey			= iLicInspection.InspectionKey;

                                       // The hours check runs after the add and the state change,
                                       // so it decides only whether the view closes. Any "-" in
                                       // the text counts as negative; "1.5" passes and "-2" gets
                                       // the NegativeHours message.
                                       string strInspHours = Converter.CastToString(GetControlValueContaining("ebInspHrs"));
                                       string strNegativeValidation = LoadLocalString("NegativeHours", new string[0]);
                                       if (strInspHours.Length > 0 && strInspHours.Contains("-"))
                                       {
                                           this.Page.AddCommand(new CmdSetValidationMsg(ebInspectionHours.ID, strNegativeValidation));
                                       }
                                       else if (this.ParentDelegate != null)
                                       {
                                           CloseView(appKey, null, true, true, appKey, "Successfully created Inspection #", inspNo, "", "Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet", inspKey);
                                       }
                                       else
                                       {
                                           ReturnToHomePage();
                                           CallChildApplet("Welririx.CDR.BusinessLicense.LicenseApplicationStatusApplet", null, true, true, appKey, "Successfully created Inspection #", inspNo, "", "Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet", inspKey);
                                       }
                                   }
                               }
                           }
                       }

                   }
                }
            }

            return res;
        }

        

        #region schedule re-inspection

        /// <summary>
        /// Sets failed when a check fails; most failures also put a message on a control. If either
        /// argument is null, it returns Success with failed still false. When ValidatePageControls
        /// fails, it sets failed without showing a message of its own.
        /// </summary>
        public Result Validate(IInspection objLicInspection, ILicenseApplication oLic, out bool failed)
        {
            Result res = Result.Success;
            failed = false;


            if (objLicInspection != null && oLic != null)
            {
                // ValidateInspectionType is called only when a positive type key and a code that
                // is non-empty and not a single space are both present.
                if (objLicInspection.InspectionType.InspectionTypeKey >= 1 &&
                    objLicInspection.InspectionType.Code.Length > 0 &&
                    objLicInspection.InspectionType.Code.CompareTo(" ") != 0)
                {
                    objLicInspection.InspectionType.ValidateInspectionType();
                }

                // A result code that is blank after Trim clears both the result and ResultBy, so
                // an empty result does not record who entered it.
                if (objLicInspection.InspectionResult.Code.Trim().Equals(NullDefault.StringDefault))
                {
                    objLicInspection.InspectionResult.Clear();
                    objLicInspection.ResultBy.Clear();
                }

                if (base.ValidatePageControls() && res.IsSuccess)
                {
                    // Check that the user has the necessary access privileges to use this inspection type
                    string appType = objLicInspection.InspectionType.LicenseType.LicenseType;
                    string inspTypeCode = objLicInspection.InspectionType.Code;
                    // Two permission paths are checked, one for the application type and
                    // inspection type and one for the licence's current status code. GetAccessId
                    // must succeed for both before HasAccess is asked.
                    string[] securityArgs = { "CDR", "Business License", "Application Types", appType, "Inspection", inspTypeCode, "Create Inspection", "Create Inspection" };
                    string[] statusSecurityArgs = {"CDR", "Business License", "Status Codes", "Inspection", "Create Inspection", "Create", "Status",
	                                            objLicInspection.LicenseApplication.BusinessLicenseStatus.Code};
                    Result statusAccessIdResult;
                    Result accessIdResult;
                    CurrentUser.GetAccessId(securityArgs, out accessIdResult);
                    CurrentUser.GetAccessId(statusSecurityArgs, out statusAccessIdResult);
                    if ((accessIdResult.IsSuccess) && (statusAccessIdResult.IsSuccess))
                    {
                        if (CurrentUser.HasAccess(securityArgs) && CurrentUser.HasAccess(statusSecurityArgs))
                        {
                            // A licence number that is empty or a single space is filled from the
                            // inspection's application.
                            if (oLic.LicenseNumber.Length == 0 || oLic.LicenseNumber.CompareTo(" ") == 0)
                            {
                                oLic.LicenseNumber = objLicInspection.LicenseApplication.LicenseNumber;
                            }


                            // An assignee is required only when an employee ID is given; that
                            // employee must then be an inspector.
                            if (objLicInspection.AssignedTo != null && objLicInspection.AssignedTo.EmployeeID.Length > 0 && objLicInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                            {
                                if (!objLicInspection.AssignedTo.IsInspector)
                                {
                                    res += DisplayMessage("InvalidAssignee", "ebAssignedTo");
                                    failed = true;
                                }
                            }

                            // The same two paths are rebuilt for recording results. They are
                            // checked only when a result code is present.
                            securityArgs = new string[] { "CDR", "Business License", "Application Types", appType, "Inspection", inspTypeCode, "Record Inspection Results", "Record Inspection Results" };
                            statusSecurityArgs = new string[] {"CDR", "Business License", "Status Codes", "Inspection", "Record Inspection Results", "View", "Status",
	                                            objLicInspection.LicenseApplication.BusinessLicenseStatus.Code};


                            if (objLicInspection.InspectionResult.Code.Trim() != "")
                            {
                                if (!CurrentUser.HasAccess(securityArgs) || !CurrentUser.HasAccess(statusSecurityArgs))
                                {
                                    res += DisplayMessage("InvalidResultsAccess", "ebInspectionResult");
                                    failed = true;
                                }
                                else
                                {
#pragma warning disable 612,618
                                    // The result code must pass the filter for this inspection
                                    // type. ResultBy is set to the current employee whether or not
                                    // this filter check passes.
                                    if (!CDRUtils.ValidateFilterCode(CDRProductFamily.BusinessLicenses, CDRFilterCodeGroupType.Inspection,
                                        objLicInspection.InspectionType.InspectionTypeKey, objLicInspection.InspectionResult.Code,
                                        CurrentUser))
                                    {
                                        res += DisplayMessage("InvalidResult", "ebInspectionResult");
                                        failed = true;
                                    }
#pragma warning restore 612,618

                                    // Must use the current user's identity when recording results
                                    objLicInspection.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                                }
                            }

                        }
                        else
                        {
                            res += DisplayMessage("InvalidUseAccessInspType", "ebInspectionType");
                            failed = true;
                        }
                    }
                    else
                    {
                        res += DisplayMessage("InvalidInspTypeAccess", "ebInspectionType");
                        failed = true;
                    }

                }
                else
                {
                    failed = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Runs only when both the inspection and the ReInspection component exist.
        /// RecordInspectionResult then always runs, and the violation component may be null.
        /// </summary>
        public Result ScheduleReInspection(IInspection objLicInspection)
        {
            Result res						= Result.Success;

            IInspection iLicReInspection					= (IInspection)CompList.GetByID(m_LicReInspection);
            IInspectionCodeViolation  iComplianceInformation	= (IInspectionCodeViolation)CompList.GetByID(m_LicComplianceInfo);
            
            if (objLicInspection != null && iLicReInspection != null)
            {
                // A formula handler runs only when the re-inspection has a date and the type's
                // handler key is greater than 1. It receives the application and the
                // re-inspection.
                if (iLicReInspection.ScheduledDateTime != NullDefault.DateTimeDefault)
                {
                   
                    //Reschedule obj inspection reinspection - but it's insp result indicated you need to re-schedule
                    if (objLicInspection.InspectionType.ScheduleConditionFormula.HandlerKey > 1)
                    {
                        object retVal = null;
                        res = ServerApplication.InvokeSpecificEvent(objLicInspection.InspectionType.ScheduleConditionFormula.HandlerKey, CurrentUser.UserInfo, out retVal,
                            new object[] { objLicInspection.LicenseApplication, iLicReInspection });
                        if (res.IsSuccess)
                        {
                            // Only a bool false from the handler clears the date and shows
                            // NotSchedule. A null or non-bool return keeps the date.
                            if (retVal != null && retVal.GetType() == typeof(bool))
                            {
                                bool retBool = (bool)retVal;
                                if (!retBool)
                                {
                                    iLicReInspection.ScheduledDateTime = NullDefault.DateTimeDefault;
                                    res += DisplayMessage("NotSchedule", "");
                                }
                            }
                        }
                    }
                }

                res += objLicInspection.RecordInspectionResult(iLicReInspection, iComplianceInformation);
                                                
            }

            return res;
        }

        /// <summary>
        /// Loads the localised text for the message ID. A control ID equal to
        /// NullDefault.StringDefault gives a message box; any other ID puts a validation message on
        /// that control. If the text fails to load, nothing is shown and the failed result is
        /// returned.
        /// </summary>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result res	= Result.Success;
            string strMessage = NullDefault.StringDefault;


            res += ServerApplication.Strings.LoadLocalString(ref strMessage, this, p_strMsgID);
            
            if (res.IsSuccess)
            {
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    res += OpenMessageBox(strMessage, CmdShowMessageBox.MessageBoxType.OkOnly);
                }
                else
                {
                    res += this.SetValidationMessage(p_strControlID, strMessage);
                }
            }

            return res;
        }
        #endregion

        /// <summary>
        /// The current source control is recorded first, so PopupClosed knows which control
        /// receives the chosen licence key.
        /// </summary>
        public Result LicApplicationsPopup()
        {
            Result result = Result.Success;
            object[] args = new object[]{true};
            
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet("Welririx.CDR.BusinessLicense.LicensesPopupApplet", new EventDelegate(this.PopupClosed), args);
           
			return result;
		}

        /// <summary>
        /// Reloads the licence from the number box, then passes the inspection, the typed code and
        /// description and ForEndorsements to the type popup. Its selection comes back through
        /// InspectionTypePopupClosed.
        /// </summary>
        public Result LicInspectionTypePopup()
		{
			Result result = Result.Success;

			string inspTypeCode		= "";
			string inspTypeDescr	= "";
			
			inspTypeCode	= (string)base.GetControlValContaining("ebInspectionType");
			inspTypeDescr	= (string)base.GetControlValContaining("ebInspectionDescription");
			
			IInspection iLicInspection = (IInspection)CompList.GetByID("Inspection");
			if (iLicInspection != null)
			{
				iLicInspection.LicenseApplication.LicenseNumber = (string)base.GetControlValue("ebApplicationNumber");
				iLicInspection.LicenseApplication.LoadByID();
			}

			VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionTypePopupApplet", new EventDelegate(this.InspectionTypePopupClosed), true, iLicInspection, true, inspTypeCode, inspTypeDescr, ForEndorsements);
            
            return result;
		}

        /// <summary>
        /// Copies the chosen type into the inspection, its code into the type box and its
        /// description into the description box (the popup may be opened from Save as well).
        /// </summary>
        public Result InspectionTypePopupClosed(params object[] info)
		{
			// Only a GridState first argument is handled. The session source entry is removed even
			// when no row is selected, so a later popup cannot reuse a stale control ID.
			if (info != null && info.Length > 0 &&
				info[0] is GridState)
			{
				if (VContext.Session[SessionPopupSource] != null)
				{
					string sourceId = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);
					GridState gridState = info[0] as GridState;
					if (gridState != null && 
						gridState.SelectedRows.Count > 0)
					{
						
                        IInspection iLicInspection = (IInspection)CompList.GetByID("Inspection");

                        // Cells are matched by their column Bind. If several rows are selected,
                        // the values of later rows overwrite those of earlier ones.
                        foreach(GridState.GridRow gridRow in gridState.SelectedRows)
						{
                            foreach(GridState.GridCell gridCell in gridRow.Cells)
							{
                                if (gridCell.Column.ID != null)
                                {
                                    if (gridCell.Column.Bind.CompareTo("InspectionType.InspectionTypeKey") == 0)
                                    {
                                        int appInspTypeKey = 0;
                                        
                                        // int.Parse throws if the cell value is not an integer.
                                        // Only keys greater than 1 are copied into the
                                        // inspection's type.
                                        appInspTypeKey = int.Parse(gridCell.Value.ToString());

                                        if (appInspTypeKey > 1)
                                        {
                                            if (iLicInspection != null)
                                            {
                                                iLicInspection.InspectionType.InspectionTypeKey = appInspTypeKey;
                                            }
                                        }
                                    }
                                    else if (gridCell.Column.Bind.CompareTo("InspectionType.Code") == 0)
                                    {
                                        base.SetControlValueContaining("ebInspectionType", gridCell.Value.ToString());
                                    }
                                    else if (gridCell.Column.Bind.CompareTo("InspectionType.Description") == 0)
                                    {
                                        base.SetControlValueContaining("ebInspectionDescription", gridCell.Value.ToString());
                                    }
                                }
							}
						}
					}
				}
			}

			return Result.Success;
		}

        /// <summary>
        /// Handles licence, inspection and result code popups. A GridState writes its SelectedKey
        /// into the recorded source control. Any other first argument writes its ToString there,
        /// for example a returned code "A1" sets that text.
        /// </summary>
        public Result PopupClosed(params object[] info)
		{
			if (info != null && info.Length > 0 &&
				info[0] is GridState)
			{
				if (VContext.Session[SessionPopupSource] != null)
				{
					string sourceId = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);
					GridState gridState = info[0] as GridState;
					// A GridState with no SelectedKey still removes the session entry and leaves
					// the control unchanged.
					if (gridState.SelectedKey != null)
					{
						return base.SetControlValue(sourceId, Converter.CastToString(gridState.SelectedKey));
					}
				}
            }
            else if (info != null && info.Length > 0 && VContext.Session[SessionPopupSource] != null)
            {
                string sourceId = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
                base.SetControlValue(sourceId, info[0].ToString());
            }

			return Result.Success;
		}

        /// <summary>
        /// The result component starts from the typed result code so that the popup can open at
        /// that code.
        /// </summary>
        public Result OnResultCodePopup()
		{
			Result result = Result.Success;
			IInspectionResult iLicInspResult = (IInspectionResult)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.InspectionResult", null, base.CurrentUser);

            if (iLicInspResult != null)
            {
                iLicInspResult.Code = (string)base.GetControlValueContaining("ebInspectionResult");
            }
			
			IInspection iLicInspection = (IInspection)CompList.GetByID("Inspection");
			if (iLicInspection != null)
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;
                // The inspection goes in a collection so that the popup lists only the codes of its
                // type's result groups (a typed code is looked up within the licence's type first).
                // iLicInspResult is passed without the null check above.
                iLicInspection.LicenseApplication.LoadByID();
                iLicInspection.InspectionType.LicenseType.LicenseTypeKey = iLicInspection.LicenseApplication.LicenseType.LicenseTypeKey;
                iLicInspection.InspectionType.ValidateInspectionType();
                InspectionCollection inspections = (InspectionCollection)NewComponent("Welririx.CDR.BusinessLicense.InspectionCollection");
                inspections.Add(iLicInspection);
                // The chosen code comes back through PopupClosed into the control recorded just
                // above.
                result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionResultCodePopupApplet", new EventDelegate(this.PopupClosed), iLicInspResult, inspections);
			}
			return result;
		}

		
        /// <summary>
        /// Clears ebSameTripInspNo before the popup opens when it holds 1. A value that int.Parse
        /// rejects is also cleared in the catch. For example, "1" and "x" are cleared, while "2" is
        /// kept.
        /// </summary>
        public Result OnLicenseInspectionPopup()
		{
			// Call inspection popup
            Result result = Result.Success;

			object[] args = new object[]{true};

            try
            {
                object sameTripInspNoVal = GetControlValueContaining("ebSameTripInspNo");
                if (sameTripInspNoVal != null && Converter.CastToString(sameTripInspNoVal).Length > 0)
                {
                    if (int.Parse(Converter.CastToString(sameTripInspNoVal)) == 1)
                    {
                        SetControlValueContaining("ebSameTripInspNo", ""); 
                    }
                }
            }
            catch
            {
                SetControlValueContaining("ebSameTripInspNo", ""); 
            }

			VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionPopupApplet", new EventDelegate(this.PopupClosed), args);

			return result;
		}

        /// <summary>
        /// Confirms the re-inspection modal. When page controls validate and any assignee is an
        /// inspector, it closes the modal with "SaveLicInspection" and sets SaveInsp so that
        /// SaveLicInspection takes its second pass. Otherwise the modal stays open.
        /// </summary>
        public Result OnReInspectionOkay()
        {
            Result res = Result.Success;
            bool blnSave = true;

            if (base.ValidatePageControls())
            {
                IInspection iLicReInspection = (IInspection)CompList.GetByID(m_LicReInspection);
                if (iLicReInspection != null)
                {
                    // IsAssigned follows whether an employee ID was entered. A non-inspector
                    // blocks the close and gets a message box, since no control ID is given.
                    if (iLicReInspection.AssignedTo != null && iLicReInspection.AssignedTo.EmployeeID.Length > 0 && iLicReInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        if (iLicReInspection.AssignedTo.IsInspector)
                        {
                            iLicReInspection.IsAssigned = true;
                        }
                        else
                        {
                            blnSave = false;
                            res += DisplayMessage("InvalidAssignee", "");
                        }
                    }
                    else
                    {
                        iLicReInspection.IsAssigned = false;
                    }
                 
                    if (blnSave)
                    {
                        // res is replaced by the close result, so an earlier Success is not kept.
                        res = CloseModalView("SaveLicInspection");
                        this.SaveStateValue("SaveInsp", "true");
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Cancelling leaves SaveInsp unset, so the next save starts again from the first pass.
        /// </summary>
        public Result OnCancelClick()
        {
            return CloseModalView(false);
        }
        #endregion Methods
    }
}
