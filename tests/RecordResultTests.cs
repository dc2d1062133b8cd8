// Job 3 (issue 7): find my pending inspections and record their results; run on the module's own seed data.
using System;
using System.Collections.Specialized;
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
    /// xUnit runs the tests of one named collection one after another, which matters here because
    /// each constructor replaces the data directory and the signed-in user on the shared
    /// ServerApplication.
    /// </summary>
    [Collection("ServerApplication")]
    public class RecordResultTests
    {
        private const string Search = "Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultSearchApplet";
        private const string Record = "Welririx.CDR.BusinessLicense.LicenseInspectionRecordResultApplet";

        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own
        /// session and, through the constructor, its own database.
        /// </summary>
        private readonly AppletSession m_Session = new AppletSession();

        public RecordResultTests()
        {
            // Each test starts from a fresh copy of the module's seed data in a new temporary
            // folder, signed in as JSMITH, so one test's writes are never visible to another.
            TestSite.UseModuleData("JSMITH");
        }

        /// <summary>The search started like the launcher does, with the layout's grid as the page registers it.</summary>
        private SearchApplet StartSearch(params object[] args)
        {
            SearchApplet a = (SearchApplet)TestSite.Start(m_Session, Search, args);
            // The grid is built the way the page declares it, with one column mapping INSPKEY to
            // the inspection key, which is the column the Keys helper reads back.
            Grid g = new Grid { ID = "gBldgInspections", Bind = "Inspection", KeyColumn = "INSPKEY", MultiSelect = true };
            g.Columns.Add(new GridColumn("INSPKEY", "Inspection #", "Inspection.InspectionKey"));
            GridState gs = g.State;
            // The grid state is stored under its decorated key, and that key is recorded under
            // EditBoxGridName in both the control values and the saved state, so the search has a
            // grid to fill.
            gs.ID = a.GetDecoratedKey("gBldgInspections");
            a.VContext.ControlValues[gs.ID] = gs;
            a.VContext.ControlValues[SearchApplet.EditBoxGridName] = gs.ID;
            a.SaveStateValue(SearchApplet.EditBoxGridName, gs.ID);
            // Unlike the schedule tests' helper, this one already runs the search, so every caller
            // receives a grid holding the found rows.
            Assert.True(AppletManager.Invoke(a, "PerformSearch", new object[0]).IsSuccess);
            return a;
        }

        private static int[] Keys(SearchApplet a)
        {
            // The keys are sorted ascending so each assertion can compare against a fixed
            // ascending array whatever order the grid returns.
            return ((GridState)a.GetControlValue("gBldgInspections")).Keys.Cast<int>().OrderBy(k => k).ToArray();
        }

        /// <summary>Selects the rows of the keys and clicks Record Results; returns the applet it opened.</summary>
        private VisualApplet RecordSelected(SearchApplet a, params int[] keys)
        {
            // Only rows whose key is among the given keys are selected; a key the grid does not
            // list is silently ignored.
            TestSite.SelectKeys((GridState)a.GetControlValue("gBldgInspections"), keys);
            Assert.True(AppletManager.Invoke(a, "OnRecordResult", new object[0]).IsSuccess);
            // The record page that OnRecordResult opens is the newest child delegate of the
            // search.
            return TestSite.LastChild(a, m_Session);
        }

        private VisualApplet StartRecord(int key)
        {
            // The record page is opened directly with the inspection key as its only argument,
            // without going through the search.
            return TestSite.Start(m_Session, Record, key);
        }

        /// <summary>Types the result and the inspector on the Results tab and clicks the button's method.</summary>
        private static Result Save(VisualApplet a, string code, string inspector, string method = "OnRecordResultSave")
        {
            // Each box is written both as the posted control value and into its bound component,
            // as the page would do.
            TestSite.Post(a, "ebInspectionResult", "Inspection.InspectionResult.Code", code);
            TestSite.Post(a, "ebInspBy", "Inspection.InspectedBy.EmployeeID", inspector);
            // The Result is returned without an assertion so that the validation tests can let a
            // save fail and then inspect the messages.
            return AppletManager.Invoke(a, method, new object[0]);
        }

        private static string Column(string column, string table, string keyColumn, int key)
        {
            // The column argument may be an SQL expression, such as several columns joined with
            // '||', and only the key is bound, as @p0; Convert.ToString turns a null from the
            // database into an empty string.
            return Convert.ToString(TestSite.Scalar("SELECT " + column + " FROM " + table + " WHERE " + keyColumn + " = @p0", key));
        }

        [Fact]
        public void MyPendingInspectionIsRecordedFromTheSearchAndLeavesIt()
        {
            // JSMITH's inspections without a result; BLEE's, MGARCIA's, unassigned and resulted ones are not listed
            SearchApplet a = StartSearch();
            // These are JSMITH's pending inspections in the seed data.
            Assert.Equal(new[] { 3, 4, 5, 8, 11, 12, 14, 17 }, Keys(a));

            VisualApplet r = RecordSelected(a, 3);
            Assert.IsType<LicenseInspectionRecordResultApplet>(r);
            Assert.EndsWith("/LicenseInspectionRecordResult.aspx", r.CurrentView);
            Assert.True(Save(r, "PASS", "JSMITH").IsSuccess);
            // RESULTBY is asserted separately from the inspector posted into ebInspBy.
            Assert.Equal("PASS", Column("RESULT", "LICINSP", "LICINSPKEY", 3));
            Assert.Equal("JSMITH", Column("RESULTBY", "LICINSP", "LICINSPKEY", 3));
            Assert.Contains("The inspection result was recorded.", m_Session.Messages);

            // Saving through the save-and-close method must close the page: afterwards Find no
            // longer returns the applet, and the search grid has been refreshed without inspection
            // 3.
            Assert.True(Save(r, "PASS", "JSMITH", "OnClickRecordCodeViolationSaveAndClose").IsSuccess);
            Assert.Null(AppletManager.Find(r.VContext.InstanceId, m_Session));
            Assert.Equal(new[] { 4, 5, 8, 11, 12, 14, 17 }, Keys(a));
            // With a licence number as its argument the search narrows to that licence: only 4 is
            // left, because 3 now has a result and 16 was never among JSMITH's pending
            // inspections.
            Assert.Equal(new[] { 4 }, Keys(StartSearch("BL-2026-0001")));
        }

        [Fact]
        public void AReInspectionResultOpensTheDialogAndOkAddsTheReInspectionForAnInspector()
        {
            VisualApplet a = StartRecord(5);
            // The highest key is captured before saving, so the test can tell later whether a
            // re-inspection row was added.
            object lastKey = TestSite.Scalar("SELECT MAX(LICINSPKEY) FROM LICINSP");
            Assert.True(Save(a, "FAIL", "JSMITH").IsSuccess);
            // A FAIL result does not save straight away; it switches the page to the re-inspection
            // view, and the stored RESULT is still the seed's single-space blank.
            Assert.EndsWith("/LicenseReInspection.aspx", a.CurrentView);
            Assert.Equal(" ", Column("RESULT", "LICINSP", "LICINSPKEY", 5));

            a.WriteBind("ReInspection.ScheduledDateTime", new DateTime(2026, 12, 29, 10, 0, 0));
            a.WriteBind("ReInspection.AssignedTo.EmployeeID", "TCLARK");
            // An assignee who is not an inspector is refused; this is checked through the message
            // and the unchanged highest key rather than through the returned Result.
            AppletManager.Invoke(a, "OnReInspectionOkay", new object[0]);
            Assert.Contains("The assigned employee is not an inspector", m_Session.Messages);
            Assert.Equal(lastKey, TestSite.Scalar("SELECT MAX(LICINSPKEY) FROM LICINSP"));

            a.WriteBind("ReInspection.AssignedTo.EmployeeID", "BLEE");
            Assert.True(AppletManager.Invoke(a, "OnReInspectionOkay", new object[0]).IsSuccess);
            Assert.EndsWith("/LicenseInspectionRecordResult.aspx", a.CurrentView);
            // Only after OK succeeds are the FAIL result and the new re-inspection written, and
            // the page returns to the record view.
            Assert.Equal("FAIL", Column("RESULT", "LICINSP", "LICINSPKEY", 5));
            int reKey = Convert.ToInt32(TestSite.Scalar("SELECT MAX(LICINSPKEY) FROM LICINSP"));
            Assert.Equal(Convert.ToInt32(lastKey) + 1, reKey);
            // The expected string holds, in order, LICKEY 3, INSPTYPEKEY 2, INSPTYPENO 2,
            // ASSIGNEDTO BLEE, ISASSIGNED 1, the scheduled time bound above and a blank RESULT.
            Assert.Equal("3|2|2|BLEE|1|2026-12-29 10:00:00| ", Column("LICKEY||'|'||INSPTYPEKEY||'|'||INSPTYPENO||'|'||ASSIGNEDTO||'|'||ISASSIGNED||'|'||SCHEDDTTM||'|'||RESULT",
                "LICINSP", "LICINSPKEY", reKey));
        }

        [Fact]
        public void AComplianceResultWithAnOpenViolationAsksForItsStatusAndOkRecordsIt()
        {
            // inspection 11 has violation 4 open
            VisualApplet a = StartRecord(11);
            object lastKey = TestSite.Scalar("SELECT MAX(LICINSPKEY) FROM LICINSP");
            Assert.True(Save(a, "COMPLY", "JSMITH").IsSuccess);
            // COMPLY on an inspection with an open violation switches the page to the compliance
            // view and leaves RESULT blank until OK is pressed.
            Assert.EndsWith("/LicenseComplianceInfo.aspx", a.CurrentView);
            Assert.Equal(" ", Column("RESULT", "LICINSP", "LICINSPKEY", 11));

            a.WriteBind("InspectionCodeViolation.ViolationStatus.Code", "CORRECTED");
            // OK writes both the COMPLY result and the violation status chosen in the dialog, and
            // adds no inspection row.
            Assert.True(AppletManager.Invoke(a, "OnComplyOkay", new object[0]).IsSuccess);
            Assert.Equal("COMPLY", Column("RESULT", "LICINSP", "LICINSPKEY", 11));
            Assert.Equal("CORRECTED", Column("VIOLSTATUS", "LICINSPCODEVIOL", "LICINSPCODEVIOLKEY", 4));
            Assert.Equal(lastKey, TestSite.Scalar("SELECT MAX(LICINSPKEY) FROM LICINSP"));
        }

        [Fact]
        public void AnAutoComplianceResultClosesTheOpenViolationAndReloadsTheViolationShown()
        {
            VisualApplet a = StartRecord(11);
            // a row of the code-violation grid opened (zoom) and still open beside the record-result page
            Assert.True(a.CallChildApplet("Welririx.CDR.BusinessLicense.LicenseInspCodeViolationGridApplet", null, 4).IsSuccess);
            // The code-violation grid is the only child opened so far, so it is at index 0.
            VisualApplet grid = AppletManager.Find(((VisualDelegate)a.ChildDelegates[0]).AppletID, m_Session);
            // A reference to the component the child shows is kept, so the test can later see
            // whether that same object was updated.
            IInspectionCodeViolation shown = (IInspectionCodeViolation)grid.CompList.GetByID("InspectionCodeViolation");
            Assert.Equal("OPEN", shown.ViolationStatus.Code);

            Assert.True(Save(a, "CLOSED", "JSMITH").IsSuccess);
            // Unlike COMPLY, a CLOSED result opens no dialog, and the page stays on the record
            // view.
            Assert.EndsWith("/LicenseInspectionRecordResult.aspx", a.CurrentView);
            Assert.Equal("CLOSED", Column("RESULT", "LICINSP", "LICINSPKEY", 11));
            Assert.Equal("CLOSED", Column("VIOLSTATUS", "LICINSPCODEVIOL", "LICINSPCODEVIOLKEY", 4));
            // The object captured before the save now reads CLOSED, so the open child's component
            // must have been reloaded in place; handing the child a new object would fail this
            // assertion.
            Assert.Equal("CLOSED", shown.ViolationStatus.Code);
        }

        [Theory]
        [InlineData("SIGNOK", "JSMITH", "ebInspectionResult", "Invalid Inspection Result")]
        [InlineData("PASS", "TCLARK", "ebInspBy", "Invalid Inspector")]
        public void AResultCodeOutsideTheTypesGroupsOrAnInspectorWhoIsNoneSavesNothing(string code, string inspector, string control, string message)
        {
            VisualApplet a = StartRecord(3);
            // The save is expected to fail, so its Result is not asserted; the refusal is read
            // from the validation message stored under the undecorated control ID.
            Save(a, code, inspector);
            Assert.Equal(message, a.ValidationMessages[control]);
            // RESULT, INSPECTEDBY and RESULTBY all keep the seed's single-space blank, joined here
            // with '|'.
            Assert.Equal(" | | ", Column("RESULT||'|'||INSPECTEDBY||'|'||RESULTBY", "LICINSP", "LICINSPKEY", 3));
            Assert.DoesNotContain("The inspection result was recorded.", m_Session.Messages);
        }

        [Fact]
        public void AnEmptyResultIsRequiredAndSavesNothing()
        {
            // inspection 2 has the result PASS
            VisualApplet a = StartRecord(2);
            // The empty result is posted through the tab's markup, so the EditBox attributes the
            // view declares apply to it, rather than writing the bind directly as Save does.
            TestSite.PostView(a, "LicenseInspRecResultsTabResults.ascx", new NameValueCollection { { a.GetDecoratedKey("ebInspectionResult"), "" } });
            AppletManager.Invoke(a, "OnRecordResultSave", new object[0]);
            Assert.Equal("Result is required.", a.ValidationMessages["ebInspectionResult"]);
            // Inspection 2 keeps its earlier result PASS.
            Assert.Equal("PASS", TestSite.Scalar("SELECT RESULT FROM LICINSP WHERE LICINSPKEY = @p0", 2));
            Assert.DoesNotContain("The inspection result was recorded.", m_Session.Messages);
        }

        [Theory]
        [InlineData("FAIL")]
        [InlineData("PARTIAL")]
        public void TheGroupPageRefusesACodeThatNeedsTheRecordPagesDialogs(string code)
        {
            // FAIL has a result action (re-inspect), PARTIAL the partial check
            VisualApplet g = RecordSelected(StartSearch(), 3, 4);
            // The group page takes its single result from the ebResult control value for all of
            // the selected inspections.
            g.VContext.ControlValues[g.GetDecoratedKey("ebResult")] = code;
            // OnSave reports success as an invocation even when it refuses the code; the refusal
            // arrives as the session's last message.
            Assert.True(AppletManager.Invoke(g, "OnSave", new object[0]).IsSuccess);
            Assert.Contains("Result " + code + " needs the dialogs of the Record Result page", m_Session.Messages.Last());
            // COUNT comes back from SQLite as a long, hence 0L; no selected inspection may have a
            // result other than the blank.
            Assert.Equal(0L, TestSite.Scalar("SELECT COUNT(*) FROM LICINSP WHERE LICINSPKEY IN (@p0, @p1) AND RESULT <> @p2", 3, 4, " "));
            // After the refusal the group page is still open.
            Assert.NotNull(AppletManager.Find(g.VContext.InstanceId, m_Session));
        }

        [Fact]
        public void TheResultCodeLookupListsOnlyTheCodesOfTheInspectionTypesFilterGroups()
        {
            // inspection 8 is a SIGNAGE inspection: its group "Signage Results" holds SIGNOK, PASS and FAIL
            VisualApplet a = StartRecord(8);
            Assert.True(AppletManager.Invoke(a, "OnResultCodePopup", new object[0]).IsSuccess);
            // The result-code popup is the page's first child.
            VisualApplet popup = AppletManager.Find(((VisualDelegate)a.ChildDelegates[0]).AppletID, m_Session);
            Assert.IsType<LicenseInspectionResultCodePopupApplet>(popup);
            Assert.True(AppletManager.Invoke(popup, "OnInspectionResultSearch", new object[0]).IsSuccess);
            // The popup's search fills the InspectionResults list, whose codes are sorted here for
            // comparison.
            string[] codes = ((System.Collections.IEnumerable)popup.CompList.GetByID("InspectionResults"))
                .Cast<IInspectionResult>().Select(x => x.Code).OrderBy(x => x).ToArray();
            Assert.Equal(new[] { "FAIL", "PASS", "SIGNOK" }, codes);
        }

        [Fact]
        public void TwoSelectedRowsGetOneResultOnTheGroupPageAndNoneSelectedGivesTheMessage()
        {
            SearchApplet a = StartSearch();
            // With no row selected, OnRecordResult still succeeds, but it only adds the message
            // and opens no child.
            Assert.True(AppletManager.Invoke(a, "OnRecordResult", new object[0]).IsSuccess);
            Assert.Contains("No inspections are selected in the grid.", m_Session.Messages);
            Assert.Empty(a.ChildDelegates);

            VisualApplet g = RecordSelected(a, 3, 4);
            // Selecting two rows opens the group page instead of the single record page.
            Assert.IsType<LicenseInspectionRecordResultGroupApplet>(g);
            g.VContext.ControlValues[g.GetDecoratedKey("ebResult")] = "PASS";
            Assert.True(AppletManager.Invoke(g, "OnSave", new object[0]).IsSuccess);
            // Both inspections get the same result, and RESULTBY is the signed-in user, since
            // nothing was typed for it.
            Assert.Equal("PASS|JSMITH", Column("RESULT||'|'||RESULTBY", "LICINSP", "LICINSPKEY", 3));
            Assert.Equal("PASS|JSMITH", Column("RESULT||'|'||RESULTBY", "LICINSP", "LICINSPKEY", 4));
            // Closing after the save refreshed the search, which no longer lists 3 and 4.
            Assert.Equal(new[] { 5, 8, 11, 12, 14, 17 }, Keys(a));
        }

        [Fact]
        public void NextToAnInspectionOfTheSameTypeKeepsSaveDisabledWithoutTheRecordRight()
        {
            // inspections 4 and 16 are both Food FIRE inspections; NORIGHTS may not record results
            ServerApplication.SetCurrentUser("NORIGHTS");
            VisualApplet a = StartRecord(4);
            // A page holding just the tpResultInfo tab pane is attached before the initial load.
            LicenseInspectionRecordResult page = new LicenseInspectionRecordResult { AppletInstance = a };
            page.Controls.Add(new TabPane { ID = "tpResultInfo" });
            a.VContext.Page = page;
            a.CallInitialLoad();
            // The page moves to inspection 16, with false as the handler's second argument.
            AppletManager.Invoke(a, "InfoNextButtonClicked", new object[] { 16, false });
            // Only the last disable command sent for btnInspectionRecord counts, since it is the
            // one left in force after moving to the next inspection.
            Assert.True(a.PendingCommands.OfType<CmdSetInternalButtonDisabled>().Last(c => c.ButtonId == "btnInspectionRecord").Disabled);
        }

        [Fact]
        public void OfSeveralLicenceDetailsMarkedForDeletionOnlyThoseTheUserMayDeleteGo()
        {
            // licence 5 of inspection 11 holds Liquor Class (detail 5), which JSMITH may not delete; Seating Capacity is added
            VisualApplet a = StartRecord(11);
            a.VContext.Page = new Page { AppletInstance = a };
            Grid grid = new Grid { ID = "gridApplicationDetails", Bind = "Inspection.LicenseApplication.LicenseDetails", KeyColumn = "LICDTLKEY" };
            grid.Columns.Add(new GridColumn("LICDTLKEY", "Key", "LicenseDetail.LicenseDetailKey"));
            a.VContext.Page.Controls.Add(grid);
            GridState gs = grid.State;
            // Closing the detail popup adds a detail row; after that the grid holds two rows, the
            // existing Liquor Class detail and the added one.
            AppletManager.Invoke(a, "DetailPopupClosed", new object[] { new object[] { null, null, "2" } });
            Assert.Equal(2, gs.Rows.Count);

            TestSite.SelectKeys(gs, gs.Keys.Cast<int>().ToArray());
            // Every row is both selected and marked as deleted before the grid's delete runs.
            gs.DeletedKeys.AddRange(gs.SelectedKeys);
            a.CallDeleteGridRows(gs, grid.Bind);
            // The refusal for Liquor Class is the last validation message.
            Assert.Equal("User does not have access to delete Liquor Class application details.", a.ValidationMessages.Values.Last());
            // Licence 5 still stores only detail 5; the added detail is not in the table.
            Assert.Equal("5", Column("group_concat(LICDTLKEY)", "LICDTL", "LICKEY", 5));
        }
    }
}
