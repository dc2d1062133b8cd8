// Job 2 (issue 6): find inspections to schedule, and schedule or assign them; run on the module's own seed data.
using System;
using System.Linq;
using Welririx.CDR.BusinessLicense;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>
    /// This class shares the serialized collection with the other tests that set
    /// ServerApplication's global data directory and user.
    /// </summary>
    [Collection("ServerApplication")]
    public class ScheduleTests
    {
        private const string Search = "Welririx.CDR.BusinessLicense.LicenseInspectionScheduleSearchApplet";

        private readonly AppletSession m_Session = new AppletSession();

        public ScheduleTests()
        {
            TestSite.UseModuleData("JSMITH");
        }

        /// <summary>The search started like the launcher does, with the layout's grid as the page would register it.</summary>
        private SearchApplet StartSearch(params object[] args)
        {
            // The session's applets are cleared first, so a test can call this helper twice and
            // get a fresh search each time.
            AppletManager.Clear(m_Session);
            SearchApplet a = (SearchApplet)TestSite.Start(m_Session, Search, args);
            Grid g = new Grid { ID = "gBldgInspections", Bind = "Inspection", KeyColumn = "INSPKEY", MultiSelect = true };
            g.Columns.Add(new GridColumn("INSPKEY", "Inspection #", "Inspection.InspectionKey"));
            g.Columns.Add(new GridColumn("LICENSETYPE", "License Type", "Inspection.LicenseApplication.LicenseType.LicenseType"));
            g.Columns.Add(new GridColumn("LICSTATUS", "License Status", "Inspection.LicenseApplication.BusinessLicenseStatus.Code"));
            g.Columns.Add(new GridColumn("INSPTYPE", "Inspection Type", "Inspection.InspectionType.Code"));
            GridState gs = g.State;
            gs.ID = a.GetDecoratedKey("gBldgInspections");
            a.VContext.ControlValues[gs.ID] = gs;
            // Unlike the record-result helper, this one does not run the search; Found does that
            // with the filter boxes set.
            a.SaveStateValue(SearchApplet.EditBoxGridName, gs.ID);
            return a;
        }

        private static GridState Grid(SearchApplet a)
        {
            return (GridState)a.GetControlValue("gBldgInspections");
        }

        private static int[] Found(SearchApplet a, bool unscheduled = false, bool unassigned = false)
        {
            // Both filter boxes are written on every call, so any flag not passed is reset to
            // false rather than kept from an earlier search.
            a.VContext.ControlValues[a.GetDecoratedKey("cbUnscheduledOnly")] = unscheduled;
            a.VContext.ControlValues[a.GetDecoratedKey("cbUnassignedOnly")] = unassigned;
            AppletManager.Invoke(a, "PerformSearch", new object[0]);
            // The keys are returned sorted ascending for comparison with fixed arrays.
            return Grid(a).Keys.Cast<int>().OrderBy(k => k).ToArray();
        }

        /// <summary>Selects the rows of the keys and clicks Schedule; returns the schedule applet it opened.</summary>
        private VisualApplet Schedule(SearchApplet a, params int[] keys)
        {
            TestSite.SelectKeys(Grid(a), keys);
            Assert.True(AppletManager.Invoke(a, "OnScheduleInspection", new object[0]).IsSuccess);
            return TestSite.LastChild(a, m_Session);
        }

        /// <summary>What the schedule page posts: check boxes and the values typed into the bound boxes.</summary>
        private static Result Save(VisualApplet s, string[] checkedBoxes, params object[] bindAndValue)
        {
            // All five check boxes are written, and only the listed ones are true; only the
            // checked fields are applied to the selected inspections.
            foreach (string cb in new[] { "cbCallDate", "cbScheduleDate", "cbTimePref", "cbAssignedTo", "cbComments" })
            {
                s.VContext.ControlValues[s.GetDecoratedKey(cb)] = checkedBoxes.Contains(cb);
            }
            // The values come as bind and value pairs, so the array must hold an even number of
            // items, or indexing past its end throws.
            for (int i = 0; i < bindAndValue.Length; i += 2)
            {
                s.WriteBind((string)bindAndValue[i], bindAndValue[i + 1]);
            }
            return AppletManager.Invoke(s, "OnScheduleSave", new object[0]);
        }

        private static Inspection Load(int key)
        {
            // A new component is loaded from the database on each call, so the assertions see what
            // was stored rather than what the page holds.
            Inspection i = (Inspection)ServerApplication.NewComponent("Welririx.CDR.BusinessLicense.Inspection", null, ServerApplication.CurrentUser);
            i.PrimaryKey = key;
            Assert.True(i.LoadByKey().IsSuccess);
            return i;
        }

        [Fact]
        public void SchedulingTwoSelectedAppliesTheCheckedFieldsAndTheyLeaveTheUnscheduledSearch()
        {
            SearchApplet a = StartSearch();
            Assert.Equal(new[] { 5, 6, 13 }, Found(a, unscheduled: true));
            Inspection before = Load(13);

            VisualApplet s = Schedule(a, 6, 13);
            DateTime when = new DateTime(2026, 12, 21, 10, 0, 0);
            // Time preference and comments are typed but left unchecked, to show that they are not
            // applied.
            Assert.True(Save(s, new[] { "cbScheduleDate", "cbAssignedTo" },
                "Inspection.ScheduledDateTime", when, "Inspection.AssignedTo.EmployeeID", "BLEE",
                "Inspection.TimePreference", "Evening", "Inspection.Comments", "not applied").IsSuccess);

            foreach (int key in new[] { 6, 13 })
            {
                Inspection i = Load(key);
                Assert.Equal(when, i.ScheduledDateTime);
                Assert.Equal("BLEE", i.AssignedTo.EmployeeID);
                Assert.True(i.IsScheduled);
                Assert.True(i.IsAssigned);
                // Because its box was unchecked, the typed "Evening" was not applied and the time
                // preference stays "Any".
                Assert.Equal("Any", i.TimePreference);
            }
            Assert.Equal(before.Comments, Load(13).Comments);
            Assert.Equal(before.CallDateTime, Load(13).CallDateTime);
            // closing re-ran the search: only 5 is still unscheduled
            Assert.Equal(new[] { 5 }, Grid(a).Keys.Cast<int>().ToArray());
        }

        [Fact]
        public void ASelectionHandedFromTheDataViewIsScheduled()
        {
            SearchApplet a = StartSearch();
            ComponentList selection = new ComponentList();
            // The selection is keyed by the inspection key as a string.
            selection.Add(Load(6), "6");
            selection.Add(Load(13), "13");
            Assert.True(AppletManager.Invoke(a, "OnScheduleInspectionFromGIS", new object[] { selection }).IsSuccess);
            DateTime when = new DateTime(2026, 12, 22, 9, 0, 0);
            Assert.True(Save(TestSite.LastChild(a, m_Session), new[] { "cbScheduleDate" }, "Inspection.ScheduledDateTime", when).IsSuccess);
            Assert.Equal(new[] { when, when }, new[] { Load(6).ScheduledDateTime, Load(13).ScheduledDateTime });
        }

        [Fact]
        public void SearchListsOnlyInspectionsWithoutResultThatTheUserMaySchedule()
        {
            // 2, 10 and 15 have results; 9 is an AUDIT inspection JSMITH holds no Schedule right for
            Assert.Equal(new[] { 3, 4, 5, 6, 7, 8, 11, 12, 13, 14, 16, 17 }, Found(StartSearch()));
            ServerApplication.SetCurrentUser("BLEE");
            Assert.Contains(9, Found(StartSearch()));
        }

        [Fact]
        public void UnscheduledUnassignedAndTheStartingLicenceNarrowTheSearch()
        {
            SearchApplet a = StartSearch();
            Assert.Equal(new[] { 6, 13 }, Found(a, unassigned: true));
            // A licence number passed when the search starts limits the results to that licence's
            // inspections.
            Assert.Equal(new[] { 3, 4, 16 }, Found(StartSearch("BL-2026-0001")));
        }

        [Fact]
        public void SchedulingWithNothingSelectedShowsTheMessageAndOpensNothing()
        {
            SearchApplet a = StartSearch();
            Found(a);
            Assert.True(AppletManager.Invoke(a, "OnScheduleInspection", new object[0]).IsSuccess);
            Assert.Empty(a.ChildDelegates);
            // The expected text is read from the application's string table rather than written
            // out here.
            Assert.Contains(ServerApplication.Strings.Get("GridEntryMustBeSelected"), m_Session.Messages);
        }
    }
}
