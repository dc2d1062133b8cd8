// Stand-in for the Welririx platform (not the real product): platform pages (search frame, view by path, launcher).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Search;

namespace Welririx.UI.Web
{
    /// <summary>Builds a page of its own: html, a form, the header and the given content.</summary>
    internal static class PageFrame
    {
        public const string Style = "<style>body{font-family:sans-serif;font-size:14px} .wx-field{margin:3px 0} .wx-caption{display:inline-block;min-width:170px}"
            + " .wx-error{color:#c00} .wx-tab-current{font-weight:bold;background:#ddd} .wx-tabcontent{border:1px solid #999;padding:6px}"
            + " .wx-link{border:none;background:none;color:#00c;text-decoration:underline;cursor:pointer} table{border-collapse:collapse}"
            + " fieldset{margin:6px 0} .wx-navbar{margin:6px 0}</style>";

        public static HtmlForm Build(System.Web.UI.Page page, string title)
        {
            page.Controls.Add(new LiteralControl("<!DOCTYPE html><html><head><title>" + HttpUtility.HtmlEncode(title) + "</title>" + Style + "</head><body>"));
            HtmlForm form = new HtmlForm { ID = "wxform" };
            page.Controls.Add(form);
            page.Controls.Add(new LiteralControl("</body></html>"));
            return form;
        }
    }

    /// <summary>/Welririx/Search.aspx?aid=..: the search applet's layout .ascx, with Select/Cancel in a popup.</summary>
    public class SearchPage : Controls.Page, IRequiresSessionState
    {
        internal override void BuildView(VisualApplet a)
        {
            SearchApplet s = a as SearchApplet;
            HeaderTitle = s != null && !string.IsNullOrEmpty(s.DefaultTitle) ? s.DefaultTitle : a.GetType().Name;
            HtmlForm form = PageFrame.Build(this, HeaderTitle);
            string layout = a.GetStateValue(SearchApplet.LayoutKey) as string;
            if (layout != null)
            {
                form.Controls.Add(LoadControl(layout));
                if (s != null)
                {
                    s.ResultGrid();
                }
            }
            if (a.ParentId != null)
            {
                form.Controls.Add(new LiteralControl("<div class=\"wx-navbar\"><input type=\"submit\" name=\"__wxselect\" value=\"Select\" /> "
                    + "<input type=\"submit\" name=\"__wxcancel\" value=\"Cancel\" /></div>"));
            }
        }

        internal override Result AfterInitialLoad(VisualApplet a)
        {
            SearchApplet s = a as SearchApplet;
            return s == null ? Result.Success : s.SearchOnOpen();
        }

        internal override bool HandlePlatformEvent(VisualApplet a)
        {
            if (Request.Form["__wxselect"] != null)
            {
                Run(a, "__wxselect", "OnSelect", new object[0]);
                return true;
            }
            if (Request.Form["__wxcancel"] != null)
            {
                Run(a, "__wxcancel", "OnCancel", new object[0]);
                return true;
            }
            return false;
        }
    }

    /// <summary>/Welririx/View.aspx?path=/BusinessLicense/X.ascx: shows a user control no applet opens.</summary>
    public class ViewPage : Controls.Page, IRequiresSessionState
    {
        internal override void BuildView(VisualApplet a)
        {
            string path = Request.QueryString["path"] ?? "";
            HeaderTitle = path;
            HtmlForm form = PageFrame.Build(this, path);
            if (path.EndsWith(".ascx", StringComparison.OrdinalIgnoreCase) && path.StartsWith("/", StringComparison.Ordinal) && !path.Contains(".."))
            {
                form.Controls.Add(LoadControl(path));
            }
        }
    }

    /// <summary>
    /// The launcher (/Default.aspx): one link per job start; ?start=&lt;moniker&gt;&amp;args=&lt;comma list&gt;
    /// creates the applet, starts it and goes to its view. Also lists every view as a screen.
    /// </summary>
    public class Launcher : System.Web.UI.Page, IRequiresSessionState
    {
        private const string BL = "Welririx.CDR.BusinessLicense.";

