/*
 * Drives a popup that searches inspection types for one license type and trims the result to what
 * the caller asked for. The InitView overloads store the license type key in session under an
 * instance-scoped name and keep the RestrictResults, MustHaveLicenseType, ForEndorsements,
 * ShowAllTypes and ProcessStateKey values in applet state. InitialLoad and PerformSearch unbox
 * that session key, so a keyed overload must run first. PerformSearch turns the key, the process
 * state and today's date into where conditions. LoadGridData then removes rows by access rights, a
 * required license type and endorsement use before the base fills the grid, and
 * CleanUpStateSettings clears the key and all five state values.
 */
using System;
using System.Collections;
using System.Data;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Business;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
	public class LicenseInspectionTypePopupApplet : SearchApplet
	{
		/// <summary>
		/// ID under which the caller's inspection is kept in CompList; it also serves as the
		/// Inspection segment of the access paths built in RemoveTypesWithoutAccess.
		/// </summary>
		private const string m_Inspection = "Inspection";

        public LicenseInspectionTypePopupApplet() : base()  //Constructor
		{
			this.DefaultTitle = "Inspection Type Popup";
		}

        /// <summary>
        /// Session key for the license type key, prefixed with the instance ID so concurrent popups
        /// keep separate values. A value of 1 or less means no specific license type.
        /// </summary>
        protected string SessionApplTypeKey
        {
            get { return VContext.InstanceId + "_APPLTYPEKEY"; }
        }

        /// <summary>
        /// Unset state reads as false for this flag and the three below. RestrictResults turns on
        /// the access-right filtering in LoadGridData.
        /// </summary>
        protected bool RestrictResults
        {
            get 
            { 
                return GetStateValue("RestrictResults") != null  &&  (bool)GetStateValue("RestrictResults");
            }
            set { SaveStateValue("RestrictResults", value); }
        }

        /// <summary>
        /// When true and the license type key is 1 or less, LoadGridData empties the whole result.
        /// </summary>
        protected bool MustHaveLicenseType
        {
            get
            {
                if (GetStateValue("MustHaveLicenseType") == null)
                    return false;
                return (bool)GetStateValue("MustHaveLicenseType");
            }
            set { SaveStateValue("MustHaveLicenseType", value); }
        }

        /// <summary>
        /// The endorsement use the caller wants; LoadGridData keeps only types whose add-on process
        /// state matches it.
        /// </summary>
        protected bool ForEndorsements
        {
            get
            {
                if (GetStateValue("ForEndorsements") == null)
                    return false;
                return (bool)GetStateValue("ForEndorsements");
            }
            set { SaveStateValue("ForEndorsements", value); }
        }

        /// <summary>
        /// When true, the endorsement check in LoadGridData is skipped, and no row is removed for
        /// its endorsement use.
        /// </summary>
        protected bool ShowAllTypes
        {
            get
            {
                if (GetStateValue("ShowAllTypes") == null)
                    return false;
                return (bool)GetStateValue("ShowAllTypes");
            }
            set { SaveStateValue("ShowAllTypes", value); }
        }

        /// <summary>
        /// The key must already be in session, since unboxing a missing value throws. Example: key
        /// 0 or 1 makes the license type column visible, while key 5 leaves the column unchanged.
        /// </summary>
        protected override Result InitialLoad()
        {
            int nPrimaryKey = (int)VContext.Session[SessionApplTypeKey];
            // Keys of 1 or less mean no specific licence type, so the licence type column is shown
            // for mixed results.
            if (nPrimaryKey <= 1)
            {
                GridColumn gcType = (GridColumn) this.FindControl("gcLicenseType");
                if (gcType != null)
                {
                    gcType.HideAlways = false;
                }
            }

            return base.InitialLoad ();
        }

        #region Init views

        public override Result InitView() 
        {
            return base.InitView(true, PagePath+"/LicenseInspectionTypePopup.ascx");
        } 

        public Result InitView( bool modal ) 
        {
            return base.InitView(modal, true, PagePath+"/LicenseInspectionTypePopup.ascx");
        } 

        public Result InitView( bool modal, DBOperativeCollection wheres ) 
        {
            return base.InitView(modal, true, PagePath+"/LicenseInspectionTypePopup.ascx", wheres);
        } 

        /// <summary>
        /// sShowAll turns on ShowAllTypes only for the text TRUE in any letter case. Any other
        /// value, including null or empty, leaves the flag as it was.
        /// </summary>
        public Result InitView( bool modal, int nLicApplTypeKey, string sShowAll ) 
        {
            if (sShowAll != null && sShowAll.Length > 0 && sShowAll.ToUpper() == "TRUE")
            {
                this.ShowAllTypes = true;
            }


            return this.InitView(modal, nLicApplTypeKey);
        } 

        /// <summary>
        /// The license type key is stored after the view has been initialised; later searches and
        /// grid loads read it from session.
        /// </summary>
        public Result InitView( bool modal, int nLicApplTypeKey) 
        {
            Result res = this.InitView (modal);
            this.VContext.Session[this.SessionApplTypeKey] = nLicApplTypeKey;
            return res;
        } 

        /// <summary>
        /// The saved process state key adds a process-state condition in PerformSearch only when it
        /// is above 1. Without it, PerformSearch uses 1 and adds no such condition.
        /// </summary>
        public Result InitView( bool modal, int nLicApplTypeKey, int nProcessStateKey) 
        {
            Result res = this.InitView (modal);
            this.VContext.Session[this.SessionApplTypeKey] = nLicApplTypeKey;
            SaveStateValue("ProcessStateKey", nProcessStateKey);
            return res;
        }

        public Result InitView( bool modal, int nLicApplTypeKey, bool restrictResults) 
        {
            Result res = this.InitView (modal);
            this.RestrictResults = restrictResults;
            this.VContext.Session[this.SessionApplTypeKey] = nLicApplTypeKey;
            return res;
        } 

        public Result InitView( bool modal, int nLicApplTypeKey, bool restrictResults, bool mustHaveLicType) 
        {
            this.MustHaveLicenseType = mustHaveLicType;
            return InitView(modal, nLicApplTypeKey, restrictResults);
        } 

        

        /// <summary>
        /// mustHaveLicType is stored as by the overload without bEndorsements.
        /// </summary>
        public Result InitView( bool modal, int nLicApplTypeKey, bool restrictResults, bool mustHaveLicType, bool bEndorsements)
        {
            // Each wider overload saves its extra flag and then falls through the narrower
            // overloads, which open the view and store the license type key.
            this.ForEndorsements = bEndorsements;
            return InitView(modal, nLicApplTypeKey, restrictResults, mustHaveLicType);
        }
        /// <summary>
        /// InspCode and InspDescription must be non-null. Each non-empty one becomes a Like
        /// condition, and when both are empty the view opens without a where list. The inspection
        /// is registered in CompList so that RemoveTypesWithoutAccess can read its license status.
        /// </summary>
        public Result InitView( bool modal, IInspection oInspection, bool restrictResults, string InspCode, string InspDescription, bool bEndorsements ) 
        {
            Result res = Result.Success;
            DBOperativeCollection wheres = new DBOperativeCollection();
            if(InspCode.Length > 0) {
                wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "InspectionType.Code", ComparisonOperator.Like, InspCode));
            }
            if(InspDescription.Length > 0) {
                wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "InspectionType.Description", ComparisonOperator.Like, InspDescription));
            }

            if (wheres.Count > 0)
            {
                res = this.InitView (modal, wheres);
            }
            else
            {
                res = this.InitView (modal);
            }
            this.ForEndorsements = bEndorsements;
            this.RestrictResults = restrictResults;
            VContext.Session[SessionApplTypeKey] = oInspection.LicenseApplication.LicenseType.LicenseTypeKey;
            CompList.Add(oInspection, m_Inspection);
            return res;
        } 
	
        #endregion  //Init views

        #region Search

        /// <summary>
        /// Builds the final where list from the incoming one, the session license type key, the
        /// optional process state key and the effective-date check, then runs the base search with
        /// it. Example: key 7, no process state and effective-only ticked give LicenseTypeKey = 7
        /// plus the two date groups.
        /// </summary>
        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result utRes = Welririx.Core.Result.Success;
            // 1 stands for no process state, so no process-state condition is added unless a
            // larger key was saved.
            int nProcessStateKey = 1;
            int nLicApplTypeKey = (int)this.VContext.Session[SessionApplTypeKey];

            if (this.GetStateValue("ProcessStateKey") != null)
            {
                nProcessStateKey = (int)this.GetStateValue("ProcessStateKey");
            }

            // A null list starts empty, so the fixed conditions below can still be added.
            if (wheres == null)
            {
                wheres = new DBOperativeCollection();
            }
            else if (wheres.Count > 0  &&  wheres[0].Value != null   &&  wheres[0].Value.ToString().Length == 0)
            {
                //we do not want to pass empty strings in as where conditions...
                wheres.RemoveAt(0);
            }
            else if (wheres.Count > 0)
            {
                // Otherwise the first condition is redirected to InspectionType.Code, whatever
                // column it was built for; only the first condition is examined in these branches.
                IDOperativeByCommonID idOperative = wheres[0] as  IDOperativeByCommonID;
                idOperative.QualifiedCommonID = "InspectionType.Code";
            }
  
            if (wheres != null)
            {
                // Keys of 1 or less add no license type condition, so types of every license type
                // are returned.
                if (nLicApplTypeKey > 1)
                {
                    wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "InspectionType.LicenseType.LicenseTypeKey", 
                        ComparisonOperator.Equal, nLicApplTypeKey));
                }

                if (nProcessStateKey > 1)
                {
                    wheres.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "InspectionType.AddOnProcessState.ProcessStateKey", 
                        ComparisonOperator.Equal, nProcessStateKey));
                }

                // If the checkbox is not found by its decorated name, the effective-date filter is
                // applied by default; otherwise its value must be a bool.
                string ObjName = GetDecoratedName("ckEffectiveOnly");
                if (ObjName == null || (bool)GetControlValue(ObjName))
                {
                    // Effective
                    string sQualifier = "CDR.BusinessLicense";
                    string sBase = "InspectionType";
                    DBOperativeCollection collEffective = new DBOperativeCollection();
                    // Each date group is nested with Union inside and And outside, matching an
                    // EffectiveDate that is null or not after today, and an ExpireDate that is
                    // null or after today. A type expiring today is therefore left out, while one
                    // taking effect today is included.
                    collEffective.Add(new IDOperativeByCommonID(sQualifier, sBase+".EffectiveDate", ComparisonOperator.IsNull,"null" ));
                    collEffective.Add(new IDOperativeByCommonID(sQualifier, sBase+".EffectiveDate", ComparisonOperator.LessEqual, ServerApplication.GetDateToday() ));
                    
                    wheres.Add(new IDOpNestCollection(collEffective, Welririx.Core.Data.Concatinator.Union, Welririx.Core.Data.Concatinator.And));
                  
                    DBOperativeCollection collExpireAddOn = new DBOperativeCollection();
                    collExpireAddOn.Add(new IDOperativeByCommonID(sQualifier, sBase+".ExpireDate", ComparisonOperator.IsNull,"null" ));
                    collExpireAddOn.Add(new IDOperativeByCommonID(sQualifier, sBase+".ExpireDate", ComparisonOperator.Greater, ServerApplication.GetDateToday() ));
                    wheres.Add(new IDOpNestCollection(collExpireAddOn, Welririx.Core.Data.Concatinator.Union, Welririx.Core.Data.Concatinator.And));
                }

                utRes = base.PerformSearch(wheres, substitute);
            }

            return utRes;
        }

        /// <summary>
        /// The session key is removed only when a session exists and holds it. The five state
        /// values are then cleared, so the next InitView starts with no saved flags or process
        /// state.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Remove session variables
            if (this.VContext.Session != null && this.VContext.Session[this.SessionApplTypeKey] != null) 
            {
                this.VContext.Session.Remove(SessionApplTypeKey);
            }

            base.CleanUpStateSettings ();
            base.ClearStateValue ("RestrictResults");
            base.ClearStateValue ("MustHaveLicenseType");
            base.ClearStateValue ("ProcessStateKey");
            base.ClearStateValue ("ForEndorsements");
            base.ClearStateValue ("ShowAllTypes");
        }


        /// <summary>
        /// Filters run in a set order before the base fills the grid. Access rights are checked
        /// first when RestrictResults is set, then all rows are cleared when a license type is
        /// required but the key is 1 or less, and the endorsement check runs only if the access
        /// step succeeded.
        /// </summary>
        protected override Result LoadGridData(Welririx.Core.Data.Paging.DataTablePager table, Welririx.UI.Web.Controls.GridState gridState)
        {
            Result retCode = Result.Success;
            
            if (this.RestrictResults)
            {
                //Remove any inspections types from the table that the user does not have access to update
                retCode += this.RemoveTypesWithoutAccess(ref table);
            }

            if (this.MustHaveLicenseType)
            {
                int type = (int)this.VContext.Session[this.SessionApplTypeKey];
                //if the license type key passed in was zero and we MUST have a license type, then do not add/create the 
                //inspection, clear the dataset and return back to the calling applet.
                if (type <= 1) 
                {
                    table.Rows.Clear();
                }
            }

            //Remove types whose endorsement use does not match the requested one
            if (retCode.IsSuccess) 
            {
                IInspectionType inspType = (IInspectionType)this.NewComponent("Welririx.CDR.BusinessLicense.InspectionType", this.CurrentUser);

                if (inspType != null) 
                {
                    ArrayList rowsThatDontBelongInView = new ArrayList(); 
                    foreach (DataRow row in table.Rows)
                    {
                        // One component is reused for every row, so it is cleared before each load
                        // to keep no values from the previous row. Each type is loaded by its code
                        // together with the session license type key.
                        inspType.Clear();
                        inspType.Code = row["INSPTYPE"].ToString();
                        inspType.LicenseType.LicenseTypeKey = (int)this.VContext.Session[this.SessionApplTypeKey];
                        inspType.LoadByID();

                        if (!this.ShowAllTypes)
                        {
                            // The nested checks remove a row only when its process state key is
                            // above 1 and exactly one of IsUsedForEndorsement and ForEndorsements
                            // is true. Example: an endorsement type is removed when
                            // ForEndorsements is false and kept when it is true. A type whose
                            // process state key is 1 is kept either way.
                            if (inspType.AddOnProcessState.ProcessStateKey > 1)
                            {
                                if (!inspType.AddOnProcessState.IsUsedForEndorsement || !this.ForEndorsements)
                                {
                                    if (inspType.AddOnProcessState.IsUsedForEndorsement || this.ForEndorsements)
                                    {
                                        rowsThatDontBelongInView.Add(row);
                                    }
                                }
                            }
                        }
                    }
                    
                    //Remove any unwanted types from the datatable
                    foreach (DataRow row in rowsThatDontBelongInView)
                    {
                        // Rows are removed only after the loop, so the collection is not changed
                        // while it is enumerated.
                        table.Rows.Remove(row);
                    }
                }
            }


            retCode += base.LoadGridData (table, gridState);
            return retCode;
        }

        #endregion //Search

        #region SupportMethods

        /// <summary>
        /// Removes rows for inspection types the user may not create on this license. Nothing is
        /// filtered when the license type component cannot be created, the session key is missing,
        /// or no inspection was registered in CompList by the IInspection overload of InitView.
        /// </summary>
        private Result RemoveTypesWithoutAccess(ref DataTablePager table)
        {
            Result retCode = Result.Success;
            ArrayList rowsThatDontBelongInView = new ArrayList();
            ILicenseType licenseType = (ILicenseType)this.NewComponent("Welririx.CDR.BusinessLicense.LicenseType");

            if ((licenseType != null) && (this.VContext.Session[this.SessionApplTypeKey] != null))
            {
                IInspection inspComponent = (IInspection)this.CompList.GetByID(m_Inspection);

                if (inspComponent != null)
                {
                    //Get the license type for this application
                    int type = (int)this.VContext.Session[this.SessionApplTypeKey];
                    // The key is loaded into the license type component only to get its name,
                    // which becomes one segment of the access path.
                    licenseType.LicenseTypeKey = type;
                    licenseType.LoadByKey();
                    string licenseTypeString = licenseType.LicenseType;


                    foreach (DataRow row in table.Rows)
                    {
                        //Build access path for given license type and inspection code
                        string inspTypeCode = (string)row["INSPTYPE"];
                        // Example: license type Retail and inspection code FIRE give CDR /
                        // Business License / Application Types / Retail / Inspection / FIRE /
                        // Create Inspection / Create Inspection.
                        string[] applAccessPath = new string[]{"CDR","Business License",
                                                    "Application Types",licenseTypeString, m_Inspection, inspTypeCode,
                                                    "Create Inspection", "Create Inspection"};

                        //Build access path for the license status
                        string[] licAccessPath = new string[]{"CDR","Business License","Status Codes", 
                                                    m_Inspection,"Create Inspection","Create", "Status",
                                                    inspComponent.LicenseApplication.BusinessLicenseStatus.Code};

                        //Check if user has access to use this inspection type
                        if (!this.CurrentUser.HasAccess(applAccessPath) && !this.CurrentUser.HasAccess(licAccessPath))
                        {
                            rowsThatDontBelongInView.Add(row);
                        }
                    }

                    //Remove rows that user does not have access to view inspection ifo
                    foreach (DataRow row in rowsThatDontBelongInView)
                    {
                        table.Rows.Remove(row);
                    }
                }
            }

            // Returns Success in every case, because filtering never reports an error.
            return retCode;
        }
        #endregion		
	}
}
