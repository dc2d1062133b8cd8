// Job 1 (issue 5): create a licence inspection through CreateLicenseInspectionApplet; run on the module's own seed data.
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
    [Collection("ServerApplication")]
    public class CreateInspectionTests
    {
        /// <summary>
        /// Full type name of the create applet, handed to TestSite.Start by the Save helper and by
        /// the popup tests.
        /// </summary>
        private const string Create = "Welririx.CDR.BusinessLicense.CreateLicenseInspectionApplet";

        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test starts with its
        /// own session and no applets left over from another test.
        /// </summary>
        private readonly AppletSession m_Session = new AppletSession();

        public CreateInspectionTests()
        {
            // Runs before each test. The keys, licence numbers and row strings asserted below
            // (licence 2, type key 2, FIRE numbers 1 and 2) all depend on this seed and on the
            // user given here.
            TestSite.UseModuleData("JSMITH");
        }

        /// <summary>The create applet started like the launcher does, the page's boxes typed, Save clicked.</summary>
        private VisualApplet Save(string licence, string type, string assignee, string result = "", params object[] start)
        {
            // Drops the session's applets so that the Single() lookups after a save can only find
            // the applets this save opened.
            AppletManager.Clear(m_Session);
            // Extra start arguments are passed straight to the applet, as the endorsement test
            // does with a loaded Endorsement.
            VisualApplet a = TestSite.Start(m_Session, Create, start);
            TestSite.Post(a, "ebApplicationNumber", "Inspection.LicenseApplication.LicenseNumber", licence);
            TestSite.Post(a, "ebInspectionType", "Inspection.InspectionType.Code", type);
            // The description box is posted blank. In the prefix test the saved row still carries
            // type key 2, so the typed code alone picks the type.
            TestSite.Post(a, "ebInspectionDescription", "Inspection.InspectionType.Description", "");
            // Every save uses this schedule, and Row reads it back with seconds added (10:00
            // becomes 10:00:00).
            TestSite.Post(a, "ebScheduledDateTime", "Inspection.ScheduledDateTime", "2026-12-16 10:00");
            TestSite.Post(a, "ebAssignedTo", "Inspection.AssignedTo.EmployeeID", assignee);
            // An empty result is the default. In the Row string it comes back as a single space
            // after the last '|'.
            TestSite.Post(a, "ebInspectionResult", "Inspection.InspectionResult.Code", result);
            // The helper returns the applet and asserts nothing, so each test can check the
            // current view or the validation messages after Save.
            AppletManager.Invoke(a, "SaveLicInspection", new object[0]);
            return a;
        }

        private static long LastKey()
        {
            // The highest inspection key. Tests read it before and after a save: before + 1 means
            // exactly one row was added, and an unchanged value means nothing was saved.
            return Convert.ToInt64(TestSite.Scalar("SELECT MAX(LICINSPKEY) FROM LICINSP"));
        }

        private static string Row(long key)
        {
            // Joins licence key, type key, schedule, assignee and result with '|' so that one
            // Equal checks the whole row. @p0 is bound to key.
            return (string)TestSite.Scalar("SELECT LICKEY || '|' || INSPTYPEKEY || '|' || SCHEDDTTM || '|' || ASSIGNEDTO || '|' || RESULT FROM LICINSP WHERE LICINSPKEY = @p0", key);
        }

        [Fact]
        public void ATypedPrefixOfOneTypeCreatesTheInspectionAndTheStatusLinkOpensTheViewer()
        {
            long before = LastKey();
            Save("BL-2026-0001", "INI", "BLEE");
            Assert.Equal(before + 1, LastKey());
            // licence 2, type INITIAL (2) of its licence type Food
            Assert.Equal("2|2|2026-12-16 10:00:00|BLEE| ", Row(before + 1));

            // The save leaves one status applet in the session. Single() throws if there is none,
            // or more than one.
            VisualApplet status = m_Session.Applets.Values.OfType<LicenseApplicationStatusApplet>().Single();
            // The status applet's "Number" state holds the new inspection key as a string.
            Assert.Equal((before + 1).ToString(), status.GetStateValue("Number"));
            Assert.True(AppletManager.Invoke(status, "OnViewInspection", new object[0]).IsSuccess);
            VisualApplet viewer = m_Session.Applets.Values.OfType<LicenseInspectionViewerApplet>().Single();
            // The viewer opened from the status link loads the inspection just created, not an
            // older one.
            Assert.Equal(before + 1, ((IInspection)viewer.CompList.GetByID("Inspection")).InspectionKey);
        }

        [Fact]
        public void StartedForAnEndorsementItSavesTheInspectionAndItsEndorsementActivity()
        {
            long before = LastKey();
            // endorsement 2: outdoor patio of BL-2026-0004 (licence 5, Liquor); ENDORSE (10) is its endorsement type
            Endorsement endorsement = new Endorsement { PrimaryKey = 2 };
            // The endorsement is loaded from the seed first, then passed to Save as the applet's
            // start argument.
            Assert.True(endorsement.LoadByKey().IsSuccess);
            Save("BL-2026-0004", "ENDORSE", "JSMITH", "", endorsement);
            Assert.Equal("5|10|2026-12-16 10:00:00|JSMITH| ", Row(before + 1));
            // Besides the inspection row, the save writes an ENDORSEACT row tying endorsement 2
            // and licence 5 to the new inspection key.
            Assert.Equal("2|5", TestSite.Scalar("SELECT ENDORSEMENTKEY || '|' || LICKEY FROM ENDORSEACT WHERE LICINSPKEY = @p0", before + 1));
        }

        [Fact]
        public void AResultThatSchedulesAReInspectionOpensTheDialogAndOkSavesBoth()
        {
            long before = LastKey();
            VisualApplet a = Save("BL-2026-0001", "INITIAL", "JSMITH", "FAIL");
            // A FAIL result sends the applet to the re-inspection page instead of saving.
            Assert.EndsWith("/LicenseReInspection.aspx", a.CurrentView);
            // Nothing is written while the dialog is open.
            Assert.Equal(before, LastKey());

            // The dialog's values are written straight to the bound fields, with a date a week
            // after the first inspection.
            a.WriteBind("ReInspection.ScheduledDateTime", new DateTime(2026, 12, 23, 10, 0, 0));
            a.WriteBind("ReInspection.AssignedTo.EmployeeID", "BLEE");
            Assert.True(AppletManager.Invoke(a, "OnReInspectionOkay", new object[0]).IsSuccess);
            Assert.Equal("2|2|2026-12-16 10:00:00|JSMITH|FAIL", Row(before + 1));
            // OK saves both rows with consecutive keys. The first keeps FAIL; the second has the
            // new schedule and assignee, the same licence and type, and a blank result.
            Assert.Equal("2|2|2026-12-23 10:00:00|BLEE| ", Row(before + 2));
        }

        [Fact]
        public void ACorrectedLicenceNumberIsTheOneTheInspectionIsSavedUnder()
        {
            long before = LastKey();
            // no licence number (refused), then BL-2026-0001 with a non-inspector (refused), then BL-2026-0002
            VisualApplet a = Save("", "INITIAL", "JSMITH");
            foreach (string[] fix in new[] { new[] { "BL-2026-0001", "TCLARK" }, new[] { "BL-2026-0002", "JSMITH" } })
            {
                TestSite.Post(a, "ebApplicationNumber", "Inspection.LicenseApplication.LicenseNumber", fix[0]);
                TestSite.Post(a, "ebAssignedTo", "Inspection.AssignedTo.EmployeeID", fix[1]);
                AppletManager.Invoke(a, "SaveLicInspection", new object[0]);
            }
            // Three save attempts, but only one row.
            Assert.Equal(before + 1, LastKey());
            // The saved licence key, 3, is that of the last number typed, not of either refused
            // attempt.
            Assert.Equal(3L, TestSite.Scalar("SELECT LICKEY FROM LICINSP ORDER BY LICINSPKEY DESC LIMIT 1"));
        }

        [Fact]
        public void ANewInspectionIsNumberedNextForItsLicenceAndType()
        {
            // the seed holds FIRE inspections 1 and 2 of BL-2026-0001
            Save("BL-2026-0001", "FIRE", "JSMITH");
            // INSPTYPENO of the newest row is 3, one past the two FIRE inspections already seeded
            // for that licence.
            Assert.Equal(3L, TestSite.Scalar("SELECT INSPTYPENO FROM LICINSP ORDER BY LICINSPKEY DESC LIMIT 1"));
        }

        [Fact]
        public void ALicencePickedInTheLicencePopupGoesIntoTheLicenceBox()
        {
            // No Save here, so the create applet is started directly in this test's fresh session.
            VisualApplet a = TestSite.Start(m_Session, Create);
            a.VContext.SourceID = "ebApplicationNumber";
            Assert.True(AppletManager.Invoke(a, "LicApplicationsPopup", new object[0]).IsSuccess);
            // LastChild returns the popup just opened under the create applet.
            VisualApplet popup = TestSite.LastChild(a, m_Session);
            TestSite.PostView(popup, "LicensesPopup.ascx", new NameValueCollection { { popup.GetDecoratedKey("ebLicNumber"), "BL-2026-0003" } });
            // The grid is built by hand with the ID, bind and key column the page would register,
            // since no page is rendered here.
            Grid grid = new Grid { ID = "gdLicenses", Bind = "LicenseApplication", KeyColumn = "LICNO" };
            grid.Columns.Add(new GridColumn("LICNO", "License #", "LicenseApplication.LicenseNumber"));
            popup.VContext.Page.Controls.Add(grid);
            Assert.True(AppletManager.Invoke(popup, "PerformSearch", new object[0]).IsSuccess);
            // The search on that number keeps exactly one key.
            Assert.Equal(new object[] { "BL-2026-0003" }, grid.State.Keys.ToArray());

            grid.State.Select(new[] { 0 });
            // Closing with the grid state whose row 0 is selected hands the selection back to the
            // parent.
            Assert.True(AppletManager.Invoke(popup, "CloseModalView", new object[] { grid.State }).IsSuccess);
            Assert.Equal("BL-2026-0003", a.GetControlValue("ebApplicationNumber"));
        }

        [Fact]
        public void ATypePickedInTheTypePopupPutsItsCodeAndDescriptionInTheirBoxes()
        {
            VisualApplet a = TestSite.Start(m_Session, Create);
            TestSite.Post(a, "ebApplicationNumber", "Inspection.LicenseApplication.LicenseNumber", "BL-2026-0001");
            TestSite.Post(a, "ebInspectionType", "Inspection.InspectionType.Code", "FOL");
            TestSite.Post(a, "ebInspectionDescription", "Inspection.InspectionType.Description", "");
            a.VContext.SourceID = "ebInspectionType";
            Assert.True(AppletManager.Invoke(a, "LicInspectionTypePopup", new object[0]).IsSuccess);
            VisualApplet popup = TestSite.LastChild(a, m_Session);
            // The popup gets a page whose AppletInstance is the popup itself, so the grid added
            // below belongs to it.
            popup.VContext.Page = new Page { AppletInstance = popup };
            Grid grid = new Grid { ID = "gdSearch", Bind = "InspectionType", KeyColumn = "INSPTYPEKEY" };
            grid.Columns.Add(new GridColumn("INSPTYPEKEY", "Key", "InspectionType.InspectionTypeKey"));
            grid.Columns.Add(new GridColumn("INSPTYPE", "Inspection Type", "InspectionType.Code"));
            grid.Columns.Add(new GridColumn("DESCRIPT", "Description", "InspectionType.Description"));
            popup.VContext.Page.Controls.Add(grid);
            // Effective-only is ticked, as in the popup tests.
            popup.VContext.ControlValues[popup.GetDecoratedKey("ckEffectiveOnly")] = true;
            Assert.True(AppletManager.Invoke(popup, "PerformSearch", new object[0]).IsSuccess);
            // Of the types matching the typed prefix, only key 3 remains.
            Assert.Equal(new object[] { 3 }, grid.State.Keys.ToArray());

            grid.State.Select(new[] { 0 });
            Assert.True(AppletManager.Invoke(popup, "CloseModalView", new object[] { grid.State }).IsSuccess);
            // Closing writes both the full code and its description into the create applet's
            // boxes, replacing the prefix and the blank description.
            Assert.Equal("FOLLOWUP", a.GetControlValue("ebInspectionType"));
            Assert.Equal("Follow-up inspection", a.GetControlValue("ebInspectionDescription"));
        }

        [Fact]
        public void AnExpiredTypeIsRefusedAsInvalid4115003AndNothingIsSaved()
        {
            long before = LastKey();
            // OLDCHECK of Liquor expired 30 days ago; AddInspection answers 4115003
            VisualApplet a = Save("BL-2026-0004", "OLDCHECK", "JSMITH");
            // The refusal is shown against the type box, with the text stored under
            // "InvalidInspType" in the application strings.
            Assert.Equal(ServerApplication.Strings.Get("InvalidInspType"), a.ValidationMessages["ebInspectionType"]);
            // LastKey is unchanged, so the refused save added no row.
            Assert.Equal(before, LastKey());
        }

        [Fact]
        public void AnAssigneeWhoIsNoInspectorIsRefusedAndNothingIsSaved()
        {
            long before = LastKey();
            VisualApplet a = Save("BL-2026-0001", "INITIAL", "TCLARK");
            // This refusal is attached to the assignee box instead.
            Assert.Equal(ServerApplication.Strings.Get("InvalidAssignee"), a.ValidationMessages["ebAssignedTo"]);
            Assert.Equal(before, LastKey());
        }

        [Fact]
        public void ATypeTheUserHasNoCreateRightForIsRefusedAndNothingIsSaved()
        {
            long before = LastKey();
            // JSMITH holds no right on AUDIT inspections of Retail licences
            VisualApplet a = Save("BL-2026-0003", "AUDIT", "JSMITH");
            // A missing create right is reported on the type box, under its own string key.
            Assert.Equal(ServerApplication.Strings.Get("InvalidUseAccessInspType"), a.ValidationMessages["ebInspectionType"]);
            Assert.Equal(before, LastKey());
        }
    }
}
