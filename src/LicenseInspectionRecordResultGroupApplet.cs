using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    #region Overview
    /// <OVERVIEW>
    ///     Records one result code, result date and comment on every inspection it is given: an
    ///     int[] from the record-result search, or the selected keys of the viewer's history grid.
    ///     Closes with CloseView(bool updated), which the search's OnUpdateGrid reads.
    /// </OVERVIEW>
    #endregion
    public class LicenseInspectionRecordResultGroupApplet : ChildVisualApplet
    {
        private const string m_KEYS = "InspectionKeys";
        private const string m_UPDATED = "Updated";
        private const string m_APP = "CDR.BusinessLicense";

        protected override string PageUrl
        {
            get { return PagePath + "/LicenseInspectionRecordResultGroup.aspx"; }
        }

        private ArrayList Keys
        {
            get { return (ArrayList)GetStateValue(m_KEYS) ?? new ArrayList(); }
        }

        /// <summary>An int[] (or one key) of inspections.</summary>
        public override Result InitView(object keys)
        {
            ArrayList list = new ArrayList();
            foreach (object key in (keys is string ? null : keys as IEnumerable) ?? new object[] { keys })
            {
                list.Add(Converter.CastToInt(key));
            }
            SaveStateValue(m_KEYS, list);
            SaveStateValue(m_UPDATED, false);
            return InitView();
        }

        /// <summary>The keys of a grid selection, passed as separate arguments.</summary>
        public Result InitView(object[] keys)
        {
            return InitView((object)keys);
        }

        /// <summary>Lists the inspections the result goes to.</summary>
        protected override Result InitialLoad()
        {
            Result res = base.InitialLoad();
            Grid grid = FindControl<Grid>("gdInspections");
            if (grid != null)
            {
                List<KeyValuePair<string, string>> cols = new List<KeyValuePair<string, string>>();
                foreach (GridColumn c in grid.Columns)
                {
                    cols.Add(new KeyValuePair<string, string>(c.Name, c.Bind));
                }
                DBOperativeCollection where = new DBOperativeCollection();
                where.Add(new IDOperativeByCommonID(m_APP, "Inspection.InspectionKey", ComparisonOperator.InArray, Keys));
                DataTablePager table;
                res += DataQuery.Select(m_APP, cols, where, out table);
                res += grid.AddData(table);
            }
            return res;
        }

        /// <summary>
        /// Records the result on each inspection whose type accepts the code; the others are named
        /// in a message and the window stays open. A code with a result action or a partial check
        /// needs the single record page's dialogs and is refused for all of them.
        /// </summary>
        public Result OnSave()
        {
            if (!ValidatePageControls())
            {
                return Result.Success;
            }
            string code = Converter.CastToString(GetControlValue("ebResult")).Trim();
            string comments = Converter.CastToString(GetControlValue("ebComments"));
            DateTime resultDate;
            if (!DateTime.TryParse(Converter.CastToString(GetControlValue("ebResultDate")), CultureInfo.InvariantCulture, DateTimeStyles.None, out resultDate))
            {
                resultDate = ServerApplication.GetDateNow();
            }
            IInspectionResult result = (IInspectionResult)NewComponent("Welririx.CDR.BusinessLicense.InspectionResult");
            result.Code = code;
            if (result.LoadByKey().IsSuccess && (result.ResultAction != LicenseInspectionResultAction.None || result.CheckForPartial))
            {
                return OpenMessageBox("Result " + code + " needs the dialogs of the Record Result page (re-inspection, compliance, partial check); record it there one inspection at a time.");
            }

            Result res = Result.Success;
            List<string> refused = new List<string>();
            foreach (int key in Keys)
            {
                IInspection inspection = (IInspection)NewComponent("Welririx.CDR.BusinessLicense.Inspection");
                inspection.InspectionKey = key;
                res = inspection.LoadByKey();
                if (res.HasFailed)
                {
                    break;
                }
                if (!CDRUtils.ValidateFilterCode(CDRProductFamily.LicenseProcessing, CDRFilterCodeGroupType.InspectionResult,
                    inspection.InspectionType.InspectionTypeKey, code, CurrentUser))
                {
                    refused.Add(key.ToString());
                    continue;
                }
                inspection.InspectionResult.Code = code;
                inspection.ResultDateTime = resultDate;
                if (comments.Trim().Length > 0)
                {
                    inspection.Comments = comments;
                }
                inspection.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                res = inspection.RecordInspectionResult();
                if (res.HasFailed)
                {
                    break;
                }
                SaveStateValue(m_UPDATED, true);
            }

            if (res.HasFailed || refused.Count == 0)
            {
                return res.HasFailed ? res : CloseView(true);
            }
            return OpenMessageBox("Result " + code + " is not valid for inspection(s) " + string.Join(", ", refused) + "; not recorded there.");
        }

        public Result OnClose()
        {
            return CloseView(GetStateValue(m_UPDATED) is bool b && b);
        }
    }
}
