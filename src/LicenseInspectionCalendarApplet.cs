/*
 * Feeds a calendar with licence inspections: the summary method counts inspections per day, and
 * the detail method yields one item per inspection. Both build the same filter and then load an
 * inspection collection component. The filter keeps inspections assigned to the given employees,
 * plus a single-space ID when unassigned ones are wanted. It also keeps only those scheduled from
 * midnight of the first day to 23:59:59 of the last, optionally only those whose result code is a
 * single space. OnZoom opens a viewer child applet whose closing asks the parent to refresh.
 * OnRescheduleItem checks the inspection type's schedule condition before saving a new time and
 * assignee.
 */
using Welririx.Core.AccessControl;
using System;
using Welririx.Core.Calendar;
using Welririx.Resources;
using Welririx.Core.Data;
using Welririx.Core.Configuration;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.UI.Web.Toolkit;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.EventArgs;
using System.Collections;
using Welririx.Core.Business;

namespace Welririx.CDR.BusinessLicense
{
    public class LicenseInspectionCalendarApplet : ContainedVisualApplet, ICalendarPopulator
    {
        public LicenseInspectionCalendarApplet()
            : base()
        {
        }

        /// <summary>
        /// InitView does no setup and always reports success; the calendar methods below do the
        /// work when called.
        /// </summary>
        public override Result InitView()
        {
            return Result.Success;
        }

