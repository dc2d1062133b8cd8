// Job 1 (issue 5): create a licence inspection through CreateLicenseInspectionApplet; run on the module's own seed data.
using System;
using Mono.Data.Sqlite;
using Welririx.CDR.BusinessLicense;
using Welririx.Core;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.Tests
{
    [Collection("ServerApplication")]
    public class CreateInspectionTests
    {
        private const string Create = "Welririx.CDR.BusinessLicense.CreateLicenseInspectionApplet";

        private readonly AppletSession m_Session = new AppletSession();

        public CreateInspectionTests()
        {
            TestSite.UseModuleData("JSMITH");
        }

        /// <summary>The create applet started like the launcher does.</summary>
        private VisualApplet Start(params object[] args)
        {
            AppletManager.Clear(m_Session);
            VisualApplet a = AppletManager.Create(Create, m_Session);
            Assert.True(AppletManager.Start(a, args).IsSuccess);
            return a;
        }

        /// <summary>What the page posts: each box's text into its control value and its bound component.</summary>
        private static void Type(VisualApplet a, params string[] boxBindValue)
        {
            for (int i = 0; i < boxBindValue.Length; i += 3)
            {
                a.VContext.ControlValues[a.GetDecoratedKey(boxBindValue[i])] = boxBindValue[i + 2];
                a.WriteBind("Inspection." + boxBindValue[i + 1], boxBindValue[i + 2]);
            }
        }

        private static void Fill(VisualApplet a, string licence, string type, string scheduled, string assignee, string result = "")
        {
            Type(a, "ebApplicationNumber", "LicenseApplication.LicenseNumber", licence,
                "ebInspectionType", "InspectionType.Code", type,
                "ebInspectionDescription", "InspectionType.Description", "",
                "ebScheduledDateTime", "ScheduledDateTime", scheduled,
                "ebAssignedTo", "AssignedTo.EmployeeID", assignee,
                "ebInspectionResult", "InspectionResult.Code", result);
        }

        private static long Scalar(string sql)
        {
            using (SqliteConnection c = new SqliteConnection("Data Source=" + ServerApplication.DatabasePath))
            using (SqliteCommand cmd = new SqliteCommand(sql, c))
            {
                c.Open();
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void AResultThatSchedulesAReInspectionOpensTheDialogAndOkSavesBoth()
        {
            VisualApplet a = Start();
            Fill(a, "BL-2026-0001", "INITIAL", "2026-12-16 10:00", "JSMITH", "FAIL");
            long before = Scalar("SELECT MAX(LICINSPKEY) FROM LICINSP");
            Result r = AppletManager.Invoke(a, "SaveLicInspection", new object[0]);
            Assert.EndsWith("/LicenseReInspection.aspx", a.CurrentView);
            a.WriteBind("ReInspection.ScheduledDateTime", new DateTime(2026, 12, 23, 10, 0, 0));
            a.WriteBind("ReInspection.AssignedTo.EmployeeID", "BLEE");
            r = AppletManager.Invoke(a, "OnReInspectionOkay", new object[0]);
            Assert.True(r.IsSuccess, r.Description + string.Join("|", m_Session.Messages) + string.Join("|", a.ValidationMessages.Values));
            Assert.Equal(before + 2, Scalar("SELECT MAX(LICINSPKEY) FROM LICINSP"));
        }
    }
}
