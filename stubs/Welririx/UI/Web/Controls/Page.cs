// Stand-in for the Welririx platform (not the real product): the page that runs an applet's view (load, postback, commands, render).
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
    /// <summary>
    /// A view of an applet. Finds its applet from ?aid= (or creates the one Applet names); first load
    /// (GET): InitialLoad fills the bound controls; postback: posted values go to ControlValues and the
    /// bound components, then the clicked control's applet method runs with VContext.SourceID set.
    /// When the applet sets a next URL the browser is redirected there.
    /// </summary>
    public class Page : System.Web.UI.Page
    {
        /// <summary>
        /// Runs one applet view per request, keyed by the ?aid= query value. When no applet is
        /// found, OnInit creates the named one (PlainViewApplet when the name is empty or creation
        /// throws, keeping the error as a session message), then redirects to the applet's URL
        /// without the old aid; m_Redirected then makes the later stages return early. On POST,
        /// posted values go into ControlValues, bound components and grid selections, and the first
        /// __wx-prefixed form key picks the button, popup, tab, zoom, map or delete action. On GET,
        /// bound controls are filled, and the shown values are captured before and after
        /// InitialLoad. OnPreRender and Render merge pending values, commands and messages, and put
        /// a top block after the opening form tag; validation messages not taken by ValidationText
        /// are added there. InfoViewerPage adds a Close submit to child views and makes edit boxes
        /// read-only outside edit mode.
        /// </summary>
        private readonly List<ClientCommand> m_LocalCommands = new List<ClientCommand>();
        private readonly Dictionary<string, string> m_Validation = new Dictionary<string, string>();
        private readonly List<string> m_Messages = new List<string>();
        private bool m_Redirected;
        private string m_Top = "";

        /// <summary>Moniker of the applet created when the URL names none.</summary>
        public string Applet { get; set; }
        public string HeaderTitle { get; set; }

        /// <summary>The applet this page shows.</summary>
        public VisualApplet AppletInstance { get; internal set; }

        internal AppletSession AppletSession
        {
            get { return AppletInstance == null ? null : AppletInstance.VContext.Session; }
        }

        public Result AddCommand(ClientCommand cmd)
        {
            if (AppletInstance != null)
            {
                AppletInstance.PendingCommands.Add(cmd);
            }
            else
            {
                m_LocalCommands.Add(cmd);
            }
            return Result.Success;
        }

        #region Lifecycle
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            AppletSession s = AppletSession.For(Session);
            VisualApplet a = AppletManager.Find(Request.QueryString["aid"], s);
            if (a == null)
            {
                try
                {
                    a = AppletManager.Create(string.IsNullOrEmpty(Applet) ? typeof(PlainViewApplet).FullName : Applet, s);
                }
                catch (Exception ex)
                {
                    s.Messages.Add((ex.InnerException ?? ex).Message);
                    a = AppletManager.Create(typeof(PlainViewApplet).FullName, s);
                }
                a.CallSetDefaultValues();
                NameValueCollection q = HttpUtility.ParseQueryString(Request.Url.Query);
                q.Remove("aid");    // a stale id (closed applet, new session) would else come back beside the new one
                string url = Request.Path + (q.Count > 0 ? "?" + q : "");
                a.SetViews(url);
                m_Redirected = true;
                Response.Redirect(a.UrlOf(url), false);
                Context.ApplicationInstance.CompleteRequest();
                return;
            }
            AppletInstance = a;
            a.VContext.Page = this;
            a.CallRetrieveStateSettings();
            BuildView(a);
            RestoreTabs(this);
        }

        /// <summary>Platform pages build their controls here (after the applet is known).</summary>
        internal virtual void BuildView(VisualApplet a)
        {
        }

        /// <summary>Platform pages: work of the first load after InitialLoad (the search page's first search).</summary>
        internal virtual Result AfterInitialLoad(VisualApplet a)
        {
            return Result.Success;
        }

        /// <summary>Platform pages: their own posted commands (select, cancel); true when handled.</summary>
        internal virtual bool HandlePlatformEvent(VisualApplet a)
        {
            return false;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            if (m_Redirected)
            {
                return;
            }
            VisualApplet a = AppletInstance;
            RegisterControls(this);
            if (Request.HttpMethod == "POST")
            {
                ReadPostedValues(this, Request.Form);
                base.OnLoad(e);
                HandleEvent();
            }
            else
            {
                FillBoundControls(null);
                CaptureValues(this);
                Result res = a.CallInitialLoad();
                CaptureValues(this);
                res += AfterInitialLoad(a);
                base.OnLoad(e);
                Report(a, res);
            }
            Report(a, AppletManager.RunPending(a.VContext.Session));
            if (a.VContext.Session.NextUrl == null)
            {
                ApplyCommands(a);
                ShowCurrentTabs(a);
                Report(a, AppletManager.RunPending(a.VContext.Session));
            }
            RedirectIfNeeded();
        }

        private void ApplyCommands(VisualApplet a)
        {
            foreach (ClientCommand cmd in a.PendingCommands.ToArray())
            {
                cmd.Apply(this);
            }
            a.PendingCommands.Clear();
        }

        /// <summary>The tab shown in each pane (the chosen one, else the first visible) gets its content from its Method when it has none.</summary>
        private void ShowCurrentTabs(VisualApplet a)
        {
            foreach (Control c in new List<Control>(All(this)))
            {
                TabPane pane = c as TabPane;
                if (pane == null || pane.ID == null)
                {
                    continue;
                }
                TabPage current = FindWx(a.GetStateValue("Welririx.Tab:" + pane.ID) as string) as TabPage;
                if (current == null || !current.Visible)
                {
                    current = null;
                    foreach (Control t in pane.Controls)
                    {
                        if (t is TabPage && t.Visible)
                        {
                            current = (TabPage)t;
                            break;
                        }
                    }
                }
                if (current == null)
                {
                    continue;
                }
                a.SetCurrentTab(pane.ID, current.ID);
                if (current.ContentPath == null && !string.IsNullOrEmpty(current.Method)
                    && (string.IsNullOrEmpty(current.Moniker) || current.Moniker == a.AppletMoniker))
                {
                    Run(a, pane.ID, current.Method, new object[] { current.ID });
                }
            }
        }

        private void RedirectIfNeeded()
        {
            AppletSession s = AppletSession;
            if (s != null && s.NextUrl != null)
            {
                string url = s.NextUrl;
                s.NextUrl = null;
                AppletInstance.CallSaveStateSettings();
                m_Redirected = true;
                Response.Redirect(url, false);
                Context.ApplicationInstance.CompleteRequest();
            }
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            if (m_Redirected || AppletInstance == null)
            {
                return;
            }
            VisualApplet a = AppletInstance;
            FillBoundControls(null);
            foreach (KeyValuePair<string, object> v in a.PendingValues)
            {
                IWxValueControl c = FindWx(v.Key) as IWxValueControl;
                if (c != null)
                {
                    c.WxValue = v.Value;
                }
            }
            a.PendingValues.Clear();
            CaptureValues(this);
            ApplyCommands(a);
            foreach (ClientCommand cmd in m_LocalCommands)
            {
                cmd.Apply(this);
            }
            foreach (KeyValuePair<string, string> m in a.ValidationMessages)
            {
                m_Validation[m.Key] = m.Value;
            }
            a.ValidationMessages.Clear();
            m_Messages.AddRange(a.VContext.Session.Messages);
            a.VContext.Session.Messages.Clear();
            SetCurrentTabs(this);
            AddTop();
            a.CallSaveStateSettings();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (m_Redirected)
            {
                return;
            }
            System.IO.StringWriter sw = new System.IO.StringWriter();
            base.Render(new HtmlTextWriter(sw));
            string html = sw.ToString();
            // validation messages no rendered control has shown (its control missing, or on a tab not shown) go at the top
            foreach (KeyValuePair<string, string> v in m_Validation)
            {
                m_Top += "<div class=\"wx-error\">" + Wx.Enc(v.Key) + ": " + Wx.Enc(v.Value) + "</div>";
            }
            int form = html.IndexOf("<form", StringComparison.OrdinalIgnoreCase);
            int at = form < 0 ? 0 : html.IndexOf('>', form) + 1;
            System.Text.RegularExpressions.Match title = System.Text.RegularExpressions.Regex.Match(html, "<title>(.*?)</title>",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            if (string.IsNullOrEmpty(HeaderTitle) && title.Success && title.Groups[1].Value.Trim().Length > 0 && m_Top.Contains("</div>"))
            {
                // no header title set by the page: the page's own title is its header
                m_Top = m_Top.Insert(m_Top.IndexOf("</div>", StringComparison.Ordinal) + 6, "<h1>" + title.Groups[1].Value.Trim() + "</h1>");
            }
            writer.Write(html.Substring(0, at));
            writer.Write(m_Top);
            writer.Write(html.Substring(at));
        }

        /// <summary>Header title and message boxes (written at the top of the form).</summary>
        private void AddTop()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<div class=\"wx-top\"><a href=\"" + AppletManager.HomeUrl + "\">Home</a>");
            VisualApplet parent = AppletManager.Find(AppletInstance.ParentId);
            if (parent != null && parent.CurrentView != null)
            {
                sb.Append(" | <a href=\"" + HttpUtility.HtmlAttributeEncode(parent.UrlOf(parent.CurrentView)) + "\">Back to " + Wx.Enc(parent.GetType().Name) + "</a>");
            }
            sb.Append("</div>");
            if (!string.IsNullOrEmpty(HeaderTitle))
            {
                sb.Append("<h1>" + Wx.Enc(HeaderTitle) + "</h1>");
            }
            foreach (string m in m_Messages)
            {
                sb.Append("<div class=\"wx-message\" style=\"border:1px solid #c00;padding:4px;margin:4px 0\">" + Wx.Enc(m) + "</div>");
            }
            m_Top = sb.ToString();
        }
        #endregion

        #region Controls
        internal string Decorate(string id)
        {
            return AppletInstance == null ? id : AppletInstance.GetDecoratedKey(id);
        }

        /// <summary>A control of the page by id (plain or decorated; "_Outer" means the control itself), searched recursively.</summary>
        internal Control FindWx(string id)
        {
            if (id == null)
            {
                return null;
            }
            string plain = AppletInstance == null ? id : AppletInstance.PlainId(id);
            if (plain.EndsWith("_Outer", StringComparison.Ordinal))
            {
                plain = plain.Substring(0, plain.Length - 6);
            }
            return Find(this, plain);
        }

        private static Control Find(Control root, string id)
        {
            foreach (Control c in root.Controls)
            {
                if (c.ID == id)
                {
                    return c;
                }
                Control f = Find(c, id);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        internal static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                {
                    yield return d;
                }
            }
        }

        internal string ValidationText(string id)
        {
            string m;
            // a message its control shows is taken off the list written at the top
            return id != null && m_Validation.TryGetValue(id, out m) && m_Validation.Remove(id) ? m : null;
        }

        internal void SetValidationText(string id, string msg)
        {
            m_Validation[AppletInstance == null ? id : AppletInstance.PlainId(id)] = msg;
        }

        internal void AddMessage(string msg)
        {
            m_Messages.Add(msg);
        }

        internal void SetAttribute(string id, string attribute, object value)
        {
            Control c = FindWx(id);
            if (c == null)
            {
                return;
            }
            if (attribute == "Visible" || (attribute == "CanView" && !(c is AttachmentsCtl)))
            {
                c.Visible = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                return;
            }
            Grid g = c as Grid;
            if (g != null && attribute == "CanDelete")
            {
                g.State.CanDelete = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                return;
            }
            if (g != null && attribute == "CanAdd")
            {
                g.State.CanAdd = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                return;
            }
            System.Reflection.PropertyInfo p = c.GetType().GetProperty(attribute);
            if (p != null && p.CanWrite)
            {
                p.SetValue(c, Convert.ChangeType(value, p.PropertyType, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Tells the applet which bound controls its pages have (ValidatePageControls, SetControlValue).</summary>
        private void RegisterControls(Control root)
        {
            foreach (Control c in All(root))
            {
                IWxValueControl v = c as IWxValueControl;
                if (v != null && c.ID != null)
                {
                    EditBox eb = c as EditBox;
                    AppletInstance.Controls[c.ID] = new ControlInfo
                    {
                        Bind = v.Bind,
                        DataType = v.DataType,
                        Required = eb != null && eb.Required && eb.Visible && eb.Enabled,
                        Caption = eb != null ? eb.Caption : null
                    };
                }
            }
        }

        private bool HasBindRoot(string bind)
        {
            if (string.IsNullOrEmpty(bind) || !bind.Contains("."))
            {
                return false;
            }
            return AppletInstance.CompList.GetByID(bind.Substring(0, bind.IndexOf('.'))) != null;
        }

        /// <summary>
        /// Controls with a Bind get the value of the CompList component it names (below the control withinId, or all);
        /// one with a validation message keeps the value posted, so that it can be corrected.
        /// </summary>
        internal void FillBoundControls(string withinId)
        {
            if (AppletInstance == null)
            {
                return;
            }
            Control root = withinId == null ? this : FindWx(withinId);
            if (root == null)
            {
                return;
            }
            foreach (Control c in All(root))
            {
                IWxValueControl v = c as IWxValueControl;
                if (v != null && HasBindRoot(v.Bind) && !(c.ID != null && AppletInstance.ValidationMessages.ContainsKey(c.ID)))
                {
                    v.WxValue = AppletInstance.ResolveBind(v.Bind);
                    continue;
                }
                Grid g = c as Grid;
                if (g != null && AppletInstance.BoundRows(g.Bind) != null)
                {
                    g.State.Refresh(true);
                }
                if (v != null && c.ID != null)
                {
                    object cur = AppletInstance.VContext.ControlValues[Decorate(c.ID)];
                    if (cur != null)
                    {
                        v.WxValue = cur;
                    }
                }
            }
        }

        /// <summary>The values shown go to ControlValues (so the applet reads what the user sees).</summary>
        private void CaptureValues(Control root)
        {
            foreach (Control c in All(root))
            {
                IWxValueControl v = c as IWxValueControl;
                if (v != null && c.ID != null)
                {
                    AppletInstance.VContext.ControlValues[Decorate(c.ID)] = v.WxValue;
                }
                Grid g = c as Grid;
                if (g != null && g.ID != null)
                {
                    // from now on the grid's state is in ControlValues
                    g.State.Attach(g, AppletInstance);
                }
            }
        }

        /// <summary>Posted values (form) of this page's controls into ControlValues, the bound components and the grid selections.</summary>
        internal void ApplyPosted(NameValueCollection form)
        {
            RegisterControls(this);
            ReadPostedValues(this, form);
        }

        private void ReadPostedValues(Control root, NameValueCollection form)
        {
            VisualApplet a = AppletInstance;
            foreach (Control c in All(root))
            {
                if (c.ID == null)
                {
                    continue;
                }
                IWxValueControl v = c as IWxValueControl;
                object value;
                if (v != null && v.ReadPost(form, Decorate(c.ID), out value))
                {
                    a.VContext.ControlValues[Decorate(c.ID)] = value;
                    if (HasBindRoot(v.Bind))
                    {
                        object typed = VisualApplet.Typed(value, v.DataType);
                        if (!(typed is string) || string.IsNullOrEmpty(v.DataType) || v.DataType == "string")
                        {
                            a.WriteBind(v.Bind, typed);
                        }
                    }
                }
                Grid g = c as Grid;
                if (g != null && form["__wxgrid$" + Decorate(c.ID)] != null)
                {
                    List<int> sel = new List<int>();
                    foreach (string s in (form.GetValues(Decorate(c.ID) + "$sel") ?? new string[0]))
                    {
                        int i;
                        if (int.TryParse(s, out i))
                        {
                            sel.Add(i);
                        }
                    }
                    g.State.Select(sel);
                }
            }
        }

        /// <summary>Runs the applet method of the control the user clicked.</summary>
        private void HandleEvent()
        {
            VisualApplet a = AppletInstance;
            if (HandlePlatformEvent(a))
            {
                return;
            }
            foreach (string key in Request.Form.AllKeys)
            {
                if (key == null || !key.StartsWith("__wx", StringComparison.Ordinal))
                {
                    continue;
                }
                string[] parts = key.Split('$');
                switch (parts[0])
                {
                    case "__wxbtn":
                        {
                            Control c = FindWx(parts[1]);
                            string method = c is Button ? ((Button)c).Method : c is TextButton ? ((TextButton)c).Method : null;
                            Run(a, parts[1], method, new object[0]);
                            return;
                        }
                    case "__wxpopup":
                        {
                            EditBox eb = FindWx(parts[1]) as EditBox;
                            if (eb != null && string.IsNullOrEmpty(eb.PopupMethod) && !string.IsNullOrEmpty(eb.Popup))
                            {
                                // lookup applet named by Popup: its choice goes into the box
                                string target = eb.ID;
                                a.VContext.SourceID = target;
                                Report(a, a.CallChildApplet(eb.Popup, new Events.EventDelegate(delegate(object[] info)
                                {
                                    GridState gs = info != null && info.Length > 0 ? info[0] as GridState : null;
                                    if (gs != null && gs.SelectedKey != null)
                                    {
                                        return a.SetControlValue(target, Converter.CastToString(gs.SelectedKey));
                                    }
                                    return Result.Success;
                                }), true));
                                return;
                            }
                            Run(a, parts[1], eb == null ? null : eb.PopupMethod, new object[0]);
                            return;
                        }
                    case "__wxtab":
                        {
                            a.SetCurrentTab(parts[1], parts[2]);
                            TabPage tp = FindWx(parts[2]) as TabPage;
                            // a tab whose content the applet loaded at start names a method the applet need not have
                            if (tp != null && !string.IsNullOrEmpty(tp.Method) && (string.IsNullOrEmpty(tp.Moniker) || tp.Moniker == a.AppletMoniker)
                                && a.GetType().GetMethods().Any(m => m.Name == tp.Method))
                            {
                                Run(a, parts[1], tp.Method, new object[] { parts[2] });
                            }
                            return;
                        }
                    case "__wxzoom":
                        {
                            Grid g = FindWx(parts[1]) as Grid;
                            int r, col;
                            if (g != null && int.TryParse(parts[2], out r) && int.TryParse(parts[3], out col)
                                && r >= 0 && r < g.State.Rows.Count && col >= 0 && col < g.State.Columns.Count)
                            {
                                GridState gs = g.State;
                                GridColumn column = gs.Columns[col];
                                GridState.GridCell cell = string.IsNullOrEmpty(column.ZoomColumn) ? null : gs.Rows[r].Cells[column.ZoomColumn];
                                object zoomKey = cell != null ? cell.Value : gs.Rows[r].Key;
                                a.VContext.SourceID = parts[1];
                                Result res = a.CallChildApplet(column.Zoom, null, GridState.NormalizeKey(zoomKey));
                                Report(a, res);
                            }
                            return;
                        }
                    case "__wxmap":
                        {
                            MapDrawer md = FindWx(parts[1]) as MapDrawer;
                            Grid g = md == null ? null : md.FindGrid();
                            if (g != null)
                            {
                                ComponentSelection.Hand(this, a, parts[1], md.Method, g.Bind ?? g.State.Bind, Request.Form.GetValues(Decorate(md.ID) + "$sel"));
                            }
                            return;
                        }
                    case "__wxdelete":
                        {
                            Grid g = FindWx(parts[1]) as Grid;
                            if (g != null)
                            {
                                GridState gs = g.State;
                                gs.DeletedKeys.Clear();
                                gs.DeletedKeys.AddRange(gs.SelectedKeys);
                                a.VContext.SourceID = parts[1];
                                Report(a, a.CallDeleteGridRows(gs, g.Bind));
                            }
                            return;
                        }
                }
            }
        }

        internal void Run(VisualApplet a, string sourceId, string method, object[] args)
        {
            if (string.IsNullOrEmpty(method))
            {
                return;
            }
            a.VContext.SourceID = sourceId;
            Report(a, AppletManager.InvokeOnly(a, method, args));
        }

        /// <summary>A failed result's description goes to the user as a message.</summary>
        internal static void Report(VisualApplet a, Result res)
        {
            if (res != null && res.HasFailed && res.Description.Length > 0)
            {
                a.OpenMessageBox(res.Description);
            }
        }

        /// <summary>Tab pages get back the content loaded into them on earlier requests.</summary>
        private void RestoreTabs(Control root)
        {
            foreach (Control c in new List<Control>(All(root)))
            {
                TabPage tp = c as TabPage;
                if (tp != null && tp.ID != null)
                {
                    string path = AppletInstance.GetStateValue("Welririx.TabContent:" + tp.ID) as string;
                    if (path != null)
                    {
                        tp.LoadContent(path);
                    }
                }
            }
        }

        internal void TabContentLoaded(TabPage tab, string path)
        {
            if (AppletInstance != null && tab.ID != null)
            {
                AppletInstance.SaveStateValue("Welririx.TabContent:" + tab.ID, path);
                RegisterControls(tab);
            }
        }

        private void SetCurrentTabs(Control root)
        {
            foreach (Control c in All(root))
            {
                TabPane pane = c as TabPane;
                if (pane != null && pane.ID != null)
                {
                    pane.CurrentTab = AppletInstance.GetStateValue("Welririx.Tab:" + pane.ID) as string;
                }
            }
        }
        #endregion
    }

    /// <summary>Page of an info viewer (tabs, next/previous); opened by another applet, it has Close (the window's close).</summary>
    public class InfoViewerPage : Page
    {
        internal override void BuildView(VisualApplet a)
        {
            HtmlForm form = Welririx.Search.SearchApplet.FindFirst<HtmlForm>(this);
            if (form != null && a.ParentId != null && !HasClose(form))
            {
                form.Controls.Add(new LiteralControl("<div class=\"wx-navbar\"><input type=\"submit\" name=\"__wxclose\" value=\"Close\" /></div>"));
            }
        }

        /// <summary>The view has a Close button of its own.</summary>
        private static bool HasClose(Control root)
        {
            foreach (Control c in root.Controls)
            {
                if ((c is Button && ((Button)c).Text == "Close") || HasClose(c))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A viewer with an Edit button (InfoEditButtonClicked) shows its boxes read-only out of edit mode
        /// (set after the view state is saved, so that edit mode starts again from the markup).
        /// </summary>
        protected override void OnSaveStateComplete(System.EventArgs e)
        {
            base.OnSaveStateComplete(e);
            InfoViewerApplet v = AppletInstance as InfoViewerApplet;
            List<Control> all = new List<Control>(All(this));
            if (v == null || v.Editing || !all.Any(c => c is Button && ((Button)c).Method == "InfoEditButtonClicked"))
            {
                return;
            }
            foreach (EditBox eb in all.OfType<EditBox>())
            {
                eb.ReadOnly = true;
            }
        }

        internal override bool HandlePlatformEvent(VisualApplet a)
        {
            if (Request.Form["__wxclose"] == null)
            {
                return false;
            }
            a.CloseView();
            return true;
        }
    }
}
