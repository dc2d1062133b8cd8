// Runtime tests of the platform stand-in: InitView dispatch, child applets closing, CloseModalView with a
// method name, decorated control keys, binding posted values into components. No web server: the applets
// live in an AppletSession created by the test.
using System.Collections.Generic;
using System.Collections.Specialized;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Xunit;

namespace Welririx.Tests.Runtime
{
    public class RtChild
    {
        public int Number { get; set; }
        public string Code { get; set; }
    }

    public class RtThing : IComponent
    {
        public object PrimaryKey { get; set; }
        public UserInfo UserInfo { get; set; }
        public RtChild Child { get; } = new RtChild();
        public string Name { get; set; }

        public Result LoadByKey()
        {
            return Result.Success;
        }
    }

    public class RtBaseApplet : ChildVisualApplet
    {
        public readonly List<string> Calls = new List<string>();

        public override Result InitView(object key)
        {
            Calls.Add("base-object");
            return Result.Success;
        }
    }

    public class RtDispatchApplet : RtBaseApplet
    {
        public override Result InitView()
        {
            Calls.Add("none");
            return Result.Success;
        }

        // declared without override, like the module does
        public new Result InitView(object key)
        {
            Calls.Add("object:" + key);
            return Result.Success;
        }

        public Result InitView(int key)
        {
            Calls.Add("int:" + key);
            return Result.Success;
        }

        public Result InitView(string code, bool flag)
        {
            Calls.Add("string-bool:" + code + "," + flag);
            return Result.Success;
        }

        public Result InitView(object[] values)
        {
            Calls.Add("packed:" + values.Length);
            return Result.Success;
        }
    }

    public class RtParentApplet : ChildVisualApplet
    {
        public object[] Received;

        public override Result InitView()
        {
            return SetViewPage(PagePath + "/Parent.aspx");
        }

        public Result OpenChild()
        {
            return CallChildApplet(typeof(RtPopupApplet).FullName, new EventDelegate(ChildClosed), true, 7);
        }

        public Result ChildClosed(params object[] info)
        {
            Received = info;
            return Result.Success;
        }
    }

    public class RtPopupApplet : ChildVisualApplet
    {
        public Result InitView(bool modal, int key)
        {
            SaveStateValue("key", key);
            return OpenModalWindow(PagePath + "/Popup.aspx", 400, 300, "Popup");
        }

        public Result Select()
        {
            GridState gs = new GridState();
            return CloseModalView(gs);
        }
    }

    public class RtModalApplet : ChildVisualApplet
    {
        public string Saved;

        public override Result InitView()
        {
            return SetViewPage(PagePath + "/Main.aspx");
        }

        public Result Ask()
        {
            return OpenModalWindow(PagePath + "/Dialog.aspx", 400, 300, "Dialog");
        }

        public Result Ok()
        {
            Result res = CloseModalView("Save", true, false);
            SaveStateValue("Confirmed", "yes");
            return res;
        }

        public Result Save(bool a, bool b)
        {
            Saved = a + "," + b + "," + GetStateValue("Confirmed");
            return Result.Success;
        }
    }

    public class RtViewerApplet : InfoViewerApplet
    {
        public readonly List<object> Shown = new List<object>();

