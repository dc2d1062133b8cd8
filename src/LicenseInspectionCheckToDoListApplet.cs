/*
 * Builds a to-do list of inspections that are assigned to one employee, have an InspectionResult
 * equal to Moniker.BLANK, and have a license grace period that is either unset or later than
 * today. The host sets it up through InitializeToDoListGrid, which adds the columns and the first
 * data, and through UpdateToDoListGrid, which refills a GridState. The "Record Results" command
 * reaches OnRecordResult. That opens a child applet, and when it closes the list reloads through
 * ReloadInspection2, ReloadInspection, LoadNotResolvedInspection and ReturnDataTable. The grid ids
 * and the inspector are kept in applet state between requests and are cleared together in
 * CleanUpStateSettings.
 */
using System;
using System.Collections.Specialized;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Data.Select;
using Welririx.Core.Data.Grouping;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Core.Search;
using Welririx.Core.SystemConfig;

using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.PreDefined;

using Welririx.Property;

namespace Welririx.CDR.BusinessLicense
{
	/// <summary>
	/// Summary description for LicenseInspectionCheckToDoListApplet.
	/// </summary>
	public class LicenseInspectionCheckToDoListApplet : VisualApplet, IToDoList
	{
		/// <summary>
		/// Serves as both the CompList name of the default Inspection component and the page-item
		/// key in GetMainBusObjPageCollection.
		/// </summary>
		private const string m_INSP = "Inspection";

		private const string m_INSP_GRID_ID = "gBldgInspections";

		#region Properties
		/// <summary>
		/// Kept in applet state so the id survives across requests. It stays null until
		/// SetToDoListGridId runs, and in that case LoadDataTableToGridState falls back to the
		/// "GridID" state value.
		/// </summary>
		private string m_DispGridId
		{
			get
			{
				return GetStateValue(m_INSP_GRID_ID) as string;
			}
			set
			{
				SaveStateValue(m_INSP_GRID_ID, value);
			}
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Resets CompList to one new Inspection whose AssignedTo is the current user's employee.
		/// Each step runs only if the previous Result succeeded. An exception is shown in an error
		/// box, and the Result reached so far is returned.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result r = Result.Success;
			try
			{
				r = base.SetDefaultValues();
				if (r.IsSuccess)
				{
					r = CompList.Clear();
					if (r.IsSuccess)
					{
						// If the factory returns null, CompList is left empty and the method still
						// returns the successful Result.
						IInspection oInsp = (IInspection)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Inspection", null, CurrentUser);
						if (oInsp != null)
						{
							oInsp.AssignedTo.EmployeeID = CurrentUser.Employee.EmployeeID;

							CompList.Add(oInsp, m_INSP);
						}
					}
				}

			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return r;
		}
		/// <summary>
		/// Removes every state value this applet saves, so a later use does not start with a stale
		/// grid id or inspector.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue(m_INSP_GRID_ID);

			ClearStateValue("CurrentPage");
			ClearStateValue("InspectorID");
			ClearStateValue("GridID");
		}
		#endregion

		#region Public
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();

			BusObjPageItem oItem = new BusObjPageItem("LicenseInspectionCheckToDoList.aspx", "Welririx.CDR.BusinessLicense", m_INSP);
			BusObjColl.Add(oItem);

			return Result.Success;
		}

		/// <summary>
		/// No view setup is needed here, and the key is ignored.
		/// </summary>
		public Result InitView(object key)
		{
			return Result.Success;
		}

		/// <summary>
		/// The grid's selected key is the APBLDGINSPKEY value set as KeyColumn in
		/// InitializeToDoListGrid, and it is cast straight to int. Only a key above 1 opens the
		/// record-results child applet; any other key returns Success with nothing opened.
		/// </summary>
		public Result OnRecordResult(string sGridId)
		{
			Result r = Result.Success;

			GridState oGridState = GetControlValue(sGridId) as GridState;
			int iInspKey = 0;
			object key = oGridState.SelectedKey;

			if (key != null)
			{
				iInspKey = (int)key;
			}

			if (iInspKey > 1)
			{
				// ReloadInspection2 runs when the child applet closes, so the list drops
				// inspections that now have a result.
				CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet", new EventDelegate(ReloadInspection2), iInspKey);

			}

			return r;
		}