        /// <summary>
        /// With an empty oEmployeeIds this returns Success and adds no items; a null array throws
        /// on Length. Results of Load and each LoadLocalString are combined into the returned
        /// result.
        /// </summary>
        public Result GetSummaryCalendarItems(ISummaryCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned)
        {
            Result result = Result.Success;
            string dayLabel = "InspectionMonthAssignedDisplay";

            if (oEmployeeIds.Length > 0)
            {
                ArrayList employeeIds = new ArrayList();
                foreach (string value in oEmployeeIds)
                {
                    employeeIds.Add(value);
                }
                if (showUnassigned)
                {
                    // A single-space ID is added so inspections whose assigned employee ID is a
                    // single space also match the InArray filter.
                    employeeIds.Add(" ");
                }

                IInspectionCollection inspections = (IInspectionCollection)NewComponent("Welririx.CDR.BusinessLicense.InspectionCollection");
                ((IReadOnlyComponent)inspections).Clear();
                DBOperativeCollection where = new DBOperativeCollection();
                where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.InArray, employeeIds));
                where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.ScheduledDateTime", ComparisonOperator.GreaterThanEqual, new DateTime(oItems.BeginRange.Year, oItems.BeginRange.Month, oItems.BeginRange.Day, 0, 0, 0)));
                where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.ScheduledDateTime", ComparisonOperator.LessThanEqual, new DateTime(oItems.EndRange.Year, oItems.EndRange.Month, oItems.EndRange.Day, 23, 59, 59)));
                if (!showCompleted)
                {
                    where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.InspectionResult.Code", ComparisonOperator.EqualTo, " "));
                }
                result += inspections.Load(where);
                if (result.IsSuccess && (inspections as ICollection).Count > 0)
                {
                    // Every day of the range, EndRange included, is counted. Each day rescans
                    // every inspection, so the cost is days times inspections.
                    for (DateTime day = oItems.BeginRange; day <= oItems.EndRange; day = day.AddDays(1.0))
                    {
                        int count = 0;
                        foreach (IInspection inspection in inspections)
                        {
                            // Only the calendar date is compared, so an inspection at 14:30 counts
                            // toward its day. Example: two inspections on day 3 and one on day 5
                            // of a range from day 3 to day 5 give items for day 3 with "2" and day
                            // 5 with "1"; day 4 gets none.
                            if (inspection.ScheduledDateTime.Date == day.Date)
                                count++;
                        }
                        if (count > 0)
                        {
                            // dayLabel is passed by ref and may come back as localized text, so it
                            // is reset to the resource key before each lookup; the count fills the
                            // string's single parameter.
                            dayLabel = "InspectionMonthAssignedDisplay";
                            result += LoadLocalString(ref dayLabel, dayLabel, new string[1]
                            {
                                count.ToString()
                            });
                            oItems.Add(new SummaryCalendarItem(day, dayLabel));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same empty-array handling and filter as the summary method. A null component
        /// from NewComponent is also checked here and yields an empty, successful result.
        /// </summary>
        public Result GetDetailCalendarItems(IDetailCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned)
        {
            Result result = Result.Success;
            string itemType = "InspectionAssignedDailyType";
            string itemDesc = "InspectionAssignedDailyDesc";
            if (oEmployeeIds.Length > 0)
            {
                ArrayList employeeIds = new ArrayList();
                foreach (string value in oEmployeeIds)
                {
                    employeeIds.Add(value);
                }
                if (showUnassigned)
                {
                    employeeIds.Add(" ");
                }
                IInspectionCollection inspections = (IInspectionCollection)NewComponent("Welririx.CDR.BusinessLicense.InspectionCollection");
                if (inspections != null)
                {
                    ((IReadOnlyComponent)inspections).Clear();
                    DBOperativeCollection where = new DBOperativeCollection();
                    where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.ScheduledDateTime", ComparisonOperator.GreaterThanEqual, new DateTime(oItems.BeginRange.Year, oItems.BeginRange.Month, oItems.BeginRange.Day, 0, 0, 0)));
                    where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.ScheduledDateTime", ComparisonOperator.LessThanEqual, new DateTime(oItems.EndRange.Year, oItems.EndRange.Month, oItems.EndRange.Day, 23, 59, 59)));
                    where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.InArray, employeeIds));
                    if (!showCompleted)
                    {
                        where.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "Inspection.InspectionResult.Code", ComparisonOperator.EqualTo, " "));
                    }
                    result += inspections.Load(where);
                    if (result.IsSuccess && (inspections as ICollection).Count > 0)
                    {
                        foreach (IInspection inspection in inspections)
                        {
                            // The keys are reset on each pass because the ref calls below may
                            // replace them with localized text.
                            itemType = "InspectionAssignedDailyType";
                            itemDesc = "InspectionAssignedDailyDesc";

                            LoadLocalString(ref itemType, itemType, new string[0]);
                            LoadLocalString(ref itemDesc, itemDesc, new string[1]
                            {
                                inspection.InspectionType.Code
                            });

                            // Each item takes the inspection key as its ID, the scheduled time as
                            // both start and end, and the assigned employee ID, and carries the
                            // inspection object itself.
                            oItems.Add(new DetailCalendarItem(inspection.InspectionKey.ToString(), inspection.ScheduledDateTime, inspection.ScheduledDateTime, itemType, inspection.AssignedTo.EmployeeID, itemDesc, inspection));
                        }
                        // The label passed here is whatever itemType holds after the last inspection.
                        oItems.SetCanReschedule(true, itemType);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// sKey is converted to an int inspection key for the viewer applet, which is handed
        /// ViewerClosed as its delegate.
        /// </summary>
        public Result OnZoom(string sKey)
        {
            Result result = Result.Success;
            result += CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet", new EventDelegate(this.ViewerClosed), Converter.CastToInt(sKey), true);
            return result;
        }

        public Result ViewerClosed(params object[] returnValues)
        {
            // Asks the parent applet to run its RefreshForChild handler with no arguments.
            return CallParentDelegate("RefreshForChild", new object[0]);
        }

        public Result OnRescheduleItem(string key, string empid, DateTime startDate, IDetailCalendarItemCollection items)
        {
            Result result = Result.Success;
            IInspection inspection = (IInspection)NewComponent("Welririx.CDR.BusinessLicense.Inspection");
            // int.Parse throws on a non-numeric key rather than returning a failed Result.
            inspection.InspectionKey = int.Parse(key);
            result = inspection.LoadByKey();
            if (result.IsSuccess)
            {
                object retVal;
                // The new start is set before the condition handler runs, so the handler sees the
                // proposed time; nothing is stored unless the Update below runs.
                inspection.ScheduledDateTime = startDate;
                // Runs the type's schedule-condition handler with the licence application and the
                // inspection (at its new start) as arguments.
                result = ServerApplication.InvokeSpecificEvent(inspection.InspectionType.ScheduleConditionFormula.HandlerKey, CurrentUser.UserInfo, out retVal, inspection.LicenseApplication, inspection);
                // Only a boolean false from the handler blocks the move; a null or non-boolean
                // return value is treated as allowed.
                if (result.IsSuccess && retVal != null && (retVal.GetType() == typeof(bool) && !(bool)retVal))
                {
                    result = new Result(4115992L, ResultSeverity.Error, inspection.InspectionType.Code + " cannot be scheduled.");
                }
                if (result.IsSuccess)
                {
                    // The assignee becomes the target employee ID, and ScheduledBy records the
                    // current user's employee ID.
                    inspection.AssignedTo.EmployeeID = empid;
                    inspection.ScheduledBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                    result = inspection.Update();
                    if (result.IsSuccess)
                    {
                        string itemType = "InspectionAssignedDailyType";
                        string itemDesc = "InspectionAssignedDailyDesc";

                        LoadLocalString(ref itemType, itemType, new string[0]);
                        LoadLocalString(ref itemDesc, itemDesc, new string[1]
                        {
                            inspection.InspectionType.Code
                        });

                        // This item is built the same way as in GetDetailCalendarItems, marked
                        // reschedulable, and added to items only after the update succeeds.
                        DetailCalendarItem detailItem = new DetailCalendarItem(inspection.InspectionKey.ToString(), inspection.ScheduledDateTime, inspection.ScheduledDateTime, itemType, inspection.AssignedTo.EmployeeID, itemDesc, inspection);
                        detailItem.CanReschedule = true;
                        items.Add(detailItem);
                    }
                }
            }
            return result;
        }
    }
}
