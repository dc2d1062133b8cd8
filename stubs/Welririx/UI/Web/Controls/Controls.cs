// Stand-in for the Welririx platform (not the real product): the Welririx web controls (plain HTML rendering).
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
    /// <summary>A control that takes part in binding: its value goes to ControlValues under the decorated id.</summary>
    internal interface IWxValueControl
    {
        string Bind { get; }
        string DataType { get; }

        /// <summary>The value shown (string, bool).</summary>
        object WxValue { get; set; }

        /// <summary>Reads the posted value; false when the control posted nothing (disabled, not rendered).</summary>
        bool ReadPost(NameValueCollection form, string name, out object value);
    }

    internal static class Wx
    {
        public static string Enc(object o)
        {
            return HttpUtility.HtmlEncode(Convert.ToString(o));
        }

        public static string Name(Control c)
        {
            Page p = c.Page as Page;
            return p != null ? p.Decorate(c.ID) : c.ID;
        }

        public static void Caption(HtmlTextWriter w, string caption)
        {
            if (!string.IsNullOrEmpty(caption))
            {
                w.Write("<label class=\"wx-caption\">" + Enc(caption) + "</label> ");
            }
        }

        public static void Validation(HtmlTextWriter w, Control c)
        {
            Page p = c.Page as Page;
            string msg = p == null ? null : p.ValidationText(c.ID);
            if (!string.IsNullOrEmpty(msg))
            {
                w.Write(" <span class=\"wx-error\">" + Enc(msg) + "</span>");
            }
        }

        /// <summary>An empty component collection never loaded (a child collection after its owner reloaded) is loaded (its Load()) when shown.</summary>
        public static void LoadIfEmpty(object items)
        {
            if (items is System.Collections.ICollection c && c.Count == 0 && !(items is Welririx.Core.Business.IChildOwned o && o.Loaded))
            {
                items.GetType().GetMethod("Load", Type.EmptyTypes)?.Invoke(items, null);
            }
        }

        /// <summary>Text of a value for an edit box.</summary>
        public static string Format(object v)
        {
            if (v == null || v is DBNull)
            {
                return "";
            }
            if (v is DateTime d)
            {
                if (d == NullDefault.DateTimeDefault)
                {
                    return "";
                }
                return d.TimeOfDay == TimeSpan.Zero ? d.ToString("yyyy-MM-dd") : d.ToString("yyyy-MM-dd HH:mm");
            }
            return Converter.CastToString(v);
        }
    }

    public class EditBox : System.Web.UI.WebControls.TextBox, IWxValueControl
    {
        public string Caption { get; set; }
        public string Bind { get; set; }
        public bool Required { get; set; }
        /// <summary>"string", "int", "date", "datetime", "decimal".</summary>
        public string DataType { get; set; }
        /// <summary>Moniker of a lookup applet (informational; PopupMethod opens it).</summary>
        public string Popup { get; set; }
        public string PopupMethod { get; set; }

        object IWxValueControl.WxValue
        {
            get { return Text; }
            set
            {
                // a blank code (' ' = none) shows as an empty box
                string text = Wx.Format(value);
                Text = text.Trim().Length == 0 ? "" : text;
            }
        }

        bool IWxValueControl.ReadPost(NameValueCollection form, string name, out object value)
        {
            value = form[name];
            return value != null;
        }

        protected override void Render(HtmlTextWriter w)
        {
            string name = Wx.Name(this);
            w.Write("<div class=\"wx-field\" id=\"" + Wx.Enc(name) + "_Outer\">");
            Wx.Caption(w, Caption + (Required ? " *" : ""));
            // A ReadOnly box renders as disabled rather than readonly, unlike the ASP.NET TextBox
            // it derives from, which writes readonly="readonly". Browsers post no value for a
            // disabled field, so ReadPost returns false for it.
            string dis = (!Enabled || ReadOnly) ? " disabled=\"disabled\"" : "";
            if (TextMode == System.Web.UI.WebControls.TextBoxMode.MultiLine)
            {
                w.Write("<textarea name=\"" + Wx.Enc(name) + "\" rows=\"" + Math.Max(Rows, 3) + "\" cols=\"60\"" + dis + ">" + Wx.Enc(Text) + "</textarea>");
            }
            else
            {
                w.Write("<input type=\"text\" name=\"" + Wx.Enc(name) + "\" value=\"" + Wx.Enc(Text) + "\"" + dis + " />");
            }
            if ((!string.IsNullOrEmpty(PopupMethod) || !string.IsNullOrEmpty(Popup)) && Enabled && !ReadOnly)
            {
                w.Write(" <input type=\"submit\" name=\"__wxpopup$" + Wx.Enc(ID) + "\" value=\"...\" />");
            }
            Wx.Validation(w, this);
            w.Write("</div>");
        }
    }

    public class CheckBox : System.Web.UI.WebControls.CheckBox, IWxValueControl
    {
        public string Caption { get; set; }
        public string Bind { get; set; }
        public string DataType
        {
            get { return "bool"; }
        }

        object IWxValueControl.WxValue
        {
            get { return Checked; }
            set
            {
                string s = Converter.CastToString(value).Trim().ToUpperInvariant();
                Checked = value is bool b ? b : (s == "TRUE" || s == "Y" || s == "1");
            }
        }

        bool IWxValueControl.ReadPost(NameValueCollection form, string name, out object value)
        {
            value = form[name] != null;
            return form["__wxcb$" + name] != null;
        }

        protected override void Render(HtmlTextWriter w)
        {
            string name = Wx.Name(this);
            w.Write("<div class=\"wx-field\" id=\"" + Wx.Enc(name) + "_Outer\">");
            Wx.Caption(w, Caption ?? Text);
            string dis = Enabled ? "" : " disabled=\"disabled\"";
            w.Write("<input type=\"checkbox\" name=\"" + Wx.Enc(name) + "\" value=\"on\"" + (Checked ? " checked=\"checked\"" : "") + dis + " />");
            if (Enabled)
            {
                w.Write("<input type=\"hidden\" name=\"__wxcb$" + Wx.Enc(name) + "\" value=\"1\" />");
            }
            Wx.Validation(w, this);
            w.Write("</div>");
        }
    }

    public class Button : System.Web.UI.WebControls.Button
    {
        /// <summary>Applet method called on click.</summary>
        public string Method { get; set; }

        protected override void Render(HtmlTextWriter w)
        {
            // The button is rendered disabled when it has no Method, even if Enabled is true. The
            // ASP.NET Button it derives from stays enabled whenever Enabled is true.
            w.Write("<input type=\"submit\" class=\"wx-button\" name=\"__wxbtn$" + Wx.Enc(ID) + "\" value=\"" + Wx.Enc(Text) + "\""
                + (Enabled && !string.IsNullOrEmpty(Method) ? "" : " disabled=\"disabled\"") + " /> ");
        }
    }

    public class TextButton : System.Web.UI.WebControls.LinkButton
    {
        public string Method { get; set; }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<input type=\"submit\" class=\"wx-link\" name=\"__wxbtn$" + Wx.Enc(ID) + "\" value=\"" + Wx.Enc(Text) + "\""
                + (Enabled && !string.IsNullOrEmpty(Method) ? "" : " disabled=\"disabled\"") + " /> ");
        }
    }

    /// <summary>Text; with a Bind it shows the bound value.</summary>
    public class Label : System.Web.UI.WebControls.Label, IWxValueControl
    {
        public string Caption { get; set; }
        public string Bind { get; set; }

        string IWxValueControl.DataType
        {
            get { return null; }
        }

        object IWxValueControl.WxValue
        {
            get { return Text; }
            set
            {
                // a label holding controls (a button inside it) keeps them: setting Text would drop them
                if (!HasControls())
                {
                    Text = Wx.Format(value);
                }
            }
        }

        bool IWxValueControl.ReadPost(NameValueCollection form, string name, out object value)
        {
            value = null;
            return false;
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<div class=\"wx-field\">");
            Wx.Caption(w, Caption);
            w.Write("<span class=\"wx-label\">" + Wx.Enc(Text));
            RenderChildren(w);
            w.Write("</span>");
            Wx.Validation(w, this);
            w.Write("</div>");
        }
    }

    /// <summary>Comments: a multi-line text box bound like an edit box.</summary>
    public class HTMLComments : Label, IWxValueControl
    {
        /// <summary>Shown as text and not posted.</summary>
        public bool ReadOnly { get; set; }

        string IWxValueControl.DataType
        {
            get { return null; }
        }

        object IWxValueControl.WxValue
        {
            get { return Text; }
            set { Text = Wx.Format(value); }
        }

        bool IWxValueControl.ReadPost(NameValueCollection form, string name, out object value)
        {
            value = ReadOnly ? null : form[name];
            return value != null;
        }

        protected override void Render(HtmlTextWriter w)
        {
            string name = Wx.Name(this);
            w.Write("<div class=\"wx-field\" id=\"" + Wx.Enc(name) + "_Outer\">");
            Wx.Caption(w, Caption);
            if (ReadOnly)
            {
                w.Write("<span class=\"wx-label\">" + Wx.Enc(Text) + "</span></div>");
                return;
            }
            w.Write("<textarea name=\"" + Wx.Enc(name) + "\" rows=\"4\" cols=\"60\"" + (Enabled ? "" : " disabled=\"disabled\"") + ">" + Wx.Enc(Text) + "</textarea>");
            Wx.Validation(w, this);
            w.Write("</div>");
        }
    }

    public class TextTemplate : System.Web.UI.WebControls.Label
    {
        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<div class=\"wx-text\">" + Wx.Enc(Text) + "</div>");
        }
    }

    public class Header : System.Web.UI.WebControls.Label
    {
        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<h2>" + Wx.Enc(Text) + "</h2>");
        }
    }

    public class GroupBox : System.Web.UI.WebControls.Panel
    {
        public string Caption { get; set; }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<fieldset class=\"wx-group\" id=\"" + Wx.Enc(Wx.Name(this)) + "\"><legend>" + Wx.Enc(Caption) + "</legend>");
            RenderChildren(w);
            w.Write("</fieldset>");
        }
    }

    public class NavigationBar : System.Web.UI.WebControls.Panel
    {
        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<div class=\"wx-navbar\">");
            RenderChildren(w);
            w.Write("</div>");
        }
    }

    public class SearchGridLayout : System.Web.UI.WebControls.Panel
    {
        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<div class=\"wx-searchgrid\">");
            RenderChildren(w);
            w.Write("</div>");
        }
    }

    /// <summary>
    /// No map: lists the rows of the search grid (GridID, else the page's first) with check boxes; its button
    /// hands the checked ones, as a ComponentList of the grid's Bind component, to the applet's Method.
    /// </summary>
    public class MapDrawer : System.Web.UI.WebControls.Panel
    {
        public string Caption { get; set; }
        public string GridID { get; set; }
        public string Method { get; set; }
        public string Text { get; set; }

        internal Grid FindGrid()
        {
            return string.IsNullOrEmpty(GridID) ? Welririx.Search.SearchApplet.FindFirst<Grid>(Page) : NamingContainer.FindControl(GridID) as Grid;
        }

        protected override void Render(HtmlTextWriter w)
        {
            string name = Wx.Name(this);
            Grid g = FindGrid();
            w.Write("<fieldset class=\"wx-map\"><legend>" + Wx.Enc(Caption) + " (no map in this stand-in: the found rows)</legend>");
            if (g != null)
            {
                foreach (GridState.GridRow row in g.State.Rows)
                {
                    System.Collections.Generic.List<string> cells = new System.Collections.Generic.List<string>();
                    foreach (GridState.GridCell c in row.Cells)
                    {
                        cells.Add(Wx.Format(c.Value));
                    }
                    w.Write("<label><input type=\"checkbox\" name=\"" + Wx.Enc(name) + "$sel\" value=\"" + Wx.Enc(row.Key) + "\" /> "
                        + Wx.Enc(string.Join(" | ", cells)) + "</label><br/>");
                }
            }
            if (!string.IsNullOrEmpty(Method))
            {
                w.Write("<input type=\"submit\" name=\"__wxmap$" + Wx.Enc(ID) + "\" value=\"" + Wx.Enc(Text ?? Method) + "\" />");
            }
            w.Write("</fieldset>");
        }
    }

    /// <summary>Two boxes, from / to (ids &lt;ID&gt;_From and &lt;ID&gt;_To).</summary>
    public class SearchRange : System.Web.UI.WebControls.WebControl
    {
        public string Caption { get; set; }
        public string Bind { get; set; }
        public string DataType { get; set; }

        internal EditBox From { get; private set; }
        internal EditBox To { get; private set; }

        protected override void CreateChildControls()
        {
            From = new EditBox { ID = ID + "_From", Caption = Caption + " from", DataType = DataType };
            To = new EditBox { ID = ID + "_To", Caption = "to", DataType = DataType };
            Controls.Add(From);
            Controls.Add(To);
        }

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            EnsureChildControls();
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<div class=\"wx-range\">");
            RenderChildren(w);
            w.Write("</div>");
        }
    }

    /// <summary>Holds a user control (.ascx) loaded from Path.</summary>
    public class UserControlContainer : System.Web.UI.WebControls.PlaceHolder
    {
        public string Path { get; set; }

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            if (!string.IsNullOrEmpty(Path) && Page != null)
            {
                Controls.Add(Page.LoadControl(Path));
            }
        }
    }

    public class AttachmentsCtl : System.Web.UI.WebControls.WebControl
    {
        public string Caption { get; set; }
        public int ViewAccessId { get; set; }
        public int DeleteAccessId { get; set; }
        public int AddAccessId { get; set; }
        public bool CanView { get; set; } = true;
        public bool CanDelete { get; set; }
        public bool CanAdd { get; set; }

        /// <summary>Component collection of the attachments (CompList id and path), loaded on first show.</summary>
        public string Bind { get; set; }

        public void RefreshButtonAccess()
        {
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<div class=\"wx-field\">");
            Wx.Caption(w, Caption ?? "Attachments");
            VisualApplet a = (Page as Page)?.AppletInstance;
            System.Collections.IEnumerable items = a == null || !CanView || ViewAccessId < 0 ? null : a.BoundRows(Bind);
            Wx.LoadIfEmpty(items);
            int n = 0;
            foreach (object item in items ?? new object[0])
            {
                w.Write((n++ == 0 ? "<ul>" : "") + "<li>" + Wx.Enc(Welririx.Core.Business.ComponentPath.GetValue(item, "FileName")) + " - "
                    + Wx.Enc(Welririx.Core.Business.ComponentPath.GetValue(item, "Description")) + "</li>");
            }
            w.Write(n > 0 ? "</ul>" : CanView && ViewAccessId >= 0 ? "<span>(no attachments)</span>" : "<span>(no access)</span>");
            w.Write("</div>");
        }
    }

    [ParseChildren(false)]
    [PersistChildren(true)]
    public class TabPane : System.Web.UI.WebControls.Panel
    {
        public string Caption { get; set; }

        /// <summary>Id of the tab shown; kept by the page in the applet's state.</summary>
        internal string CurrentTab { get; set; }

        protected override void Render(HtmlTextWriter w)
        {
            TabPage current = null;
            w.Write("<div class=\"wx-tabpane\" id=\"" + Wx.Enc(Wx.Name(this)) + "\"><div class=\"wx-tabs\">");
            foreach (Control c in Controls)
            {
                TabPage tp = c as TabPage;
                if (tp == null || !tp.Visible)
                {
                    continue;
                }
                bool cur = tp.ID == CurrentTab || (CurrentTab == null && current == null);
                if (cur)
                {
                    current = tp;
                }
                w.Write("<input type=\"submit\" class=\"wx-tab" + (cur ? " wx-tab-current" : "") + "\" name=\"__wxtab$" + Wx.Enc(ID) + "$" + Wx.Enc(tp.ID)
                    + "\" value=\"" + Wx.Enc(tp.Caption) + "\" /> ");
            }
            w.Write("</div><div class=\"wx-tabcontent\">");
            if (current != null)
            {
                current.RenderContent(w);
            }
            w.Write("</div></div>");
        }
    }

    [ParseChildren(false)]
    [PersistChildren(true)]
    public class TabPage : System.Web.UI.WebControls.Panel
    {
        public string Caption { get; set; }
        /// <summary>Moniker of the applet whose Method fills this tab.</summary>
        public string Moniker { get; set; }
        public string Method { get; set; }
        public string AppletId { get; set; }

        /// <summary>Path of the .ascx loaded into the tab (LoadContent / FillTab).</summary>
        internal string ContentPath { get; private set; }

        /// <summary>Loads the user control into this tab (replacing earlier content); the page reloads it on later requests.</summary>
        public Result LoadContent(string path)
        {
            try
            {
                Controls.Clear();
                if (Page != null)
                {
                    Controls.Add(Page.LoadControl(path));
                }
                ContentPath = path;
                Page p = Page as Page;
                if (p != null)
                {
                    p.TabContentLoaded(this, path);
                }
                return Result.Success;
            }
            catch (Exception e)
            {
                return Result.Error("Cannot load " + path + ": " + e.Message);
            }
        }

        internal void RenderContent(HtmlTextWriter w)
        {
            RenderChildren(w);
        }

        protected override void Render(HtmlTextWriter w)
        {
            // rendered by its TabPane
        }
    }
}
