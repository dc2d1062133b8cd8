/*
 * Drives a modal popup for picking inspection result codes, narrowing the list to codes linked to
 * the filter groups of the caller's inspection type. SetDefaultValues registers three components
 * under fixed IDs: a single InspectionResult holding the search code and description, the
 * InspectionResults collection that gets filled, and the filter group collection. InitView copies
 * the caller's criteria into the search component, and the overload that takes inspections also
 * rebuilds the filter group list, before opening the window. LoadFilterCode reads all three
 * components, builds a query and refills the results. Deleting a grid row first asks
 * OnInspectionResultDelete whether any inspection records that code, and deletes only when none is
 * found.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.CDR;

namespace Welririx.CDR.BusinessLicense
{    
    public class LicenseInspectionResultCodePopupApplet : ChildVisualApplet
    {
		/// <summary>
		/// Both InitView overloads open this page, which sits under the applet's PagePath.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/LicenseInspectionResultCodePopup.aspx";
			}
		}
        /// <summary>
        /// DeleteGridRows shows this whenever the in-use lookup does not come back as a success
        /// with no data found.
        /// </summary>
        private const string CODEINUSE = "The result code cannot be deleted because it is currently in use.";
		/// <summary>
		/// The filter group list is registered under this component ID, and InitView and
		/// LoadFilterCode both look it up here.
		/// </summary>
		private const string filterGroup = "FilterGroupCollection";
		
        /// <summary>
        /// Appends _SOURCE to the context's instance ID, so each applet instance gets its own key.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }
		
		/// <summary>
		/// Deletion goes ahead only when the in-use lookup succeeds and reports no data found,
		/// meaning no inspection row carries the selected code. After the base delete, the result
		/// collection is reloaded. In every other case, including an error from the lookup, the
		/// grid is refreshed, the in-use message is shown and the lookup's result is returned.
		/// </summary>
		protected override Result DeleteGridRows(GridState gs, string comp)
		{
			Result result = Result.Success;
			result = OnInspectionResultDelete();

			IInspectionResultCollection inspectionResults;
            if (result.IsSuccess && result.IsNoDataFound)
			{
				result = base.DeleteGridRows(gs, comp);
				inspectionResults = (IInspectionResultCollection)CompList.GetByID(comp);
                // The reload's result is added to the delete result, so a failed reload shows up
                // in what the caller gets back.
                if (null != inspectionResults) result += inspectionResults.Load();
			}
			else
			{
				gs.Refresh(true);
				OpenMessageBox(CODEINUSE);
			}
			return result;
		}
		
		/// <summary>
		/// The components are registered only if base setup succeeded. Every later GetByID call for
		/// these IDs depends on this having run first.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			
			if(result.IsSuccess)
			{
				CompList.Add("Welririx.CDR.BusinessLicense.InspectionResult", "InspectionResult");
				CompList.Add("Welririx.CDR.BusinessLicense.InspectionResultCollection", "InspectionResults");
				CompList.Add("Welririx.CDR.BusinessLicense.FilterGroupCollection", filterGroup);
			}
			
			return result;
		}
		
        /// <summary>
        /// Runs the filter-code search once, using whatever criteria and filter groups the
        /// registered components hold at that moment.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            result += base.InitialLoad();
			
			IInspectionResult oResultCode=(IInspectionResult)CompList.GetByID("InspectionResult");
			
			result += LoadFilterCode(oResultCode);
			
            return result;            
        }
	
		/// <summary>
		/// Copies the code and description into the registered search component and opens a 600 by
		/// 536 window. The filter group list is left exactly as it was.
		/// </summary>
		public Result InitView(IInspectionResult oInspRes)
        {
            Result result = Result.Success;
      
            IsClean = true;

            if (result.IsSuccess)
            {
            	IInspectionResult oResultCode=(IInspectionResult)this.CompList.GetByID("InspectionResult");
            	
            	oResultCode.Code = oInspRes.Code;
            	oResultCode.Description = oInspRes.Description;
            	
            	result = OpenModalWindow(PageUrl, 600, 536, "Result Code Popup");            
            }
            return result;
        }
       
        /// <summary>
        /// Does the same as the single-argument overload, but first rebuilds the filter group list
        /// from the given inspections. It then opens a wider 800 by 536 window.
        /// </summary>
        public Result InitView(IInspectionResult oInspRes, IInspectionCollection objInspections)
        {
            Result result = Result.Success;
            
            IsClean = true;
      
            if (result.IsSuccess)
            {
            	IInspectionResult oResultCode=(IInspectionResult)this.CompList.GetByID("InspectionResult");
            	
            	oResultCode.Code = oInspRes.Code;
            	oResultCode.Description = oInspRes.Description;
            	
            	// If there are inspections being passed to us, we need to find all the filter groups
            	// referenced by the inspection type of those inspections.  Then we collect (by key)
            	// all the filter groups matching those keys into the list of filter groups in
            	// the FilterGroupCollection named session
            	
            	int inspTypeKey = 0;
            	// Set when a loaded group has ShowAllCode. That group overrides all others: the
            	// list is emptied at the end so that every code is shown.
            	bool clearGroups = false;
            	// Set when the inspection type has no filter groups of the inspection-results
            	// type. The list is emptied in that case too.
            	bool noFilterGroups = false;
            	IInspectionType currentInspectionType = null;
            	IFilterGroup tempFilterGroup = null;
            	IFilterGroupCollection filterGroups 
            		= (IFilterGroupCollection)CompList.GetByID(filterGroup);
            	// Scratch collection that only gathers the distinct inspection types of the passed
            	// inspections. It is emptied again if the inspections span more than one type.
            	IInspectionTypeCollection inspectionTypes = (IInspectionTypeCollection)
            		NewComponent("Welririx.CDR.BusinessLicense.InspectionTypeCollection", CurrentUser.UserInfo);
            	if (null != filterGroups && null != inspectionTypes)
            	{
	            	foreach (IInspection inspection in objInspections)
	            	{
	            		// Types whose key is 1 or less are skipped. They neither count toward the
	            		// one-type limit nor contribute filter groups.
	            		inspTypeKey = Converter.CastToInt(inspection.InspectionType.InspectionTypeKey);
	            		
	            		// Only do this for non-blank inspection types
	            		if (inspTypeKey > 1)
	            		{
			            	// A match means this type is already collected, so the same type is
			            	// never added twice.
			            	inspectionTypes.FindByKey(inspTypeKey,ref
			               		                  currentInspectionType);
			               	            		
			            	// if the InspectionType doesn't exist yet, add it to the
			            	// inspectionTypes collection
			            	if (null == currentInspectionType)
			               		inspectionTypes.Add(inspection.InspectionType);
			            	
			            	// If we've picked up more than one inspection type, we must cease and desist
			            	if (inspectionTypes.Count > 1)
			            	{
			            		// Example: inspections of types 5, 5 and 7 stop at the 7. The
			            		// types are cleared, so the loop below runs zero times and the
			            		// filter group list stays empty after its Clear. LoadFilterCode
			            		// then lists all codes.
			            		inspectionTypes.Clear();
			            		break;
			            	}
	            		}
	            	}
	            	
	            	// If we've only found one inspection type, we can continue and get the filter
	            	// groups for that inspection type
	            	filterGroups.Clear();
	            	
	            	// We will have at most one inspection type in this collection
	            	foreach (IInspectionType thisInspectionType in inspectionTypes)
	            	{
						// Matches groups of the inspection-results group type that are also linked
						// to this inspection type.
						DBOperativeCollection andFieldQuery 
							= new DBOperativeCollection();
						IFilterGroupCollection tempFilterGroups = (IFilterGroupCollection)
		            		NewComponent("Welririx.CDR.BusinessLicense.FilterGroupCollection", CurrentUser.UserInfo);
		            
		            	if (null != filterGroups && null != tempFilterGroups)
		            	{
		            		// First we need to get a list of all filter code groups for this inspection type
		            		andFieldQuery.Add(new IDOperativeByCommonID("CDR.BusinessLicense","FilterGroup.GroupType",
		            			ComparisonOperator.EQ,CDRFilterCodeGroupType.InspectionResults));
		            		andFieldQuery.Add(new IDOperativeByCommonID("CDR.BusinessLicense","FilterGroup.InspectionTypeLinks.InspectionType",
		            			ComparisonOperator.EQ,thisInspectionType.InspectionTypeKey));
		            		// The load's result is accumulated. An empty load sets noFilterGroups
		            		// and leaves the loop.
		            		result += tempFilterGroups.Load(andFieldQuery);
		            		
		            		if (tempFilterGroups.Count == 0)
		            		{
		            			noFilterGroups = true;
		            			break;
		            		}
		            		
		            		// Add each group that is not yet in the "FilterGroupCollection"
		            		foreach (IFilterGroup group in tempFilterGroups)
		            		{
		            			// One of the groups returned has ShowAllCodes set to true; we should 
		            			// therefore clear our list of all filter groups we've found thus far, 
		            			// and break.  We're going to show all the codes.
		            			if (group.ShowAllCode)
		            			{
		            				// One ShowAllCode group wins even over groups already added,
		            				// because the whole list is cleared further down.
		            				clearGroups = true;
		            				break;
		            			}
		            			else
		            			{
		                    		// A group is added only when its key is not already in the
		                    		// list, so the list holds no duplicates.
		                    		filterGroups.FindByKey(group.FilterGroupKey,ref 
		                    		                       tempFilterGroup);
		            			
		                    		if (null == tempFilterGroup) 
		                    			result += filterGroups.Add(group);		            			
		            			}
		            		}
		            		
		            		// One of the groups returned has ShowAllCodes set to true; we should 
		            		// therefore clear our list of all filter groups we've found thus far, 
		            		// and break.  We're going to show all the codes.
		            		if (clearGroups) break;
		            	}
	            	}
				
		            // Emptying the list here sends LoadFilterCode down its no-groups path, which
		            // searches every inspection result code.
		            if (clearGroups || noFilterGroups)
	            	{
	                    result += filterGroups.Clear();
	            	}
	            }
            }
            
            
            // The window opens whether or not the filter groups loaded.
            result = OpenModalWindow(PageUrl, 800, 536, "Result Code Popup");            
            
            return result;
        }
        
        /// <summary>
        /// Blanks every stored control value whose key ends with ebResultCode or ebCodeDesc,
        /// whatever prefix the key carries. Keys are collected first and changed afterwards, so the
        /// dictionary is never modified while it is being enumerated. The method stops at the first
        /// failed set and returns that result; with no matching keys it returns success.
        /// </summary>
        public Result OnClearSearchCriteria()
        {
            Result result = Result.Success;
            
			System.Collections.IDictionaryEnumerator en = 
				VContext.ControlValues.GetEnumerator();
			
			System.Collections.ArrayList removalList = new System.Collections.ArrayList();
			
			while(en.MoveNext())
			{
				if(en.Key.ToString().EndsWith("ebResultCode") ||
				   en.Key.ToString().EndsWith("ebCodeDesc"))
					removalList.Add(en.Key.ToString());
			}
			
			foreach(object item in removalList)
			{
				if(((string)item).Length>0)
					result = SetControlValue((string)item, "");
				
				if(!result.IsSuccess)
					break;
			}
			
			return result;
        }
        
        /// <summary>
        /// Reruns the search with the criteria the search component now holds. If that component is
        /// not registered, it returns success without searching.
        /// </summary>
        public Result OnInspectionResultSearch()
        {
            Result result = Result.Success;
            
            IInspectionResult lResultCode = (IInspectionResult)
            	CompList.GetByID("InspectionResult");
			
            if(lResultCode!=null)
            {            	
				result = LoadFilterCode(lResultCode);
			}
            
            return result;
        }
        
        /// <summary>
        /// Closes the popup and hands back the grid state only when at least one row is selected.
        /// With no selection or no grid state, the popup stays open and success is returned.
        /// </summary>
        public Result OnInspectionResultSelect()
        {
        	Result   result = Result.Success;
        	
			//Name of the grid
			string strControlId = "gInspResult";
			
			if(strControlId != null)
			{
				GridState gridStateTemp = GetControlValue(strControlId) as GridState;
		
				if(gridStateTemp != null)
				{
					if(gridStateTemp.SelectedRows.Count > 0)
					{
						this.CloseModalView(gridStateTemp);	
					}
				}
			}
            
            return result;
        }
        
        public void OnInspectionResultClose()
        {			
			CloseModalView();
        }
        
        /// <summary>
        /// Clears and refills the InspectionResults collection, then refreshes the grid if it
        /// exists. It does nothing if either collection is missing. With filter groups, it searches
        /// group links whose group name matches any of the groups. With none, it searches the
        /// result table directly. A code or description is added as a LIKE condition only when it
        /// is non-blank. When the effective-only box is checked, or has no decorated name, a code
        /// must be in effect: effective date null or not later than now, and expire date null or
        /// later than now.
        /// </summary>
        private Result LoadFilterCode(IInspectionResult objInsResult)
        {
        	Result result = Result.Success;
        	
            IInspectionResultCollection inspResults = 
            	(IInspectionResultCollection)CompList.GetByID("InspectionResults");
			
			IFilterGroupCollection cdrCodeGroup = 
				(IFilterGroupCollection)CompList.GetByID(filterGroup);
			
			DBOperativeCollection andFieldQuery = new DBOperativeCollection();
      
            if(result.IsSuccess && cdrCodeGroup != null && inspResults != null)
            {
            	if (result.IsSuccess)
            	{
            		inspResults.Clear();
            		
            		// The grid is fetched before loading so it can be refreshed once the
            		// collection is refilled.
            		GridState gInspResult = (GridState)GetControlValueContaining("gInspResult");
                    
            		if (cdrCodeGroup.Count > 0)
                    {
                		string component = "InspectionResultGroupLink";
                		string ir = "InspectionResult";
	                    
	                    if(inspResults!=null)
	                    {
							DBOperativeCollection orFieldQuery = new DBOperativeCollection();

							IInspectionResultGroupLinkCollection irgLinkCollection =
								(IInspectionResultGroupLinkCollection)NewComponent("Welririx.CDR.BusinessLicense.InspectionResultGroupLinkCollection",CurrentUser);
							orFieldQuery = new DBOperativeCollection();
							// Adds one name condition per group. The nesting below joins them with
							// OR and attaches the whole set as a single AND term. For groups A and
							// B this reads as (name = A or name = B).
							foreach (IFilterGroup filterGroupObj in cdrCodeGroup)
							{
								//a1.b.c = d
								orFieldQuery.Add(	new IDOperativeByCommonID("CDR.BusinessLicense", component + ".FilterGroup.Name", 
									ComparisonOperator.EQ,filterGroupObj.Name));
							}
							andFieldQuery.Add(new IDOpNestCollection(orFieldQuery,Concatinator.AND,Concatinator.OR));
							
							//if objInsResult.Code is not null or empty string or blank
							if(objInsResult!=null && objInsResult.Code.Length > 0 && !objInsResult.Code.Equals(" "))
							{
								//a1.b.c.d like XXXX
								andFieldQuery.Add(	new IDOperativeByCommonID("CDR.BusinessLicense", component + "." 
									+ ir + ".Code", ComparisonOperator.LIKE, objInsResult.Code));
							}
							
							// A description that is a single space counts as blank, the same as in
							// the code check above.
							if(objInsResult.Description!=null && objInsResult.Description.Length>0 && !objInsResult.Description.Equals(" "))
							{
								andFieldQuery.Add(	new IDOperativeByCommonID("CDR.BusinessLicense", component + "." 
														+ ir + ".Description", ComparisonOperator.LIKE, objInsResult.Description));
							}
							
							// Add in the rest of our conditions - effective and expire dates, as
							// appropriate
							String effOnlyTag = GetDecoratedName("ckEffectiveOnly");
							
							// Dates are filtered when the checkbox is checked or has no decorated
							// name. This branch compares against today's date.
							if (null == effOnlyTag ||
							    (bool)GetControlValue(effOnlyTag))
							{

								DBOperativeCollection ianddateQuery = new DBOperativeCollection();

								//Build query for (EffectiveDate is Null or EffectiveDate <= Today(new datetime()))
								//Its like ((a1.b.c.EffectiveDate is null) or a1.b.c.EffectiveDate <= XXXXXX)
								ianddateQuery.Add(	new IDOperativeByCommonID("CDR.BusinessLicense",component + "." 
													+ ir + ".EffectiveDate",ComparisonOperator.NULL,"null"));
								ianddateQuery.Add(	new IDOperativeByCommonID("CDR.BusinessLicense",component + "." 
													+ ir + ".EffectiveDate",ComparisonOperator.LTE,ServerApplication.GetDateToday()));
								// Each date pair is wrapped so its two alternatives are ORed and
								// the pair is ANDed with the rest. Example: a code passes if its
								// EffectiveDate is null, and also if it equals today.
								andFieldQuery.Add(new IDOpNestCollection(ianddateQuery, Concatinator.AND,Concatinator.OR));


								//Expire date
								DBOperativeCollection iexpdateQuery  = new DBOperativeCollection();

								//Build query for (Expire date is Null or Expire date is after Today(new datetime()))
								//Its like ((a1.b.c.d.ExpireDate is null) or (a1.b.c.ExpireDate > XXXXXX))
								iexpdateQuery.Add(	new IDOperativeByCommonID("CDR.BusinessLicense",component + "." 
													+ ir + ".ExpireDate",ComparisonOperator.NULL,"null"));
								iexpdateQuery.Add(	new IDOperativeByCommonID("CDR.BusinessLicense",component + "." 
													+ ir + ".ExpireDate",ComparisonOperator.GT,ServerApplication.GetDateToday()));
								andFieldQuery.Add(new IDOpNestCollection(iexpdateQuery, Concatinator.AND,Concatinator.OR));
							}
							
							// The per-link loads below add their results onto this one.
							result = irgLinkCollection.Load(andFieldQuery);//load the result group links
							
							IInspectionResult existItem = null;
							// Each link gives a fresh InspectionResult loaded by its code. A code
							// linked to several matching groups comes up once per link, so
							// FindByKey keeps it in the list only once.
							foreach (IInspectionResultGroupLink link in irgLinkCollection)
							{
								IInspectionResult insRes = (IInspectionResult)NewComponent("Welririx.CDR.BusinessLicense.InspectionResult", CurrentUser);
								insRes.Code = link.InspectionResult.Code;
								result += insRes.LoadByKey();
	                            
								// A link whose code fails to load, or loads no row, adds nothing
								// to the list.
								if(result.IsSuccess && !result.IsNoDataFound)
								{
									inspResults.FindByKey(insRes.Code,ref existItem);
									
									if(existItem == null)
									{
										result = inspResults.Add(insRes);
									}
								}
							}
	                    }
                    }
                    else
                    {
            			// With no filter groups, every code is a candidate. The search goes
            			// straight to the LICINSPRESULT table, using the same code, description
            			// and in-effect conditions.
            			DBOperativeCollection noFilterGroupsQuery = new DBOperativeCollection();
            			noFilterGroupsQuery.Add(new IDOperative("CDR.BusinessLicense", "LICINSPRESULT"));

						if(objInsResult != null && objInsResult.Code.Length > 0 && !objInsResult.Code.Equals(" "))
						{
							andFieldQuery.Add(new IDOperativeByCommonID("CDR.BusinessLicense","InspectionResult.Code",ComparisonOperator.LIKE, objInsResult.Code));
						}
						if(objInsResult.Description != null && objInsResult.Description.Length > 0 && !objInsResult.Description.Equals(" "))
						{
							andFieldQuery.Add(new IDOperativeByCommonID("CDR.BusinessLicense","InspectionResult.Description",ComparisonOperator.LIKE, objInsResult.Description));
						}

						// This branch compares against the current date and time rather than
						// today's date.
						String effOnlyTag = GetDecoratedName("ckEffectiveOnly");
						if (null == effOnlyTag || (bool) GetControlValue(effOnlyTag))
						{
							DBOperativeCollection ianddateQuery = new DBOperativeCollection();
							ianddateQuery.Add(new IDOperativeByCommonID("CDR.BusinessLicense","InspectionResult.EffectiveDate",ComparisonOperator.NULL, "null"));
							ianddateQuery.Add(new IDOperativeByCommonID("CDR.BusinessLicense","InspectionResult.EffectiveDate",ComparisonOperator.LTE,ServerApplication.GetDateNow()));
							andFieldQuery.Add(new IDOpNestCollection(ianddateQuery, Concatinator.AND,Concatinator.OR));
							DBOperativeCollection iexpdateQuery = new DBOperativeCollection();
							iexpdateQuery.Add(new IDOperativeByCommonID("CDR.BusinessLicense","InspectionResult.ExpireDate",ComparisonOperator.NULL, "null"));
							iexpdateQuery.Add(new IDOperativeByCommonID("CDR.BusinessLicense","InspectionResult.ExpireDate",ComparisonOperator.GT,ServerApplication.GetDateNow()));
							andFieldQuery.Add(new IDOpNestCollection(iexpdateQuery, Concatinator.AND,Concatinator.OR));
						}
						
						DBOperativeCollection insreqddat = new DBOperativeCollection();
						insreqddat.Add(new IDOperativeByCommonID("CDR.BusinessLicense",
							"InspectionResult.Code"));
						
						result = inspResults.Load(noFilterGroupsQuery,andFieldQuery,insreqddat);
                    }
	            
	            	// Refreshing makes the grid show the collection as it was just refilled.
	            	if(gInspResult != null)
	            	{
	                	gInspResult.Refresh(true);
	            	}
            	}
            }
            
           return result;            
        }
        
        /// <summary>
        /// Checks whether any inspection records the code being deleted. It loads LICINSP rows
        /// whose RESULT equals the grid's first deleted key, and DeleteGridRows reads no data found
        /// as "not in use". With no grid or no deleted keys, it returns an Error severity result
        /// with code 100. A blank or single-space key skips the query and returns success.
        /// </summary>
        public Result OnInspectionResultDelete()
        {
        	Result result = Result.Success;
        	
            GridState gs = (GridState)GetControlValueContaining("gInspResult");
            if (null == gs || gs.DeletedKeys.Count == 0)
            {
	            return new Result(100,ResultSeverity.Error,
	            	"Could not find grid or grids deleted keys in control list");
            }
            
		    // Since there is only a single selection permitted, there will always be zero or
		    // one item in deleted keys.
		    string resultKey = (string)gs.DeletedKeys[0];
    			
		    if (resultKey != null && resultKey.Length > 0 && String.Compare(resultKey," ") != 0)
		    {
				IInspectionCollection inspCol = 
				    (IInspectionCollection)NewComponent("Welririx.CDR.BusinessLicense.InspectionCollection");
				if (null != inspCol)
				{
					DBOperativeCollection andFieldQuery = 
						new DBOperativeCollection();
					DBOperativeCollection orFieldQuery = 
						new DBOperativeCollection();
						
					if (null != andFieldQuery && null != orFieldQuery)
					{
						andFieldQuery.Add(new IDOperative("CDR.BusinessLicense", "LICINSP"));
						// Single quotes in the key are doubled before it goes inside the quoted
						// literal, so a key O'K becomes 'O''K'.
						orFieldQuery.Add(new IDOpFreeForm(" LICINSP.RESULT = '" + resultKey.Replace("'", "''") + "'"));

						result = inspCol.Load(andFieldQuery,orFieldQuery);
					}
				}
			}
			
			return result;
        }
    }
}
