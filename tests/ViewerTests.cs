// Job 4 (issue 8): view an inspection through LicenseInspectionViewerApplet; job 8: an inspection detail with its log. Run on the module's own seed data.
using System;
using System.Collections.Specialized;
using System.Linq;
using Welririx.CDR.BusinessLicense;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another; every test here resets the static
    /// ServerApplication state (data directory, signed-in user), so parallel runs would overwrite
    /// each other's database and user.
    /// </summary>
    [Collection("ServerApplication")]
    public class ViewerTests
    {
        /// <summary>
        /// Moniker handed to AppletManager.Create by Open, and also set as the site tab page's
        /// Moniker in FirstLoad.
        /// </summary>
        private const string Viewer = "Welririx.CDR.BusinessLicense.LicenseInspectionViewerApplet";

        /// <summary>
        /// One session per test instance; messages raised by any viewer opened in a test collect in
        /// m_Session.Messages, which EditNeedsTheUpdateRightOfTheInspectionType counts.
        /// </summary>
        private readonly AppletSession m_Session = new AppletSession();

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts on its own fresh copy of
        /// the seed database with JSMITH signed in.
        /// </summary>
        public ViewerTests()
        {
            TestSite.UseModuleData("JSMITH");
        }

        /// <summary>The viewer started like the launcher does, on one inspection, shown on a page.</summary>
        private VisualApplet Open(int inspectionKey)
        {
            // Clearing the session first lets one test open several viewers in turn, as the tests
            // below do.
            AppletManager.Clear(m_Session);
            VisualApplet a = TestSite.Start(m_Session, Viewer, inspectionKey);
            // A bare page gives the grids the tests add a place to live; FirstLoad swaps in a
            // LicenseInspectionViewer page instead.
            a.VContext.Page = new Page { AppletInstance = a };
            return a;
        }

        /// <summary>
        /// The first day after today that falls on the given weekday, at 10:00; today itself never
        /// counts, so on a Saturday, Next(Saturday) returns the Saturday seven days later.
        /// </summary>
        private static DateTime Next(DayOfWeek day)
        {
            DateTime d = DateTime.Today.AddDays(1);
            while (d.DayOfWeek != day)
            {
                d = d.AddDays(1);
            }
            return d.AddHours(10);
        }

        [Fact]
        public void ViewerShowsTheInspectionAndSavesAScheduleItsTypeAllows()
        {
            // inspection 4: FIRE, whose schedule condition refuses weekends
            VisualApplet a = Open(4);
            // The viewer keeps the loaded inspection in its component list under the id
            // "Inspection".
            IInspection insp = (IInspection)a.CompList.GetByID("Inspection");
            Assert.Equal(4, insp.InspectionKey);
            Assert.Equal("/BusinessLicense/LicenseInspectionViewer.aspx", a.CurrentView);
            // the history tab lists the licence's inspections
            Assert.True(((InspectionCollection)insp.LicenseApplication.Inspections).Load().IsSuccess);
            // Sorted before comparing, because the test does not depend on the order the
            // collection loads in.
            Assert.Equal(new[] { 2, 3, 4, 16 }, insp.LicenseApplication.Inspections.Cast<IInspection>().Select(i => i.InspectionKey).OrderBy(k => k));

            // Read before the refused save, so the check below shows the refusal wrote nothing.
            object before = TestSite.Scalar("SELECT SCHEDDTTM FROM LICINSP WHERE LICINSPKEY = 4");
            // Edit comes first because UpdateRule saves nothing unless an Edit succeeded.
            AppletManager.Invoke(a, "InfoEditButtonClicked", new object[] { "btEdit" });
            insp.ScheduledDateTime = Next(DayOfWeek.Saturday);
            Result refused = AppletManager.Invoke(a, "UpdateRule", new object[0]);
            Assert.True(refused.HasFailed);
            Assert.Equal("FIRE cannot be scheduled.", refused.Description);
            Assert.Equal(before, TestSite.Scalar("SELECT SCHEDDTTM FROM LICINSP WHERE LICINSPKEY = 4"));

            DateTime tuesday = Next(DayOfWeek.Tuesday);
            insp.ScheduledDateTime = tuesday;
            Assert.True(AppletManager.Invoke(a, "UpdateRule", new object[0]).IsSuccess);
            // The saved value comes back as text in this exact format, so the expected value is
            // formatted the same way.
            Assert.Equal(tuesday.ToString("yyyy-MM-dd HH:mm:ss"), TestSite.Scalar("SELECT SCHEDDTTM FROM LICINSP WHERE LICINSPKEY = 4"));
        }

        [Fact]
        public void EditNeedsTheUpdateRightOfTheInspectionType()
        {
            // JSMITH holds no View Inspection/Update right for AUDIT inspections (inspection 9)
            VisualApplet refused = Open(9);
            AppletManager.Invoke(refused, "InfoEditButtonClicked", new object[] { "btEdit" });
            Assert.Equal(ServerApplication.Strings.Get("NoEditAccess"), m_Session.Messages.Last());
            Assert.Null(refused.GetStateValue("Welririx.InfoViewer.Edit"));

            // Taken so the allowed Edit can be shown to add no message.
            int messages = m_Session.Messages.Count;
            VisualApplet allowed = Open(2);
            AppletManager.Invoke(allowed, "InfoEditButtonClicked", new object[] { "btEdit" });
            Assert.Equal(true, allowed.GetStateValue("Welririx.InfoViewer.Edit"));
            Assert.Equal(messages, m_Session.Messages.Count);
        }

        [Fact]
        public void NextShowsTheRowsOfTheNextInspectionInTheTabsGrids()
        {
            // inspection 10 holds two code violations; its re-inspection 11 one (key 4)
            VisualApplet a = Open(10);
            // A grid keyed by CODEVIOLKEY and bound to the inspection's violations, added to the
            // page so its state shows the rows of whatever inspection the viewer currently holds.
            Grid grid = new Grid { ID = "gInspCodeViols", Bind = "Inspection.InspectionCodeViolations", KeyColumn = "CODEVIOLKEY" };
            grid.Columns.Add(new GridColumn("CODEVIOLKEY", "Key", "InspectionCodeViolation.InspectionCodeViolationKey"));
            a.VContext.Page.Controls.Add(grid);
            Assert.Equal(2, grid.State.Rows.Count);

            // After moving to inspection 11, the same grid's state holds only that inspection's
            // single violation (key 4), so the tab grids follow the newly shown inspection.
            Assert.True(AppletManager.Invoke(a, "InfoNextButtonClicked", new object[] { 11, false }).IsSuccess);
            Assert.Equal(new object[] { 4 }, grid.State.Keys.ToArray());
        }

        [Fact]
        public void UpdateSavesOnlyAfterASuccessfulEdit()
        {
            // inspection 9 (AUDIT): Edit is refused, so Update saves nothing
            VisualApplet a = Open(9);
            AppletManager.Invoke(a, "InfoEditButtonClicked", new object[] { "btEdit" });
            // Post sets both the control value and the bound property, as a page post would.
            TestSite.Post(a, "ebInspLocation", "Inspection.Location", "Moved");
            Assert.True(AppletManager.Invoke(a, "UpdateRule", new object[0]).HasFailed);
            Assert.Equal("Back office", TestSite.Scalar("SELECT LOC FROM LICINSP WHERE LICINSPKEY = 9"));

            // inspection 2: after Edit, a scheduled date that is no date is refused and saves nothing
            a = Open(2);
            AppletManager.Invoke(a, "InfoEditButtonClicked", new object[] { "btEdit" });
            // Form keys are the decorated control ids, the same way the page posts them.
            NameValueCollection form = new NameValueCollection
            {
                { a.GetDecoratedKey("ebInspLocation"), "Moved" },
                { a.GetDecoratedKey("ebInspScheduledDateTime"), "2026-13-45 99:00" }
            };
            // The boxes are built from the tab's view markup, so their declared attributes decide
            // how the posted text is read and validated.
            TestSite.PostView(a, "LicenseInspViewerInspectionTab.ascx", form);
            // The result is not checked here; the failure is shown by the validation message, the
            // unchanged row and the missing success command.
            AppletManager.Invoke(a, "UpdateRule", new object[0]);
            Assert.Equal("Scheduled Date/Time must be a valid datetime.", a.ValidationMessages["ebInspScheduledDateTime"]);
            Assert.Equal("Kitchen and dining room", TestSite.Scalar("SELECT LOC FROM LICINSP WHERE LICINSPKEY = 2"));
            Assert.DoesNotContain(a.PendingCommands, c => c is CmdUpdateRecordSuccess);

            // corrected, still in edit mode: Update saves once and the viewer is back to read-only
            form[a.GetDecoratedKey("ebInspScheduledDateTime")] = (string)TestSite.Scalar("SELECT SCHEDDTTM FROM LICINSP WHERE LICINSPKEY = 2");
            TestSite.PostView(a, "LicenseInspViewerInspectionTab.ascx", form);
            Assert.True(AppletManager.Invoke(a, "UpdateRule", new object[0]).IsSuccess);
            Assert.Equal("Moved", TestSite.Scalar("SELECT LOC FROM LICINSP WHERE LICINSPKEY = 2"));
            // A second Update without a new Edit fails, which shows the first successful save
            // returned the viewer to read-only.
            Assert.True(AppletManager.Invoke(a, "UpdateRule", new object[0]).HasFailed);
        }

        /// <summary>The viewer's first load on its page, with the site boxes the site tab holds.</summary>
        private static LicenseInspectionViewer FirstLoad(VisualApplet a)
        {
            // The page holds the tab pane with tabPage3 tied to Rule_swpSite and the three site
            // boxes; CallInitialLoad then runs the viewer's first load against them.
            LicenseInspectionViewer page = new LicenseInspectionViewer { AppletInstance = a };
            a.VContext.Page = page;
            TabPane pane = new TabPane { ID = "tpInspApplInfo" };
            pane.Controls.Add(new TabPage { ID = "tabPage3", Moniker = Viewer, Method = "Rule_swpSite" });
            page.Controls.Add(pane);
            foreach (string id in new[] { "ebAddress", "ebAsset", "ebApplLocation" })
            {
                page.Controls.Add(new EditBox { ID = id });
            }
            a.CallInitialLoad();
            return page;
        }

        private static bool SiteTabShown(VisualApplet a)
        {
            // The last CmdShowTab queued for tabPage3 decides whether the tab shows; Last throws
            // InvalidOperationException if none was queued.
            return a.PendingCommands.OfType<CmdShowTab>().Last(c => c.TabPageId == "tabPage3").Show;
        }

        [Fact]
        public void SiteConstraintsFollowTheLicencesMilestone()
        {
            // inspection 13: licence at milestone 2, whose site constraint is RestrictAll
            VisualApplet a = Open(13);
            FirstLoad(a);
            Assert.False(SiteTabShown(a));

            // inspection 5: milestone 3, Readonly: the boxes show but cannot be changed
            a = Open(5);
            Page page = FirstLoad(a);
            Assert.True(SiteTabShown(a));
            Assert.True(page.FindWx("ebAddress").Visible);
            Assert.False(((EditBox)page.FindWx("ebAddress")).Enabled);
            Assert.False(((EditBox)page.FindWx("ebApplLocation")).Enabled);
            // no asset server licence bought: the asset box stays hidden
            Assert.False(page.FindWx("ebAsset").Visible);

            // inspection 2: milestone 4 only highlights, the boxes stay editable
            a = Open(2);
            page = FirstLoad(a);
            Assert.True(SiteTabShown(a));
            Assert.True(((EditBox)page.FindWx("ebAddress")).Enabled);
        }

        [Fact]
        public void DetailLogShowsTheDetailAndItsLogRows()
        {
            // detail 2 (Kitchen Hygiene Checklist of inspection 2) has log rows 2 and 3
            VisualApplet a = TestSite.Start(m_Session, "Welririx.CDR.BusinessLicense.LicenseInspectionDetailLogApplet", 2);
            Assert.EndsWith("/LicenseInspectionDetailLog.aspx", a.CurrentView);
            Assert.Equal("Kitchen Hygiene Checklist", a.ResolveBind("Detail.InspectionDetailType.Description"));
            Assert.Equal(new[] { 2, 3 }, ((InspectionDetailLogCollection)a.CompList.GetByID("DetailLog")).Select(l => l.InspectionDetailLogKey));
        }

        [Fact]
        public void DeletingAnInspectionDetailNeedsItsTypesDeleteRight()
        {
            VisualApplet a = Open(2);
            Grid grid = new Grid { ID = "gridInspectionDetails", Bind = "Inspection.InspectionDetails", KeyColumn = "INSPDTLKEY" };
            grid.Columns.Add(new GridColumn("INSPDTLKEY", "Detail #", "InspectionDetail.InspectionDetailKey"));
            a.VContext.Page.Controls.Add(grid);
            GridState gs = grid.State;

            // a type already on the inspection is not added again; Fire Extinguisher Check (4) is
            AppletManager.Invoke(a, "OnInspectionDetailPopupClosed", new object[] { new object[] { null, null, "2" } });
            AppletManager.Invoke(a, "OnInspectionDetailPopupClosed", new object[] { new object[] { null, null, "4" } });
            Assert.Equal(2, gs.Rows.Count);
            // Read from the database because the new detail's key is assigned on insert.
            int fire = Convert.ToInt32(TestSite.Scalar("SELECT LICINSPDTLKEY FROM LICINSPDTL WHERE LICINSPKEY = 2 AND APLICINSPDTLTYPEKEY = 4"));

            // JSMITH may not delete Fire Extinguisher Check details, but may delete Kitchen Hygiene Checklist ones
            TestSite.SelectKeys(gs, fire);
            // CallDeleteGridRows deletes the keys in DeletedKeys, so the selection is copied into
            // it.
            gs.DeletedKeys.AddRange(gs.SelectedKeys);
            a.CallDeleteGridRows(gs, grid.Bind);
            Assert.Equal("User does not have access to delete Fire Extinguisher Check inspection details.", a.ValidationMessages.Values.Last());
            // Two rows remain, so the refused detail was not deleted.
            Assert.Equal(2L, TestSite.Scalar("SELECT COUNT(*) FROM LICINSPDTL WHERE LICINSPKEY = 2"));

            // both marked: only the one allowed goes
            TestSite.SelectKeys(gs, fire, 2);
            // Cleared so the keys left over from the refused attempt are not listed twice
            // alongside the new selection.
            gs.DeletedKeys.Clear();
            gs.DeletedKeys.AddRange(gs.SelectedKeys);
            a.CallDeleteGridRows(gs, grid.Bind);
            Assert.Equal(1L, TestSite.Scalar("SELECT COUNT(*) FROM LICINSPDTL WHERE LICINSPKEY = 2"));
            // The row left is the Fire Extinguisher Check detail, so only the deletion JSMITH has
            // the right for went through.
            Assert.Equal((long)fire, TestSite.Scalar("SELECT LICINSPDTLKEY FROM LICINSPDTL WHERE LICINSPKEY = 2"));
        }
    }
}
