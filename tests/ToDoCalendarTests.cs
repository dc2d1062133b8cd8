// Jobs 5 and 6 (issue 9): the inspector's to-do list and the inspection calendar; run on the module's own seed data.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Welririx.CDR.BusinessLicense;
using Welririx.Core;
using Welririx.Core.Calendar;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>
    /// xUnit does not run classes in the same named collection in parallel, which matters here
    /// because every test changes the module's data through Exec.
    /// </summary>
    [Collection("ServerApplication")]
    public class ToDoCalendarTests
    {
        /// <summary>
        /// Joined with a type's simple name to give the full class name TestSite.Start expects,
        /// e.g. "Welririx.CDR.BusinessLicense.LicenseInspectionCalendarApplet".
        /// </summary>
        private const string BL = "Welririx.CDR.BusinessLicense.";

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh session.
        /// </summary>
        private readonly AppletSession m_Session = new AppletSession();

        public ToDoCalendarTests()
        {
            // Runs before each test for the same reason; the expected keys below are JSMITH's
            // inspections.
            TestSite.UseModuleData("JSMITH");
        }

        private T Start<T>() where T : VisualApplet
        {
            // The cast throws InvalidCastException if the started applet is not a T.
            return (T)TestSite.Start(m_Session, BL + typeof(T).Name);
        }

        /// <summary>The to-do list as the platform's page sets it up: grid id, then the applet's columns and rows.</summary>
        private GridState StartToDo(out LicenseInspectionCheckToDoListApplet a)
        {
            a = Start<LicenseInspectionCheckToDoListApplet>();
            // The decorated key, not the bare "gBldgInspections", is what the applet and
            // VContext.ControlValues use to find the grid.
            string id = a.GetDecoratedKey("gBldgInspections");
            Assert.True(a.SetToDoListGridId(id).IsSuccess);
            Grid g = new Grid { ID = "gBldgInspections" };
            Assert.True(a.InitializeToDoListGrid(g, a.CurrentUser, new StringDictionary()).IsSuccess);
            // Storing this GridState under the decorated key lets later calls such as
            // OnRecordResult and ReloadInspection act on the same object, so the caller's gs shows
            // their reloads.
            a.VContext.ControlValues[id] = g.State;
            return g.State;
        }

        private static int[] Keys(GridState gs)
        {
            // Sorting makes the assertions independent of the grid's row order; Cast throws if a
            // key is not a boxed int.
            return gs.Keys.Cast<int>().OrderBy(k => k).ToArray();
        }

        private static DateTime Scheduled(int key)
        {
            // SCHEDDTTM is read back as text in the exact "yyyy-MM-dd HH:mm:ss" form; any other
            // form makes ParseExact throw FormatException.
            return DateTime.ParseExact((string)TestSite.Scalar("SELECT SCHEDDTTM FROM LICINSP WHERE LICINSPKEY = @p0", key), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static void Exec(string sql, params object[] args)
        {
            // The scalar result is thrown away; it is used only for UPDATE statements.
            TestSite.Scalar(sql, args);
        }

        private VisualApplet LastChild(VisualApplet a)
        {
            return TestSite.LastChild(a, m_Session);
        }

        [Fact]
        public void ToDoListsMyOpenInspectionsAndARecordedResultTakesTheRowOut()
        {
            LicenseInspectionCheckToDoListApplet a;
            GridState gs = StartToDo(out a);
            // JSMITH's inspections with no result; 12's licence grace period ended ten days ago
            Assert.Equal(new[] { 3, 4, 5, 8, 11, 14, 17 }, Keys(gs));
            // Keys and Rows share positions, so this index both finds row 3 and later selects it.
            int at = gs.Keys.IndexOf(3);
            GridState.GridRow row3 = gs.Rows[at];
            Assert.Equal("FOLLOWUP", row3.Cells["Inspection.InspectionType.Code"].Value);
            Assert.Equal("BL-2026-0001", row3.Cells["Inspection.LicenseApplication.LicenseNumber"].Value);
            GridState.GridCell address = row3.Cells["Inspection.LicenseApplication.Address"];
            // The address cell holds a stored value, not display text; the column's source applet,
            // built from its moniker, turns it into "120 Main St".
            Welririx.Property.AddressColumnsApplet source = (Welririx.Property.AddressColumnsApplet)ServerApplication.CreateByMoniker(address.Column.SourceMoniker);
            Assert.Equal("120 Main St", source.GetColumnText(address.Value, address.Column.SourceMode));

            // no row selected: nothing opens
            Assert.True(AppletManager.Invoke(a, "OnRecordResult", new object[] { gs.ID }).IsSuccess);
            Assert.Empty(a.ChildDelegates);

            // Selecting by position; with nothing selected, the call above opened no child.
            gs.Select(new[] { at });
            Assert.True(AppletManager.Invoke(a, "OnRecordResult", new object[] { gs.ID }).IsSuccess);
            VisualApplet rr = LastChild(a);
            Assert.IsType<LicenseInspectionRecordResultApplet>(rr);

            // The result is written straight to the table, not through the result applet, so the
            // reload on close must be what removes key 3 from gs.
            Exec("UPDATE LICINSP SET RESULT = 'PASS' WHERE LICINSPKEY = 3");
            Assert.True(AppletManager.Invoke(rr, "CloseView", new object[0]).IsSuccess);
            Assert.Equal(new[] { 4, 5, 8, 11, 14, 17 }, Keys(gs));
        }

        [Fact]
        public void AnInspectorPickedInThePopupGoesIntoTheBoxAndTheListReloadsForThem()
        {
            LicenseInspectionCheckToDoListApplet a;
            GridState gs = StartToDo(out a);
            // SourceID names the box that opened the popup; it is where the picked key lands in
            // the assertion below.
            a.VContext.SourceID = "ebInspector";
            Assert.True(AppletManager.Invoke(a, "InspectorPopupSearch", new object[0]).IsSuccess);
            VisualApplet popup = LastChild(a);
            Assert.IsType<Welririx.Resources.InspectorPopupApplet>(popup);

            // A hand-built pick: one row keyed "BLEE", marked selected, as the popup would return
            // it.
            GridState pick = new GridState();
            pick.Rows.Add(new GridState.GridRow { Key = "BLEE" });
            pick.SelectedRows.Add(pick.Rows[0]);
            Assert.True(AppletManager.Invoke(popup, "CloseModalView", new object[] { pick }).IsSuccess);
            Assert.Equal("BLEE", a.GetControlValue("ebInspector"));

            // Reloading reads the inspector box, so the list switches from JSMITH's keys to BLEE's
            // 7 and 16.
            Assert.True(AppletManager.Invoke(a, "ReloadInspection", new object[0]).IsSuccess);
            Assert.Equal(new[] { 7, 16 }, Keys(gs));
        }

        [Fact]
        public void GracePeriodEndingTodayOrBeforeDropsTheLicencesInspections()
        {
            Exec("UPDATE LICAPP SET GRACEEXPDT = datetime('now','localtime','start of day','+1 days') WHERE LICKEY = 6");
            LicenseInspectionCheckToDoListApplet a;
            Assert.Contains(12, Keys(StartToDo(out a)));
            Exec("UPDATE LICAPP SET GRACEEXPDT = datetime('now','localtime','start of day') WHERE LICKEY = 6");
            Assert.DoesNotContain(12, Keys(StartToDo(out a)));
        }

        [Fact]
        public void CalendarCountsDaysListsADayZoomsAndReschedules()
        {
            LicenseInspectionCalendarApplet a = Start<LicenseInspectionCalendarApplet>();
            // Days come from inspection 8's stored date rather than a literal, so the counts
            // follow the seed rows.
            DateTime today = Scheduled(8).Date, tomorrow = today.AddDays(1);

            CalendarItemList month = new CalendarItemList(today, tomorrow);
            Assert.True(a.GetSummaryCalendarItems(month, new[] { "JSMITH" }, false, false).IsSuccess);
            // One summary entry per day with inspections; both sides format the DateTime the same
            // way, so culture does not matter.
            Assert.Equal(new[] { today + ": 1 inspection(s)", tomorrow + ": 3 inspection(s)" }, month.Summary.Select(i => i.Date + ": " + i.Text));

            CalendarItemList day = new CalendarItemList(tomorrow, tomorrow);
            Assert.True(a.GetDetailCalendarItems(day, new[] { "JSMITH" }, false, false).IsSuccess);
            // Keys are strings and sort ordinally, so "12" and "17" come before "3".
            Assert.Equal(new[] { "12", "17", "3" }, day.Details.Select(i => i.Key).OrderBy(k => k));
            DetailCalendarItem three = day.Details.First(i => i.Key == "3");
            Assert.Equal("Inspection", three.Type);
            Assert.Equal("FOLLOWUP inspection", three.Description);
            Assert.True(day.CanReschedule);

            Assert.True(AppletManager.Invoke(a, "OnZoom", new object[] { "3" }).IsSuccess);
            VisualApplet viewer = LastChild(a);
            Assert.IsType<LicenseInspectionViewerApplet>(viewer);
            Assert.True(AppletManager.Invoke(viewer, "CloseView", new object[0]).IsSuccess);
            // Closing the viewer removes it from the calendar's children.
            Assert.Empty(a.ChildDelegates);

            // Tomorrow at 16:00. After the move, ASSIGNEDTO becomes the new inspector but SCHEDBY
            // stays JSMITH, and the passed list is refilled with the moved item for that day.
            DateTime later = tomorrow.AddHours(16);
            CalendarItemList moved = new CalendarItemList(tomorrow, tomorrow);
            Assert.True(a.OnRescheduleItem("3", "BLEE", later, moved).IsSuccess);
            Assert.Equal(later, Scheduled(3));
            Assert.Equal("BLEE", TestSite.Scalar("SELECT ASSIGNEDTO FROM LICINSP WHERE LICINSPKEY = 3"));
            Assert.Equal("JSMITH", TestSite.Scalar("SELECT SCHEDBY FROM LICINSP WHERE LICINSPKEY = 3"));
            Assert.Equal("3", moved.Details.Single().Key);
        }

        [Fact]
        public void MonthRangeCountsItsLastDayAndShowCompletedAddsResultedInspections()
        {
            LicenseInspectionCalendarApplet a = Start<LicenseInspectionCalendarApplet>();
            DateTime passed = Scheduled(2).Date, today = Scheduled(8).Date;

            // inspection 8 lies on the range's last day; 2 (PASS) and 10 (FAIL) have results
            CalendarItemList open = new CalendarItemList(passed, today);
            Assert.True(a.GetSummaryCalendarItems(open, new[] { "JSMITH" }, false, false).IsSuccess);
            // With completed inspections hidden, only 8 shows, and it lies on the range's end day,
            // so the end day is inclusive.
            Assert.Equal(new[] { today }, open.Summary.Select(i => i.Date));

            CalendarItemList all = new CalendarItemList(passed, today);
            // Setting the third argument to true adds the resulted inspections 2 and 10; summary
            // dates come back in ascending order.
            Assert.True(a.GetSummaryCalendarItems(all, new[] { "JSMITH" }, true, false).IsSuccess);
            Assert.Equal(new[] { passed, Scheduled(10).Date, today }, all.Summary.Select(i => i.Date));
        }

        [Fact]
        public void RescheduleIsJudgedAtTheNewStartByTheTypesScheduleCondition()
        {
            LicenseInspectionCalendarApplet a = Start<LicenseInspectionCalendarApplet>();
            DateTime saturday = Scheduled(4).Date;
            // Moves forward to the first Saturday on or after inspection 4's date; if that date is
            // already a Saturday, it stays.
            while (saturday.DayOfWeek != DayOfWeek.Saturday)
            {
                saturday = saturday.AddDays(1);
            }
            // inspection 4 is FIRE, which refuses weekends; it now sits on a Saturday
            Exec("UPDATE LICINSP SET SCHEDDTTM = @p0 WHERE LICINSPKEY = 4", saturday.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));

            CalendarItemList items = new CalendarItemList(saturday, saturday);
            // Sunday 10:00 is refused even though the inspection already sits on a Saturday, so
            // only the new start is checked.
            Result refused = a.OnRescheduleItem("4", "JSMITH", saturday.AddDays(1).AddHours(10), items);
            Assert.True(refused.HasFailed);
            Assert.Equal("FIRE cannot be scheduled.", refused.Description);
            // A refusal leaves the stored time unchanged and does not fill the item list.
            Assert.Equal(saturday.AddHours(9), Scheduled(4));
            Assert.Empty(items.Details);

            // Saturday plus two days at 10:00 is a Monday, which FIRE's condition allows.
            DateTime monday = saturday.AddDays(2).AddHours(10);
            Assert.True(a.OnRescheduleItem("4", "JSMITH", monday, items).IsSuccess);
            Assert.Equal(monday, Scheduled(4));
        }
    }
}