        public Result InitView(int key)
        {
            InitInfoViewer(key, "Thing");
            Shown.Add(key);
            return SetViewPage(PagePath + "/Viewer.aspx");
        }

        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            Shown.Add(val);
            return base.InfoNextButtonClicked(val, windowClosed);
        }

        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Shown.Add(val);
            return base.InfoPreviousButtonClicked(val, windowClosed);
        }
    }

    public class RtListApplet : ChildVisualApplet
    {
        public override Result InitView()
        {
            return SetViewPage(PagePath + "/List.aspx");
        }

        public Result OpenViewer()
        {
            GridState gs = GetControlValueContaining<GridState>("gList");
            return CallChildApplet(typeof(RtViewerApplet).FullName, null, gs.SelectedKey);
        }
    }

    public class RuntimeTests
    {
        private static T Start<T>(AppletSession s, params object[] args) where T : VisualApplet
        {
            return (T)TestSite.Start(s, typeof(T).FullName, args);
        }

        [Fact]
        public void InitViewDispatchPicksTheFittingOverload()
        {
            AppletSession s = new AppletSession();
            Assert.Equal(new[] { "none" }, Start<RtDispatchApplet>(s).Calls);
            Assert.Equal(new[] { "int:5" }, Start<RtDispatchApplet>(s, 5).Calls);
            Assert.Equal(new[] { "int:6" }, Start<RtDispatchApplet>(s, 6L).Calls);
            Assert.Equal(new[] { "object:x" }, Start<RtDispatchApplet>(s, "x").Calls);
            Assert.Equal(new[] { "string-bool:x,True" }, Start<RtDispatchApplet>(s, "x", true).Calls);
        }

        [Fact]
        public void InitViewWithoutFittingOverloadGetsThemPacked()
        {
            AppletSession s = new AppletSession();
            Assert.Equal(new[] { "packed:3" }, Start<RtDispatchApplet>(s, 1, 2, 3).Calls);
            Assert.Equal(new[] { "packed:2" }, Start<RtDispatchApplet>(s, 1, true).Calls);
        }

        [Fact]
        public void ChildCloseModalViewReachesTheParentsCallback()
        {
            AppletSession s = new AppletSession();
            RtParentApplet parent = Start<RtParentApplet>(s);
            Assert.Equal("/BusinessLicense/Parent.aspx?aid=" + parent.VContext.InstanceId, s.NextUrl);

            Assert.True(AppletManager.Invoke(parent, "OpenChild", new object[0]).IsSuccess);
            Assert.Single(parent.ChildDelegates);
            string childId = ((VisualDelegate)parent.ChildDelegates[0]).AppletID;
            RtPopupApplet child = (RtPopupApplet)AppletManager.Find(childId, s);
            Assert.Equal(7, child.GetStateValue("key"));
            Assert.Equal("/BusinessLicense/Popup.aspx?aid=" + childId, s.NextUrl);
            Assert.Same(parent.ParentDelegate, null);
            Assert.NotNull(child.ParentDelegate);

            Assert.True(AppletManager.Invoke(child, "Select", new object[0]).IsSuccess);
            Assert.NotNull(parent.Received);
            Assert.IsType<GridState>(parent.Received[0]);
            Assert.Null(AppletManager.Find(childId, s));
            Assert.Empty(parent.ChildDelegates);
            Assert.Equal("/BusinessLicense/Parent.aspx?aid=" + parent.VContext.InstanceId, s.NextUrl);
        }

        [Fact]
        public void CloseModalViewWithMethodNameCallsItOnTheSameApplet()
        {
            AppletSession s = new AppletSession();
            RtModalApplet a = Start<RtModalApplet>(s);
            AppletManager.Invoke(a, "Ask", new object[0]);
            Assert.Equal("/BusinessLicense/Dialog.aspx?aid=" + a.VContext.InstanceId, s.NextUrl);

            Assert.True(AppletManager.Invoke(a, "Ok", new object[0]).IsSuccess);
            // runs after Ok returned, so it sees the state Ok saved after CloseModalView
            Assert.Equal("True,False,yes", a.Saved);
            Assert.Equal("/BusinessLicense/Main.aspx?aid=" + a.VContext.InstanceId, s.NextUrl);
            Assert.NotNull(AppletManager.Find(a.VContext.InstanceId, s));
        }

        [Fact]
        public void ControlValuesAreKeyedByDecoratedIds()
        {
            AppletSession s = new AppletSession();
            RtModalApplet a = Start<RtModalApplet>(s);
            string id = a.VContext.InstanceId;

            a.SetControlValue("ebLicenseNo", "BL-1");
            Assert.Equal("BL-1", a.VContext.ControlValues[id + "_ebLicenseNo"]);
            Assert.Equal("BL-1", a.GetControlValue("ebLicenseNo"));
            Assert.Equal("BL-1", a.GetControlValue(id + "_ebLicenseNo"));
            Assert.Equal(id + "_ebLicenseNo", a.GetDecoratedName("ebLicenseNo"));
            Assert.Null(a.GetDecoratedName("ckMissing"));

            GridState gs = new GridState();
            a.VContext.ControlValues[id + "_gBldgInspections"] = gs;
            Assert.Same(gs, a.GetControlValueContaining<GridState>("gBldgInspections"));
            Assert.Same(gs, a.GetControlValContaining("BldgInsp"));
            Assert.Null(a.GetControlValueContaining<GridState>("ebLicenseNo"));
            a.SetControlValueContaining("LicenseNo", "BL-2");
            Assert.Equal("BL-2", a.GetControlValContaining("ebLicenseNo"));
        }

        [Fact]
        public void PostedValuesAreBoundIntoComponents()
        {
            AppletSession s = new AppletSession();
            RtModalApplet a = Start<RtModalApplet>(s);
            RtThing thing = new RtThing();
            a.CompList.Add(thing, "Thing");

            Welririx.UI.Web.Controls.Page page = new Welririx.UI.Web.Controls.Page { AppletInstance = a };
            a.VContext.Page = page;
            page.Controls.Add(new EditBox { ID = "ebNumber", Bind = "Thing.Child.Number", DataType = "int" });
            page.Controls.Add(new EditBox { ID = "ebName", Bind = "Thing.Name" });
            page.Controls.Add(new EditBox { ID = "ebCode", Bind = "Thing.Child.Code", Required = true, Caption = "Code" });

            string id = a.VContext.InstanceId;
            NameValueCollection form = new NameValueCollection
            {
                { id + "_ebNumber", "42" },
                { id + "_ebName", "Kitchen" },
                { id + "_ebCode", "" }
            };
            page.ApplyPosted(form);

            Assert.Equal(42, thing.Child.Number);
            Assert.Equal("Kitchen", thing.Name);
            Assert.Equal("42", a.GetControlValue("ebNumber"));
            Assert.Same(page.FindControl("ebName"), a.FindControl(id + "_ebName"));

            // required and typed values are checked
            Assert.False(a.ValidatePageControls());
            form[id + "_ebCode"] = "X";
            form[id + "_ebNumber"] = "abc";
            page.ApplyPosted(form);
            Assert.Equal(42, thing.Child.Number);
            Assert.False(a.ValidatePageControls());
            form[id + "_ebNumber"] = "7";
            page.ApplyPosted(form);
            Assert.True(a.ValidatePageControls());
            Assert.Equal(7, thing.Child.Number);

            // a value set by the applet goes into the bound component too
            a.SetControlValue("ebName", "Bar");
            Assert.Equal("Bar", thing.Name);
        }

        private static GridState GridOf(VisualApplet a, string id, string keyColumn, params long[] keys)
        {
            Grid grid = new Grid { ID = id, KeyColumn = keyColumn, SortColumn = "Inspection.ScheduledDateTime" };
            grid.Columns.Add(new GridColumn("INSPKEY", "Key", "Inspection.InspectionKey"));
            grid.Columns.Add(new GridColumn("SCHED", "Scheduled", "Inspection.ScheduledDateTime"));
            GridState gs = grid.State;
            gs.ID = a.VContext.InstanceId + "_" + id;
            a.VContext.ControlValues[gs.ID] = gs;
            Welririx.Core.Data.Paging.DataTablePager t = new Welririx.Core.Data.Paging.DataTablePager();
            // database column names; the captions carry the common IDs the columns were selected for
            t.Columns.Add("LICINSPKEY", typeof(long)).Caption = "Inspection.InspectionKey";
            t.Columns.Add("SCHEDDTTM", typeof(System.DateTime)).Caption = "Inspection.ScheduledDateTime";
            for (int i = 0; i < keys.Length; i++)
            {
                t.Rows.Add(keys[i], new System.DateTime(2026, 12, 20).AddDays(-i));
            }
            gs.AddData(t);
            return gs;
        }

        [Fact]
        public void GridRowsComeFromTableColumnsOfTheirBindSortedAndKeyedAsInt()
        {
            AppletSession s = new AppletSession();
            RtListApplet a = Start<RtListApplet>(s);
            GridState gs = GridOf(a, "gList", "INSPKEY", 5, 7, 9);
            Assert.Equal(new object[] { 9, 7, 5 }, gs.Keys.ToArray());
            Assert.Equal(9, gs.Rows[0].Cells["Inspection.InspectionKey"].Value is long l ? (int)l : -1);
            Assert.Equal(new System.DateTime(2026, 12, 18), gs.Rows[0].Cells["SCHED"].Value);
        }

        [Fact]
        public void InfoViewerWalksTheKeysOfTheOpenersGrid()
        {
            AppletSession s = new AppletSession();
            RtListApplet list = Start<RtListApplet>(s);
            GridState gs = GridOf(list, "gList", "INSPKEY", 5, 7, 9);
            gs.Select(new[] { 1 });
            AppletManager.Invoke(list, "OpenViewer", new object[0]);
            RtViewerApplet viewer = (RtViewerApplet)AppletManager.Find(((VisualDelegate)list.ChildDelegates[0]).AppletID, s);
            Assert.Equal(new object[] { 7 }, viewer.Shown.ToArray());

            AppletManager.Invoke(viewer, "InfoNextButtonClicked", new object[0]);
            AppletManager.Invoke(viewer, "InfoNextButtonClicked", new object[0]);
            Assert.Equal(new object[] { 7, 5 }, viewer.Shown.ToArray());
            Assert.Equal("This is the last record.", s.Messages[s.Messages.Count - 1]);
            AppletManager.Invoke(viewer, "InfoPreviousButtonClicked", new object[0]);
            AppletManager.Invoke(viewer, "InfoPreviousButtonClicked", new object[0]);
            Assert.Equal(new object[] { 7, 5, 7, 9 }, viewer.Shown.ToArray());
        }
    }
}
