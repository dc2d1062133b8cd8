// Popups as their callers use them (issue 10): the rules of the type, inspection, result-code and detail-type popups, on the module's seed data.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Welririx.CDR.BusinessLicense;
using Welririx.Core;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Tests
{
    /// <summary>
    /// Both test classes share this xUnit collection, so their tests run one after another and do
    /// not overlap on the shared seed data.
    /// </summary>
    [Collection("ServerApplication")]
    public class PopupTests
    {
        /// <summary>
        /// Namespace prefix added to the short applet names passed to Start.
        /// </summary>
        private const string BL = "Welririx.CDR.BusinessLicense.";

        private readonly AppletSession m_Session = new AppletSession();

        public PopupTests()
        {
            TestSite.UseModuleData("JSMITH");
        }

        private VisualApplet Start(string applet, params object[] args)
        {
            // Clearing before each start matters in tests that start several popups in turn:
            // LastChild and the component lookups then see only the newest applet.
            AppletManager.Clear(m_Session);
            return TestSite.Start(m_Session, BL + applet, args);
        }

        /// <summary>A grid of the layout as the page registers it, holding the columns the applet reads.</summary>
        private static GridState AddGrid(VisualApplet a, string id, string bind, string keyColumn, params string[] nameAndBind)
        {
            Grid g = new Grid { ID = id, Bind = bind, KeyColumn = keyColumn };
            // nameAndBind holds pairs. Each even entry is a column name, used as both name and
            // header, and the next entry is its bind path. An odd count throws
            // IndexOutOfRangeException at i + 1.
            for (int i = 0; i < nameAndBind.Length; i += 2)
            {
                g.Columns.Add(new GridColumn(nameAndBind[i], nameAndBind[i], nameAndBind[i + 1]));
            }
            // The state is keyed by the decorated id, the name the control would post under.
            GridState gs = new GridState(a.GetDecoratedKey(id), g, a);
            // Stored in the posted control values under that id, as a posted grid would be.
            a.VContext.ControlValues[gs.ID] = gs;
            // Saves the grid's id under SearchApplet.EditBoxGridName in the applet's state.
            a.SaveStateValue(SearchApplet.EditBoxGridName, gs.ID);
            return gs;
        }

        /// <summary>The inspection-type popup's search (effective only) and the codes of the rows it keeps.</summary>
        private static string[] TypeCodes(VisualApplet a)
        {
            // Two columns: INSPTYPEKEY bound to the type key and INSPTYPE bound to the code. The
            // INSPTYPE cells are read back below.
            GridState gs = AddGrid(a, "gdSearch", "InspectionType", "INSPTYPEKEY", "INSPTYPEKEY", "InspectionType.InspectionTypeKey",
                "INSPTYPE", "InspectionType.Code");
            // Effective-only is ticked, so expired types such as OLDCHECK are left out of the
            // lists compared in the tests.
            a.VContext.ControlValues[a.GetDecoratedKey("ckEffectiveOnly")] = true;
            Assert.True(AppletManager.Invoke(a, "PerformSearch", new object[0]).IsSuccess);
            // Codes are sorted so the comparisons do not depend on the order of rows.
            return gs.Rows.Cast<GridState.GridRow>().Select(r => (string)r.Cells["INSPTYPE"].Value).OrderBy(c => c).ToArray();
        }

        private static void Revoke(string employeeId, string path)
        {
            // Removes the user's grants for every access id with that path. The change lasts for
            // the rest of the test, so later starts see the narrower rights.
            TestSite.Scalar("DELETE FROM ACCESSGRANT WHERE EMPLOYEEID = @p0 AND ACCESSID IN (SELECT ACCESSID FROM ACCESSPATH WHERE PATH = @p1)", employeeId, path);
        }

        [Fact]
        public void TypePopup_EndorsementTypesOnlyWhenAskedFor()
        {
            // Liquor (4): ENDORSE has the endorsement add-on state, OLDCHECK has expired
            Assert.Equal(new[] { "INITIAL" }, TypeCodes(Start("LicenseInspectionTypePopupApplet", true, 4)));
            // The same licence type 4, with three more start arguments, the last one true, adds
            // ENDORSE to INITIAL.
            Assert.Equal(new[] { "ENDORSE", "INITIAL" }, TypeCodes(Start("LicenseInspectionTypePopupApplet", true, 4, false, false, true)));
            // a licence type is required and none is given
            Assert.Empty(TypeCodes(Start("LicenseInspectionTypePopupApplet", true, 1, false, true, true)));
        }

        [Fact]
        public void TypePopup_RestrictedKeepsTypesWithTheTypeOrTheStatusRight()
        {
            // inspection 7 is on BL-2026-0003 (Retail, ACTIVE); JSMITH holds no AUDIT rights but the ACTIVE status right
            Inspection insp = new Inspection { InspectionKey = 7 };
            Assert.True(insp.LoadByKey().IsSuccess);
            // One argument array serves both starts, so only the revoked right differs between the
            // two lists.
            object[] args = { true, insp, true, "", "", false };
            Assert.Equal(new[] { "AUDIT", "INITIAL", "SIGNAGE" }, TypeCodes(Start("LicenseInspectionTypePopupApplet", args)));

            // Once the ACTIVE status right is gone, AUDIT drops out while INITIAL and SIGNAGE
            // stay. AUDIT was kept only through that status right.
            Revoke("JSMITH", "CDR/Business License/Status Codes/Inspection/Create Inspection/Create/Status/ACTIVE");
            Assert.Equal(new[] { "INITIAL", "SIGNAGE" }, TypeCodes(Start("LicenseInspectionTypePopupApplet", args)));
        }

        [Fact]
        public void InspectionPopup_ANumberRangeListsThoseInspections()
        {
            VisualApplet a = Start("LicenseInspectionPopupApplet", true);
            Page page = new Page { AppletInstance = a };
            a.VContext.Page = page;
            SearchRange range = new SearchRange { ID = "srInspNo", Bind = "Inspection.InspectionKey", DataType = "int" };
            page.Controls.Add(range);
            range.FindControl("srInspNo_From"); // makes its From and To boxes, as the page's init does
            Grid grid = new Grid { ID = "gdSearch", Bind = "Inspection", KeyColumn = "INSPKEY" };
            grid.Columns.Add(new GridColumn("INSPKEY", "Inspection #", "Inspection.InspectionKey"));
            page.Controls.Add(grid);
            // Posted names are the instance id, an underscore, the range id and the _From or _To
            // suffix.
            string id = a.VContext.InstanceId;
            page.ApplyPosted(new NameValueCollection { { id + "_srInspNo_From", "4" }, { id + "_srInspNo_To", "6" } });
            Assert.True(AppletManager.Invoke(a, "PerformSearch", new object[0]).IsSuccess);
            // The range is inclusive at both ends: From 4 and To 6 give the three keys 4, 5 and 6.
            Assert.Equal(new[] { 4, 5, 6 }, grid.State.Keys.Cast<int>().OrderBy(k => k));
        }

        /// <summary>The result-code popup's search with the effective-only box as given; the codes it lists.</summary>
        private static string[] ResultCodes(VisualApplet a, bool effectiveOnly)
        {
            a.VContext.ControlValues[a.GetDecoratedKey("ckEffectiveOnly")] = effectiveOnly;
            // This popup is read from its "InspectionResults" component, not from a grid.
            Assert.True(AppletManager.Invoke(a, "OnInspectionResultSearch", new object[0]).IsSuccess);
            return ((IEnumerable<IInspectionResult>)a.CompList.GetByID("InspectionResults")).Select(r => r.Code).OrderBy(c => c).ToArray();
        }

        [Fact]
        public void ResultCodePopup_EffectiveOnlyHidesRetiredCodesWithAndWithoutFilterGroups()
        {
            // without groups: every code; OLDPASS expired 30 days ago
            VisualApplet all = Start("LicenseInspectionResultCodePopupApplet", new InspectionResult());
            // The same applet is searched twice with the box flipped, so only the effective-only
            // flag changes between the two lists.
            Assert.DoesNotContain("OLDPASS", ResultCodes(all, true));
            Assert.Contains("OLDPASS", ResultCodes(all, false));

            // inspection 3 (FOLLOWUP) reaches the "Standard Results" group
            Inspection insp = new Inspection { InspectionKey = 3 };
            Assert.True(insp.LoadByKey().IsSuccess);
            InspectionCollection inspections = new InspectionCollection();
            inspections.Add(insp);
            // Passing a collection with inspection 3 limits the list to the codes of that
            // inspection's filter group.
            VisualApplet grouped = Start("LicenseInspectionResultCodePopupApplet", new InspectionResult(), inspections);
            Assert.Equal(new[] { "CLOSED", "COMPLY", "FAIL", "NOACCESS", "PARTIAL", "PASS" }, ResultCodes(grouped, true));
            // With the box cleared, the retired code comes back even inside the group.
            Assert.Contains("OLDPASS", ResultCodes(grouped, false));
        }

        [Fact]
        public void ResultCodePopup_DeleteIsRefusedWhileTheCodeIsInUse()
        {
            VisualApplet a = Start("LicenseInspectionResultCodePopupApplet", new InspectionResult());
            // Runs the search first so the component holds the codes that the grid refresh below
            // reads.
            ResultCodes(a, true);
            GridState gs = AddGrid(a, "gInspResult", "InspectionResults", "RESULT", "RESULT", "InspectionResult.Code");
            // Fills the grid's rows from the bound component before deleting.
            gs.Refresh(true);
            foreach (string code in new[] { "PASS", "SIGNOK" })
            {
                // Cleared on each pass, so every call deletes just the one code added next.
                gs.DeletedKeys.Clear();
                gs.DeletedKeys.Add(code);
                a.CallDeleteGridRows(gs, "InspectionResults");
            }
            // PASS is the result of inspection 2; SIGNOK of none
            Assert.Equal(1L, TestSite.Scalar("SELECT COUNT(*) FROM LICINSPRESULT WHERE RESULT = 'PASS'"));
            // PASS still has its one row after the delete, so the refusal left it in place;
            // SIGNOK, used by no inspection, is gone.
            Assert.Equal(0L, TestSite.Scalar("SELECT COUNT(*) FROM LICINSPRESULT WHERE RESULT = 'SIGNOK'"));
        }

        /// <summary>The detail types the popup lists for the inspection key (restricted or not).</summary>
        private string[] DetailTypes(params object[] args)
        {
            VisualApplet a = Start("LicenseInspectionDetailsPopupApplet", args);
            // The bind is null here. Rows come from CallInitialLoad below, not from a search.
            GridState gs = AddGrid(a, "InspectionDetailTypeGrid", null, "APLICINSPDTLTYPEKEY", "APLICINSPDTLTYPEKEY", "InspectionDetailType.InspectionDetailTypeKey",
                "DESCRIPT", "InspectionDetailType.Description");
            a.VContext.Page = new Welririx.UI.Web.Controls.Page();
            Assert.True(a.CallInitialLoad().IsSuccess);
            // Descriptions are not sorted, so the expected lists below follow the popup's own
            // order.
            return gs.Rows.Cast<GridState.GridRow>().Select(r => (string)r.Cells["DESCRIPT"].Value).ToArray();
        }

        [Fact]
        public void DetailTypesPopup_RestrictedByTheAddRightAndTheLicenceStatus()
        {
            // inspection 2: Food licence BL-2026-0001, ACTIVE; "Linked Note" has no rights item
            Assert.Contains("Linked Note (no rights item)", DetailTypes(2));
            // With true as the second argument the list is restricted, and the item without a
            // rights entry drops out, leaving three.
            Assert.Equal(new[] { "Fire Extinguisher Check", "Kitchen Hygiene Checklist", "Temperature Log" }, DetailTypes(2, true));

            Revoke("JSMITH", "CDR/Business License/Inspection Detail Types/Temperature Log/Add");
            // Revoking the Add right of one detail type removes only that type.
            Assert.Equal(new[] { "Fire Extinguisher Check", "Kitchen Hygiene Checklist" }, DetailTypes(2, true));

            Revoke("JSMITH", "CDR/Business License/Status Codes/Inspection/Inspection Detail/Add/Status/ACTIVE");
            // Without the detail Add right for ACTIVE, the status of this licence, no type is
            // left.
            Assert.Empty(DetailTypes(2, true));
        }

        /// <summary>The licence detail types the popup opened by the viewer's Add lists.</summary>
        private string[] LicenceDetailTypes(int inspectionKey)
        {
            VisualApplet viewer = Start("LicenseInspectionViewerApplet", inspectionKey);
            viewer.VContext.Page = new Welririx.UI.Web.Controls.Page { AppletInstance = viewer };
            // The licence-detail popup is reached as the viewer's Add opens it, and read back as
            // the viewer's newest child.
            Assert.True(AppletManager.Invoke(viewer, "OnAddLicenseDetail", new object[0]).IsSuccess);
            VisualApplet a = TestSite.LastChild(viewer, m_Session);
            GridState gs = AddGrid(a, "gdDetailTypes", "LicenseDetailType", "LICDTLTYPEKEY", "LICDTLTYPEKEY", "LicenseDetailType.LicenseDetailTypeKey",
                "DESCRIPT", "LicenseDetailType.Description");
            // A search, unlike the inspection-detail popup, which lists on initial load.
            Assert.True(AppletManager.Invoke(a, "PerformSearch", new object[0]).IsSuccess);
            return gs.Rows.Cast<GridState.GridRow>().Select(r => (string)r.Cells["DESCRIPT"].Value).OrderBy(d => d).ToArray();
        }

        [Fact]
        public void LicenceDetailTypesPopup_RestrictedByTheAddRightAndTheLicenceStatus()
        {
            // inspection 2: Food licence BL-2026-0001, ACTIVE
            Revoke("JSMITH", "CDR/Business License/License Detail Types/Seating Capacity/Add");
            // With the Seating Capacity Add right gone, only Opening Hours remains.
            Assert.Equal(new[] { "Opening Hours" }, LicenceDetailTypes(2));

            Revoke("JSMITH", "CDR/Business License/Status Codes/License Detail/Add/Status/ACTIVE");
            // Revoking the ACTIVE status right for licence details empties the list, even for the
            // type whose Add right is still held.
            Assert.Empty(LicenceDetailTypes(2));
        }
    }
}
