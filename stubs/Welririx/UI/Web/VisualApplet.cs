// Stand-in for the Welririx platform (not the real product): applet bases, visual context, page collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
    public enum PageValidationMode
    {
        All,
        CollectionsOnly,
        None
    }

    public class BusObjPageItem
    {
        public BusObjPageItem(string page, string ns, string compId)
        {
            PageName = page;
            Namespace = ns;
            ComponentId = compId;
        }

        public string PageName { get; }
        public string Namespace { get; }
        public string ComponentId { get; }
    }

    public class BusObjPageCollection : List<BusObjPageItem>
    {
    }

    /// <summary>What an applet sees of the request: its id, session, page, control values and the control that raised the event.</summary>
    public class VisualContext : Context
    {
        public VisualContext(string instanceId, Controls.Page page, object a, string appletId, string moniker, object b, object c)
            : base(instanceId)
        {
            Page = page;
            AppletID = appletId;
            Moniker = moniker;
        }

        internal VisualContext(string instanceId, AppletSession session)
            : base(instanceId)
        {
            Session = session;
        }

        private readonly Hashtable m_ControlValues = new Hashtable();

        public AppletSession Session { get; internal set; }
        public Controls.Page Page { get; internal set; }

        /// <summary>Control values of the session's applets keyed &lt;instanceId&gt;_&lt;controlId&gt;: strings, bools, GridStates.</summary>
        public Hashtable ControlValues
        {
            get { return Session != null ? Session.ControlValues : m_ControlValues; }
        }
        public string SourceID { get; set; }
        /// <summary>Target applet of CallEventProc.</summary>
        public string AppletID { get; }
        public string Moniker { get; }
    }

    /// <summary>A child applet of an applet (ChildDelegates).</summary>
    public class VisualDelegate
    {
        public VisualDelegate(string appletId, string moniker)
        {
            AppletID = appletId;
            Moniker = moniker;
        }

        public string AppletID { get; }
        public string Moniker { get; }
    }

    /// <summary>What the runtime knows of a bound control of the applet's pages.</summary>
    internal class ControlInfo
    {
        public string Bind;
        public string DataType;
        public bool Required;
        public string Caption;
    }

    public abstract class VisualApplet
    {
        #region Members
        private readonly Hashtable m_State = new Hashtable();
        private string m_AppletMoniker;
        private string m_ParentId;
        private EventDelegate m_ParentDelegate;
        private readonly List<string> m_Views = new List<string>();
        internal readonly Dictionary<string, string> ValidationMessages = new Dictionary<string, string>();
        internal readonly List<ClientCommand> PendingCommands = new List<ClientCommand>();
        internal readonly Dictionary<string, object> PendingValues = new Dictionary<string, object>();
        internal readonly Dictionary<string, ControlInfo> Controls = new Dictionary<string, ControlInfo>();

        protected VisualApplet()
        {
            VContext = new VisualContext(null, null);
        }

        internal void Attach(string id, string moniker, AppletSession session)
        {
            VContext = new VisualContext(id, session);
            m_AppletMoniker = moniker;
        }

        internal AppletSession Session
        {
            get { return VContext.Session; }
        }

        internal string AppletMoniker
        {
            get { return m_AppletMoniker ?? GetType().FullName; }
        }

        /// <summary>URL of the view shown now (without aid), null before a view is set.</summary>
        internal string CurrentView
        {
            get { return m_Views.Count > 0 ? m_Views[m_Views.Count - 1] : null; }
        }

        internal string ParentId
        {
            get { return m_ParentId; }
        }
        #endregion

        #region Properties
        public VisualContext VContext { get; private set; }
        public ComponentList CompList { get; } = new ComponentList();
        public ArrayList ChildDelegates { get; } = new ArrayList();

        public IAccessUser CurrentUser
        {
            get { return ServerApplication.CurrentUser; }
        }

        public Controls.Page Page
        {
            get { return VContext.Page; }
        }

        public string PagePath
        {
            get { return "/BusinessLicense"; }
        }

        public PageValidationMode PageValidationMode { get; set; }
        public bool IsClean { get; set; }
        public bool PerformToWindow { get; set; } = true;

        public EventDelegate ParentDelegate
        {
            get { return m_ParentDelegate; }
        }

        /// <summary>True while the applet's own page (with live controls) handles the request.</summary>
        public bool InViewPage
        {
            get
            {
                return VContext.Page != null && VContext.Page.AppletInstance == this
                    && HttpContext.Current != null && HttpContext.Current.Handler == VContext.Page;
            }
        }
        #endregion

        #region Overridables
        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        internal Result CallSetDefaultValues()
        {
            return SetDefaultValues();
        }

        public virtual Result InitView()
        {
            return Result.Success;
        }

        public virtual Result InitView(object key)
        {
            return InitView();
        }

        /// <summary>First load of a view: fills every control with a Bind from the CompList component it names.</summary>
        protected virtual Result InitialLoad()
        {
            if (VContext.Page != null)
            {
                VContext.Page.FillBoundControls(null);
            }
            return Result.Success;
        }

        /// <summary>Load of one part of the view (a tab filled later): fills the bound controls inside it.</summary>
        protected virtual Result InitialLoad(string id)
        {
            if (VContext.Page != null)
            {
                VContext.Page.FillBoundControls(id);
            }
            return Result.Success;
        }

        internal Result CallInitialLoad()
        {
            return InitialLoad();
        }

        internal Result CallInitialLoad(string id)
        {
            return InitialLoad(id);
        }

        protected virtual Result RetrieveStateSettings()
        {
            return Result.Success;
        }

        protected virtual void SaveStateSettings()
        {
            SaveStateSettings(false);
        }

        protected virtual void SaveStateSettings(bool final)
        {
        }

        protected virtual void CleanUpStateSettings()
        {
        }

        internal Result CallRetrieveStateSettings()
        {
            return RetrieveStateSettings();
        }

        internal void CallSaveStateSettings()
        {
            SaveStateSettings();
        }

        /// <summary>Deletes the deleted keys' components (rows of a bound collection, from the database too) and drops their rows from the grid state.</summary>
        protected virtual Result DeleteGridRows(GridState gs, string compId)
        {
            Result res = Result.Success;
            IItemList items = BoundRows(compId) as IItemList;
            for (int i = gs.Rows.Count - 1; i >= 0; i--)
            {
                if (ContainsKey(gs.DeletedKeys, gs.Rows[i].Key))
                {
                    BusinessComponent c = gs.Rows[i].Item as BusinessComponent;
                    if (c != null)
                    {
                        Result del = c.Delete();
                        res += del;
                        if (del.HasFailed)
                        {
                            continue;
                        }
                        if (items != null)
                        {
                            items.RemoveItem(c);
                        }
                    }
                    gs.Rows.RemoveAt(i);
                }
            }
            gs.SelectedRows.Clear();
            return res;
        }

        internal Result CallDeleteGridRows(GridState gs, string compId)
        {
            return DeleteGridRows(gs, compId);
        }

        public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection coll)
        {
            coll = new BusObjPageCollection();
            return Result.Success;
        }

        /// <summary>Runs a method called by name (the info viewer gates its update).</summary>
        internal virtual object Run(MethodInfo m, object[] args)
        {
            return m.Invoke(this, args);
        }

        /// <summary>Arguments for a method called by name from the page without arguments of its own.</summary>
        internal virtual object[] ArgumentsFor(string method, ParameterInfo[] ps)
        {
            object[] a = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                if (t == typeof(object[]))
                {
                    a[i] = new object[0];
                }
                else if (t == typeof(string))
                {
                    a[i] = VContext.SourceID;
                }
                else
                {
                    a[i] = t.IsValueType ? Activator.CreateInstance(t) : null;
                }
            }
            return a;
        }
        #endregion

        #region State
        public void SaveStateValue(string key, object value)
        {
            m_State[key] = value;
        }

        public object GetStateValue(string key)
        {
            return key == null ? null : m_State[key];
        }

        public void ClearStateValue(string key)
        {
            if (key != null)
            {
                m_State.Remove(key);
            }
        }
        #endregion

        #region Components
        public T NewComponent<T>()
        {
            return ServerApplication.NewComponent<T>(CurrentUser);
        }

        public object NewComponent(string moniker)
        {
            return ServerApplication.NewComponent(moniker, null, CurrentUser);
        }

        public object NewComponent(string moniker, IAccessUser user)
        {
            return ServerApplication.NewComponent(moniker, null, user ?? CurrentUser);
        }

        public object NewComponent(string moniker, UserInfo userInfo)
        {
            object c = ServerApplication.NewComponent(moniker, null, CurrentUser);
            IComponent ic = c as IComponent;
            if (ic != null && userInfo != null)
            {
                ic.UserInfo = userInfo;
            }
            return c;
        }

        /// <summary>Value at a common-ID path: first segment = CompList id, the rest a property path.</summary>
        internal object ResolveBind(string bind)
        {
            if (string.IsNullOrEmpty(bind))
            {
                return null;
            }
            int dot = bind.IndexOf('.');
            IComponent root = CompList.GetByID(dot < 0 ? bind : bind.Substring(0, dot));
            if (root == null || dot < 0)
            {
                return root;
            }
            return ComponentPath.GetValue(root, bind.Substring(dot + 1));
        }

        /// <summary>The component collection a grid's Bind names (CompList id, optionally with a path); null when it names none.</summary>
        internal IEnumerable BoundRows(string bind)
        {
            object source = ResolveBind(bind);
            return source is string ? null : source as IEnumerable;
        }

        /// <summary>Writes a value into the component a common-ID path names; false when there is none or the value does not convert.</summary>
        internal bool WriteBind(string bind, object value)
        {
            int dot = bind == null ? -1 : bind.IndexOf('.');
            IComponent root = dot < 0 ? null : CompList.GetByID(bind.Substring(0, dot));
            if (root == null)
            {
                return false;
            }
            try
            {
                string path = bind.Substring(dot + 1);
                int last = path.LastIndexOf('.');
                IComponent owner = (last < 0 ? root : ComponentPath.GetValue(root, path.Substring(0, last))) as IComponent;
                object before = ComponentPath.GetValue(root, path);
                if (value is string && ((string)value).Trim().Length == 0 && before is string && ((string)before).Trim().Length == 0)
                {
                    // a blank ("none", stored as ' ') shown as an empty box stays as stored
                    return true;
                }
                ComponentPath.SetValue(root, path, value);
                object after = ComponentPath.GetValue(root, path);
                // a referenced record's key typed in: the record is loaded (employee, result code, ...)
                string text = Convert.ToString(after, CultureInfo.InvariantCulture);
                if (owner != null && owner != root && !Equals(before, after) && text.Trim().Length > 0
                    && text == Convert.ToString(owner.PrimaryKey, CultureInfo.InvariantCulture))
                {
                    owner.LoadByKey();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Control values
        /// <summary>The key of a control in ControlValues: &lt;instanceId&gt;_&lt;controlId&gt; (ids already decorated stay).</summary>
        internal string GetDecoratedKey(string id)
        {
            string prefix = VContext.InstanceId + "_";
            return id == null || id.StartsWith(prefix, StringComparison.Ordinal) ? id : prefix + id;
        }

        /// <summary>The plain control id of a decorated id.</summary>
        internal string PlainId(string id)
        {
            string prefix = VContext.InstanceId + "_";
            return id != null && id.StartsWith(prefix, StringComparison.Ordinal) ? id.Substring(prefix.Length) : id;
        }

        /// <summary>The decorated id of a control of this applet; null when the applet has no such control.</summary>
        public string GetDecoratedName(string id)
        {
            string key = GetDecoratedKey(id);
            if (key == null)
            {
                return null;
            }
            if (VContext.ControlValues.ContainsKey(key) || Controls.ContainsKey(PlainId(key)) || FindControl(key) != null)
            {
                return key;
            }
            return null;
        }

        public object GetControlValue(string id)
        {
            if (id == null)
            {
                return null;
            }
            string key = GetDecoratedKey(id);
            return VContext.ControlValues.ContainsKey(key) ? VContext.ControlValues[key] : VContext.ControlValues[id];
        }

        /// <summary>
        /// Key of a control value for partialId: this applet's exact key, else this applet's key containing
        /// it, else another applet's key ending with _partialId, else any key containing it.
        /// </summary>
        private string FindKeyContaining(string partialId)
        {
            if (partialId == null)
            {
                return null;
            }
            string exact = GetDecoratedKey(partialId);
            if (VContext.ControlValues.ContainsKey(exact))
            {
                return exact;
            }
            string own = null, other = null, any = null;
            string prefix = VContext.InstanceId + "_";
            foreach (DictionaryEntry e in VContext.ControlValues)
            {
                string k = e.Key.ToString();
                if (!k.Contains(partialId))
                {
                    continue;
                }
                if (k.StartsWith(prefix, StringComparison.Ordinal))
                {
                    own = own ?? k;
                }
                else if (k.EndsWith("_" + partialId, StringComparison.Ordinal))
                {
                    other = other ?? k;
                }
                else
                {
                    any = any ?? k;
                }
            }
            return own ?? other ?? any;
        }

        public object GetControlValueContaining(string partialId)
        {
            string key = FindKeyContaining(partialId);
            return key == null ? null : VContext.ControlValues[key];
        }

        public T GetControlValueContaining<T>(string partialId)
        {
            object v = GetControlValueContaining(partialId);
            return v is T ? (T)v : default(T);
        }

        public object GetControlValContaining(string partialId)
        {
            return GetControlValueContaining(partialId);
        }

        public T GetControlValContaining<T>(string partialId)
        {
            return GetControlValueContaining<T>(partialId);
        }

        /// <summary>Sets a control's value (shown on the next render) and writes it into the component the control is bound to.</summary>
        public Result SetControlValue(string id, object value, params object[] args)
        {
            if (id == null)
            {
                return Result.Success;
            }
            string key = GetDecoratedKey(id);
            VContext.ControlValues[key] = value;
            PendingValues[PlainId(key)] = value;
            ControlInfo ci;
            if (Controls.TryGetValue(PlainId(key), out ci) && ci.Bind != null)
            {
                WriteBind(ci.Bind, Typed(value, ci.DataType));
            }
            return Result.Success;
        }

        public Result SetControlValueContaining(string partialId, object value)
        {
            return SetControlValue(FindKeyContaining(partialId) ?? partialId, value);
        }

        /// <summary>A posted text as the control's data type (string when it has none or does not parse).</summary>
        internal static object Typed(object value, string dataType)
        {
            string s = value as string;
            if (s == null || string.IsNullOrEmpty(dataType))
            {
                return value;
            }
            s = s.Trim();
            switch (dataType.ToLowerInvariant())
            {
                case "int":
                    int i;
                    return s.Length == 0 ? (object)0 : int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? (object)i : value;
                case "decimal":
                    decimal d;
                    return s.Length == 0 ? (object)0m : decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? (object)d : value;
                case "date":
                case "datetime":
                    DateTime t;
                    return s.Length == 0 ? (object)NullDefault.DateTimeDefault : DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out t) ? (object)t : value;
                default:
                    return value;
            }
        }

        /// <summary>Required controls have a value and typed controls parse; failures get validation messages.</summary>
        public bool ValidatePageControls()
        {
            bool ok = true;
            foreach (KeyValuePair<string, ControlInfo> c in Controls)
            {
                object v = GetControlValue(c.Key);
                if (v == null || v is GridState || v is bool)
                {
                    continue;
                }
                string s = Convert.ToString(v, CultureInfo.InvariantCulture).Trim();
                string name = string.IsNullOrEmpty(c.Value.Caption) ? c.Key : c.Value.Caption;
                if (c.Value.Required && s.Length == 0)
                {
                    ValidationMessages[c.Key] = name + " is required.";
                    ok = false;
                }
                else if (s.Length > 0 && Typed(s, c.Value.DataType) is string && !string.IsNullOrEmpty(c.Value.DataType)
                    && c.Value.DataType.ToLowerInvariant() != "string")
                {
                    ValidationMessages[c.Key] = name + " must be a valid " + c.Value.DataType + ".";
                    ok = false;
                }
            }
            return ok;
        }

        public Result SetValidationMessage(string controlId, string msg)
        {
            ValidationMessages[PlainId(controlId)] = msg;
            return Result.Success;
        }

        public Control FindControl(string id)
        {
            return VContext.Page == null || id == null ? null : VContext.Page.FindWx(id);
        }

        public T FindControl<T>(string id) where T : class
        {
            return FindControl(id) as T;
        }

        public Result SetControlAttribute(string id, string attribute, object value)
        {
            PendingCommands.Add(new CmdSetControlAttribute(id, attribute, value));
            return Result.Success;
        }

        public Result ShowControl(string id, bool show)
        {
            return SetControlAttribute(id, "Visible", show);
        }

        public Result SetCurrentTab(string tabPaneId, string tabPageId)
        {
            SaveStateValue("Welririx.Tab:" + PlainId(tabPaneId), PlainId(tabPageId));
            return Result.Success;
        }

        /// <summary>Loads the user control into the tab page targetId of the current page, then loads its bound controls.</summary>
        public Result FillTab(string sourceId, string targetId, string path)
        {
            TabPage tab = FindControl(targetId) as TabPage;
            if (tab == null)
            {
                SaveStateValue("Welririx.TabContent:" + PlainId(targetId), path);
                return Result.Success;
            }
            Result res = tab.LoadContent(path);
            if (res.IsSuccess)
            {
                res += InitialLoad(tab.ID);
            }
            return res;
        }

        /// <summary>Reloads every bound grid state from its components.</summary>
        public Result UpdateGridStates()
        {
            Result res = Result.Success;
            foreach (object v in new ArrayList(VContext.ControlValues.Values))
            {
                GridState gs = v as GridState;
                if (gs != null)
                {
                    res += gs.Refresh(true);
                }
            }
            return res;
        }

        /// <summary>Tells the child applets to reload their grids (their components may have changed).</summary>
        public Result ToChildApplets()
        {
            Result res = Result.Success;
            foreach (VisualDelegate d in ChildDelegates)
            {
                VisualApplet child = AppletManager.Find(d.AppletID);
                if (child != null)
                {
                    res += child.UpdateGridStates();
                }
            }
            return res;
        }

        public object UnwrapArray(object key)
        {
            while (key is Array a && a.Length > 0 && !(key is string))
            {
                key = a.GetValue(0);
            }
            return key;
        }
        #endregion

        #region Views and child applets
        private void Navigate(string url)
        {
            if (Session != null)
            {
                Session.NextUrl = UrlOf(url);
            }
        }

        internal string UrlOf(string url)
        {
            return url + (url.Contains("?") ? "&" : "?") + "aid=" + VContext.InstanceId;
        }

        internal void SetViews(string url)
        {
            m_Views.Clear();
            m_Views.Add(url);
        }

        public Result SetViewPage(string url)
        {
            SetViews(url);
            Navigate(url);
            return Result.Success;
        }

        public Result OpenWindow(string url, int width, int height)
        {
            return SetViewPage(url);
        }

        public Result OpenModalWindow(string url, int width, int height, string title)
        {
            m_Views.Add(url);
            Navigate(url);
            return Result.Success;
        }

        public Result ReturnToHomePage()
        {
            if (Session != null)
            {
                Session.NextUrl = AppletManager.HomeUrl;
            }
            return Result.Success;
        }

        /// <summary>Creates the child, keeps this applet as its parent with the callback, and starts it with the arguments.</summary>
        public Result CallChildApplet(string moniker, EventDelegate onClose, params object[] args)
        {
            VisualApplet child;
            try
            {
                child = AppletManager.Create(moniker, Session);
            }
            catch (Exception e)
            {
                return Result.Error(e.Message);
            }
            child.m_ParentId = VContext.InstanceId;
            child.m_ParentDelegate = onClose;
            child.VContext.Page = VContext.Page;
            child.VContext.SourceID = VContext.SourceID;
            ChildDelegates.Add(new VisualDelegate(child.VContext.InstanceId, moniker));
            return AppletManager.Start(child, args);
        }

        /// <summary>Closes an own modal window (back to the view under it; a leading method name is called next), else closes the applet.</summary>
        public Result CloseModalView(params object[] args)
        {
            if (m_Views.Count > 1)
            {
                m_Views.RemoveAt(m_Views.Count - 1);
                Navigate(CurrentView);
                string method = args != null && args.Length > 0 ? args[0] as string : null;
                if (method != null && GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) != null)
                {
                    object[] rest = new object[args.Length - 1];
                    Array.Copy(args, 1, rest, 0, rest.Length);
                    Session.Pending.Enqueue(() => AppletManager.InvokeOnly(this, method, rest));
                }
                return Result.Success;
            }
            return CloseView(args);
        }

        /// <summary>Closes this applet; the browser returns to the parent's view and the parent's callback gets the values.</summary>
        public Result CloseView(params object[] args)
        {
            CleanUpStateSettings();
            VisualApplet parent = AppletManager.Find(m_ParentId);
            if (Session != null)
            {
                AppletManager.Remove(this);
                Session.NextUrl = parent != null && parent.CurrentView != null ? parent.UrlOf(parent.CurrentView) : AppletManager.HomeUrl;
                if (parent == null && args != null && args.Length > 0)
                {
                    // started from the launcher: the pick is shown there
                    Session.Messages.Add(GetType().Name + " returned: " + Picked(args));
                }
            }
            if (parent != null)
            {
                for (int i = parent.ChildDelegates.Count - 1; i >= 0; i--)
                {
                    if (((VisualDelegate)parent.ChildDelegates[i]).AppletID == VContext.InstanceId)
                    {
                        parent.ChildDelegates.RemoveAt(i);
                    }
                }
            }
            EventDelegate callback = m_ParentDelegate;
            if (callback != null)
            {
                object[] values = args ?? new object[0];
                if (Session != null)
                {
                    Session.Pending.Enqueue(() => Call(parent, callback, values));
                }
                else
                {
                    return Call(parent, callback, values);
                }
            }
            return Result.Success;
        }

        /// <summary>Text of closing values: a grid's selected keys, the items of arrays.</summary>
        private static string Picked(IEnumerable values)
        {
            List<string> parts = new List<string>();
            foreach (object v in values)
            {
                GridState gs = v as GridState;
                parts.Add(gs != null ? "[" + Picked(gs.SelectedKeys) + "]" : v is object[] ? "[" + Picked((object[])v) + "]" : Convert.ToString(v, CultureInfo.InvariantCulture));
            }
            return string.Join(", ", parts);
        }

        private static Result Call(VisualApplet parent, EventDelegate callback, object[] values)
        {
            try
            {
                return callback(values) ?? Result.Success;
            }
            catch (Exception e)
            {
                if (parent != null)
                {
                    parent.OpenErrorBox(e);
                }
                return Result.Error(e.Message);
            }
        }

        /// <summary>Calls a method by name on the parent applet.</summary>
        public Result CallParentDelegate(string method, params object[] args)
        {
            VisualApplet parent = AppletManager.Find(m_ParentId);
            if (parent != null)
            {
                return AppletManager.InvokeOnly(parent, method, args);
            }
            return m_ParentDelegate != null ? m_ParentDelegate(args) : Result.Success;
        }

        /// <summary>Invokes a method by name on the applet ctx.AppletID names.</summary>
        public static Result CallEventProc(VisualContext ctx, string method, object[] args, bool b)
        {
            VisualApplet target = AppletManager.Find(ctx.AppletID);
            if (target == null)
            {
                return Result.Error("No applet " + ctx.AppletID);
            }
            return AppletManager.InvokeOnly(target, method, args ?? new object[0]);
        }

        /// <summary>A system lookup closed: its pick (the returned GridState's SelectedKey) goes into the control that opened it (SourceID).</summary>
        public Result SystemPopupClosed(params object[] args)
        {
            GridState gs = args != null && args.Length > 0 ? UnwrapArray(args) as GridState : null;
            if (gs == null || gs.SelectedKey == null || VContext.SourceID == null)
            {
                return Result.Success;
            }
            return SetControlValue(VContext.SourceID, Convert.ToString(gs.SelectedKey, CultureInfo.InvariantCulture));
        }
        #endregion

        #region Messages and strings
        public Result OpenMessageBox(string msg, CmdShowMessageBox.MessageBoxType type)
        {
            return OpenMessageBox(msg, new object[0]);
        }

        public Result OpenMessageBox(string msg, params object[] args)
        {
            string text = msg ?? "";
            if (args != null && args.Length > 0)
            {
                try
                {
                    text = string.Format(text, args);
                }
                catch (FormatException)
                {
                }
            }
            if (Session != null)
            {
                Session.Messages.Add(text);
            }
            return Result.Success;
        }

        public void OpenErrorBox(Exception e)
        {
            OpenMessageBox("Error: " + e.Message);
        }

        public string LoadLocalString(string key, params string[] args)
        {
            return ServerApplication.Strings.Get(key, args ?? new string[0]);
        }

        public Result LoadLocalString(ref string text, string key, string[] args)
        {
            Result res = ServerApplication.Strings.LoadLocalString(ref text, this, key);
            if (res.IsSuccess)
            {
                text = ServerApplication.Strings.Get(key, args ?? new string[0]);
            }
            return res;
        }
        #endregion

        internal static bool ContainsKey(IList keys, object key)
        {
            foreach (object k in keys)
            {
                if (Equals(k, key) || (k != null && key != null && Convert.ToString(k, CultureInfo.InvariantCulture) == Convert.ToString(key, CultureInfo.InvariantCulture)))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public abstract class ChildVisualApplet : VisualApplet
    {
        /// <summary>URL of the applet's main view.</summary>
        protected virtual string PageUrl
        {
            get { return null; }
        }

        /// <summary>Opens PageUrl.</summary>
        public override Result InitView()
        {
            return PageUrl != null ? SetViewPage(PageUrl) : Result.Success;
        }
    }

    public abstract class ContainedVisualApplet : VisualApplet
    {
    }
}