		/// <summary>
		/// Refills the GridState with the given user's matching inspections. gridId and parameters
		/// are not read.
		/// </summary>
		public Result UpdateToDoListGrid(string gridId,
			GridState gstate,
			IAccessUser user,
			StringDictionary parameters)
		{
			DataTablePager oTable = null;

			ReturnDataTable(user.Employee.EmployeeID, out oTable);

			gstate.AddData(oTable, false);

			return Result.Success;
		}

		public Result SetToDoListGridId(string gridId)
		{
			m_DispGridId = gridId;
			return Result.Success;
		}

		/// <summary>
		/// Clears and rebuilds nine columns, records the grid id and inspector in state, and adds
		/// the first data. Rows are sorted by scheduled date and only one row can be selected at a
		/// time, because OnRecordResult reads a single SelectedKey.
		/// </summary>
		public Result InitializeToDoListGrid(Grid grid, IAccessUser user, StringDictionary parameters)
		{
			Grid oGrid = grid;
			oGrid.Columns.Clear();
			oGrid.UseBindForId = true;
			oGrid.MultiSelect = false;
			oGrid.SortColumn = "SCHEDDTTM";

			// LoadDataTableToGridState uses this id when no display grid id has been saved.
			SaveStateValue("GridID", grid.ID);

			string sEmpID = user.Employee.EmployeeID;

			SaveStateValue("InspectorID", sEmpID);

			DataTablePager oTable = null;

			ReturnDataTable(user.Employee.EmployeeID, out oTable);

			GridColumn oCol;
			
			// The third argument of each column is the same common ID that ReturnDataTable
			// selects, which is how a column is tied to its data field.
			oCol = new GridColumn("APBLDGINSPKEY", "Inspection #", "Inspection.InspectionKey");
			oCol.DataType = DataType.Int;
			oCol.ZoomColumn = "APBLDGINSPKEY";
			oCol.DecimalPlaces = 0;
			oCol.Moniker = "Welririx.CDR.BusinessLicense.Inspection";
			oCol.Zoom = "Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet";
			oGrid.Columns.Add(oCol);

			oCol = new GridColumn("ADDRKEY", "Address", "Inspection.LicenseApplication.Address");
			// The address column is filled from the address columns that the address component
			// adds to the query in ReturnDataTable.
			oCol.SourceMoniker = "Welririx.Property.AddressColumnsApplet";
			oCol.SourceMode = "Compact";
			oCol.Moniker = "Welririx.CDR.BusinessLicense.Inspection";
			oGrid.Columns.Add(oCol);

			oCol = new GridColumn("LOC", "Location", "Inspection.Location");
			oCol.Moniker = "Welririx.CDR.BusinessLicense.Inspection";
			oGrid.Columns.Add(oCol);

			oCol = new GridColumn("INSPTYPE", "Inspection Type", "Inspection.InspectionType.Code");
			oCol.Moniker = "Welririx.CDR.BusinessLicense.Inspection";
			oGrid.Columns.Add(oCol);

			oCol = new GridColumn("TYPENO", "Inspection Type #", "Inspection.InspectionTypeNumber");
			oCol.Moniker = "Welririx.CDR.BusinessLicense.Inspection";
			oGrid.Columns.Add(oCol);

			oCol = new GridColumn("SCHEDDTTM", "Scheduled On", "Inspection.ScheduledDateTime");
			oCol.Moniker = "Welririx.CDR.BusinessLicense.Inspection";
			oGrid.Columns.Add(oCol);

			oCol = new GridColumn("APNO", "License #", "Inspection.LicenseApplication.LicenseNumber");
			// Zooming on the license number passes the key held in the hidden APBLDGKEY column,
			// not this column's own value.
			oCol.ZoomColumn = "APBLDGKEY";
			oCol.Zoom = "Welririx.CDR.BusinessLicense.LicApplicationViewerApplet";
			oCol.Moniker = "Welririx.CDR.BusinessLicense.Inspection";
			oGrid.Columns.Add(oCol);

			oCol = new GridColumn("APTYPE", "Application Type", "Inspection.LicenseApplication.LicenseType.LicenseType");
			oCol.Moniker = "Welririx.CDR.BusinessLicense.Inspection";
			oGrid.Columns.Add(oCol);

			// Hidden at all times. It exists only to carry the license key used by the License #
			// zoom.
			oCol = new GridColumn("APBLDGKEY", "", "Inspection.LicenseApplication.LicenseKey");
			oCol.HideAlways = true;
			oCol.Moniker = "Welririx.CDR.BusinessLicense.Inspection";
			oGrid.Columns.Add(oCol);

			oGrid.KeyColumn = "APBLDGINSPKEY";

			oGrid.AddData(oTable);

			return Result.Success;
		}