        /// <summary>Title, moniker, arguments.</summary>
        private static readonly string[,] m_Jobs =
        {
            { "1. Create a licence inspection", BL + "CreateLicenseInspectionApplet", "" },
            { "1b. Create an inspection for licence BL-1001", BL + "CreateLicenseInspectionApplet", "BL-1001" },
            { "2. Find inspections to schedule", BL + "LicenseInspectionScheduleSearchApplet", "" },
            { "3. Record results: my pending inspections", BL + "LicenseInspectionRecordResultSearchApplet", "" },
            { "3b. Record result of inspection 3", BL + "LicenseInspectionRecordResultApplet", "3" },
            { "4. View inspection 2", BL + "LicenseInspectionViewerApplet", "2" },
            { "4b. View inspection 10", BL + "LicenseInspectionViewerApplet", "10" },
            { "7. Inspection type popup", BL + "LicenseInspectionTypePopupApplet", "true,1" },
            { "7. Inspection popup", BL + "LicenseInspectionPopupApplet", "true" },
            { "7. Licence popup", BL + "LicensesPopupApplet", "true" },
            { "7. Result code popup", BL + "LicenseInspectionResultCodePopupApplet", "" },
            { "7. Inspection detail types popup", BL + "LicenseInspectionDetailsPopupApplet", "" },
            { "8. Inspection detail 2 with its log", BL + "LicenseInspectionDetailLogApplet", "2" }
        };

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            string start = Request.QueryString["start"];
            if (string.IsNullOrEmpty(start))
            {
                return;
            }
            AppletSession s = AppletSession.For(Session);
            string url;
            try
            {
                AppletManager.Clear(s);
                VisualApplet a = AppletManager.Create(start, s);
                Result res = AppletManager.Start(a, ParseArgs(Request.QueryString["args"]));
                if (res.HasFailed && res.Description.Length > 0)
                {
                    s.Messages.Add(res.Description);
                }
                url = s.NextUrl ?? (a.CurrentView != null ? a.UrlOf(a.CurrentView) : null);
            }
            catch (Exception ex)
            {
                s.Messages.Add("Cannot start " + start + ": " + (ex.InnerException ?? ex).Message);
                url = null;
            }
            s.NextUrl = null;
            Response.Redirect(url ?? AppletManager.HomeUrl, false);
            Context.ApplicationInstance.CompleteRequest();
            m_Redirected = true;
        }

        private bool m_Redirected;

        /// <summary>Comma list: integers, true/false, else strings.</summary>
        internal static object[] ParseArgs(string args)
        {
            List<object> list = new List<object>();
            if (string.IsNullOrEmpty(args))
            {
                return list.ToArray();
            }
            foreach (string part in args.Split(','))
            {
                string p = part.Trim();
                int i;
                bool b;
                if (int.TryParse(p, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                {
                    list.Add(i);
                }
                else if (bool.TryParse(p, out b))
                {
                    list.Add(b);
                }
                else
                {
                    list.Add(p);
                }
            }
            return list.ToArray();
        }

        protected override void Render(HtmlTextWriter w)
        {
            if (m_Redirected)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("<!DOCTYPE html><html><head><title>License Inspections</title>" + PageFrame.Style + "</head><body><h1>License Inspections</h1>");
            AppletSession s = AppletSession.For(Session);
            foreach (string m in s.Messages)
            {
                sb.Append("<div class=\"wx-error\">" + HttpUtility.HtmlEncode(m) + "</div>");
            }
            s.Messages.Clear();
            sb.Append("<h2>Jobs</h2><ul>");
            for (int i = 0; i < m_Jobs.GetLength(0); i++)
            {
                sb.Append("<li><a href=\"/Default.aspx?start=" + HttpUtility.UrlEncode(m_Jobs[i, 1])
                    + (m_Jobs[i, 2].Length > 0 ? "&amp;args=" + HttpUtility.UrlEncode(m_Jobs[i, 2]) : "") + "\">"
                    + HttpUtility.HtmlEncode(m_Jobs[i, 0]) + "</a></li>");
            }
            sb.Append("<li><a href=\"/Welririx/ToDo.aspx\">5. Inspector to-do list</a></li>");
            sb.Append("<li><a href=\"/Welririx/Calendar.aspx\">6. Inspection calendar</a></li>");
            sb.Append("</ul><h2>Screens</h2><ul>");
            string dir = Server.MapPath("~/BusinessLicense");
            if (Directory.Exists(dir))
            {
                List<string> files = new List<string>(Directory.GetFiles(dir));
                files.Sort(StringComparer.OrdinalIgnoreCase);
                foreach (string f in files)
                {
                    string name = Path.GetFileName(f);
                    if (name.EndsWith(".ascx", StringComparison.OrdinalIgnoreCase))
                    {
                        sb.Append("<li><a href=\"/Welririx/View.aspx?path=" + HttpUtility.UrlEncode("/BusinessLicense/" + name) + "\">" + HttpUtility.HtmlEncode(name) + "</a></li>");
                    }
                    else if (name.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase))
                    {
                        sb.Append("<li><a href=\"/BusinessLicense/" + HttpUtility.UrlPathEncode(name) + "\">" + HttpUtility.HtmlEncode(name) + "</a></li>");
                    }
                }
            }
            sb.Append("</ul></body></html>");
            w.Write(sb.ToString());
        }
    }

    /// <summary>/Welririx/ToDo.aspx: the inspector's to-do list (an IToDoList applet).</summary>
    public class ToDoPage : Controls.Page, IRequiresSessionState
    {
        internal override void BuildView(VisualApplet a)
        {
            HeaderTitle = "To-do list";
            PageFrame.Build(this, HeaderTitle);
        }
    }

    /// <summary>/Welririx/Calendar.aspx: the inspection calendar (an ICalendarPopulator applet).</summary>
    public class CalendarPage : Controls.Page, IRequiresSessionState
    {
        internal override void BuildView(VisualApplet a)
        {
            HeaderTitle = "Calendar";
            PageFrame.Build(this, HeaderTitle);
        }
    }
}