		public Result PopulateToDoListActionCommands(MenuCommandCollection commands)
		{

			// The command name must match the public OnRecordResult method for the action to be
			// routed to it.
			commands.Add(new MenuCommand("Record Results", "OnRecordResult"));

			return Result.Success;
		}

		// Do not Delete Function
		public Result OnValidate()
		{
			return Result.Success;
		}
		/// <summary>
		/// Reloads for the employee ID typed into the ebInspector control. When that control has no
		/// value, a null ID is passed, and LoadNotResolvedInspection then uses the current user.
		/// </summary>
		public Result ReloadInspection()
		{
			Result r = Result.Success;
			try
			{
				object oInspector = GetControlValue("ebInspector");
				string sEmployeeID = null;
				if (oInspector != null)
				{
					sEmployeeID = oInspector.ToString();
				}
				r = LoadNotResolvedInspection(sEmployeeID);
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return r;
		}
		/// <summary>
		/// Gives the params-array signature that EventDelegate expects, and forwards to
		/// ReloadInspection.
		/// </summary>
		public Result ReloadInspection2(params object[] obj)
		{
			return ReloadInspection();
		}
		public Result InspectorPopupSearch()
		{
			// The popup's choice comes back through SystemPopupClosed, not through this method's
			// return value.
			return CallChildApplet("Welririx.Resources.InspectorPopupApplet", new EventDelegate(this.SystemPopupClosed), true, true, "Welririx.Resources.Employee", "Employee.EmployeeID", 1, false);
		}
		#endregion

		#region Non-Serviceable
		/// <summary>
		/// On the view page the live Grid control found by id is filled. Elsewhere, the GridState
		/// stored under that id is filled.
		/// </summary>
		private Result LoadNotResolvedInspection(string sEmployeeID)
		{
			Result r = Result.Success;
			try
			{
				bool bInViewPage = InViewPage;
				DataTablePager oTable = null;

				if (sEmployeeID == null)
				{
					sEmployeeID = CurrentUser.Employee.EmployeeID;
				}
				r = ReturnDataTable(sEmployeeID, out oTable);

				if(r.IsSuccess)
				{
					if (bInViewPage)
					{
						r = LoadDataTableToGrid(oTable, m_DispGridId);
					}
					else
					{
						r = LoadDataTableToGridState(oTable, m_DispGridId);
					}
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return r;
		}
		private Result LoadDataTableToGrid(DataTablePager table, string sGridName)
		{
			Result r = Result.Success;
			try
			{
				Grid oGrid = (Grid)FindControl(sGridName);
				// If either the table or the grid control is missing, an error Result is returned
				// instead of an exception being thrown.
				if (table != null && oGrid != null)
				{
					r = oGrid.AddData(table);
				}
				else
				{
					r = new Result(32004L, ResultSeverity.Error, "Invalid data table or grid found while loading search results.");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return r;
		}
		private Result LoadDataTableToGridState(DataTablePager table, string sGridName)
		{
			Result r = Result.Success;
			try
			{
				// With no saved display grid id, the id recorded by InitializeToDoListGrid is used
				// instead.
				if (sGridName == null)
				{
					sGridName = (string)GetStateValue("GridID");
				}
				GridState oGrid = GetControlValue(sGridName) as GridState;
				if (table != null && oGrid != null)
				{
					r = oGrid.AddData(table);
				}
				else
				{
					r = new Result(32004L, ResultSeverity.Error, "Invalid data table or grid found while loading search results.");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return r;
		}

		/// <summary>
		/// Builds the selected columns and the conditions, then a schema, and runs the select. dt
		/// stays null unless every step succeeds. A failing schema step returns at once, and an
		/// exception is shown in an error box.
		/// </summary>
		private Result ReturnDataTable(string sEmployeeID, out DataTablePager dt)
		{
			Result r = Result.Success;
			dt = null;
			try
			{
				DBOperativeCollection oParamterCollection = new DBOperativeCollection();

				//Column Name from Paremeter Custom Column
				oParamterCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.InspectionKey"));
				oParamterCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.InspectionType.Code"));
				oParamterCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.InspectionTypeNumber"));
				oParamterCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.LicenseApplication.LicenseNumber"));
				oParamterCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.LicenseApplication.LicenseType.LicenseType"));
				oParamterCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.ScheduledDateTime"));
				oParamterCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.Location"));
				oParamterCollection.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.LicenseApplication.LicenseKey"));

				//Get Parameter Custom Column
				IAddress oAddr = (IAddress)
					ServerApplication.NewComponent("Welririx.Property.Address", null, CurrentUser);
				// Appends the address component's own columns for the license application's
				// address to the same parameter collection.
				r = oAddr.GetSearchParams("CDR.BusinessLicense", "Inspection.LicenseApplication.Address", oParamterCollection, null, null, false, false);

				//Get Inspector Collection
				DBOperativeCollection oConditionCollActual = new DBOperativeCollection();
				// These two conditions are combined with the grace-period group below to make the
				// full filter.
				oConditionCollActual.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.AssignedTo", ComparisonOperator.EqualTo, sEmployeeID));
				oConditionCollActual.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.InspectionResult", ComparisonOperator.EqualTo, Moniker.BLANK));
				
				DBOperativeCollection oExpireCollActual = new DBOperativeCollection();
				
				
				// The two grace-period tests are joined by Or inside a nested group, and that
				// group is joined to the outer conditions by And. For example, if today is D, a
				// license whose grace period expires on D is left out because the comparison is
				// strict, while a license with no expiry date is kept.
				oExpireCollActual.Add((IInspection o) => o.LicenseApplication.GracePeriodExpireDate > ServerApplication.GetDateToday());
				
				oExpireCollActual.Add((IInspection o) => o.LicenseApplication.GracePeriodExpireDate == null);

				oConditionCollActual.Add(new IDOpNestCollection(oExpireCollActual, Concatinator.Or, Concatinator.And));
				//Select from IDOperative
				DataSource oDataSource = new DataSource();
				if(oDataSource != null)
				{
					SchemaLoader oSchemaLoader = ServerApplication.GetSchemaLoader(CurrentUser.GetProvider());
					CDBSchema oSchema = null;

					// The schema starts from the license application and grows with each Add call.
					// Each table named by the parameters and conditions must be in the schema
					// before Init runs.
					r = oSchemaLoader.GenerateSchemaByCommonID("CDR.BusinessLicense", "Inspection.LicenseApplication", ref oSchema);
					if (!r.IsSuccess)
					{
						return r;
					}
					r = oSchemaLoader.AddToSchemaByCommonID("CDR.BusinessLicense", "Inspection.LicenseApplication.LicenseType", ref oSchema);
					if (!r.IsSuccess)
					{
						return r;
					}
					r = oAddr.AddTablesToSchema(oSchemaLoader, "CDR.BusinessLicense", "Inspection.LicenseApplication.Address", ref oSchema);
					if (!r.IsSuccess)
					{
						return r;
					}
					r = oSchemaLoader.AddToSchemaByCommonID("CDR.BusinessLicense", "Inspection.InspectionType", ref oSchema);
					if (!r.IsSuccess)
					{
						return r;
					}
					r = oDataSource.Init(oSchema, CurrentUser.GetProvider());
					if(r.IsSuccess)
					{
						DataSetPager opager = null;
						r = oDataSource.Select_AsDataSetByCommonID(oParamterCollection, oConditionCollActual, out opager);
						if(r.IsSuccess)
						{
							// Only the first table of the paged data set is handed back.
							dt = opager.Tables[0];
						}
					}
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
