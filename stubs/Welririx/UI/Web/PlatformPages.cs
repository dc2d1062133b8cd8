// Stand-in for the Welririx platform (not the real product): platform pages (search frame, view by path, launcher).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core.Calendar;
using Welririx.UI.Web.PreDefined;
using System.Collections.Specialized;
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

    /// <summary>A platform page whose applet, when the URL has no aid, is the one ?applet=&lt;moniker&gt; names.</summary>
    public abstract class AppletQueryPage : Controls.Page, IRequiresSessionState
    {
        protected override void OnInit(System.EventArgs e)
        {
            if (string.IsNullOrEmpty(Applet))
            {
                Applet = Request.QueryString["applet"];
            }
            base.OnInit(e);
        }
    }

    /// <summary>/Welririx/Search.aspx?aid=..: the search applet's layout .ascx, with Select/Cancel in a popup.</summary>
    public class SearchPage : Controls.Page, IRequiresSessionState
    {
        internal override void BuildView(VisualApplet a)
        {
            SearchApplet s = a as SearchApplet;
            HeaderTitle = s != null && !string.IsNullOrEmpty(s.DefaultTitle) ? s.DefaultTitle
                : System.Text.RegularExpressions.Regex.Replace(a.GetType().Name.Replace("Applet", ""), "([a-z])([A-Z])", "$1 $2");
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
            if (a.ParentId != null || true.Equals(a.GetStateValue(SearchApplet.ModalKey)))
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
            { "1b. Create an inspection for licence BL-2026-0001", BL + "CreateLicenseInspectionApplet", "BL-2026-0001" },
            { "1c. Create an inspection for the licence component BL-2026-0003", BL + "CreateLicenseInspectionApplet", "@LicenseApplication=4" },
            { "1d. Create an inspection for the endorsement of BL-2026-0004 (outdoor patio)", BL + "CreateLicenseInspectionApplet", "@Endorsement=2" },
            { "2. Find inspections to schedule", BL + "LicenseInspectionScheduleSearchApplet", "" },
            { "2b. Find inspections to schedule for licence BL-2026-0001", BL + "LicenseInspectionScheduleSearchApplet", "BL-2026-0001" },
            { "3. Record results: my pending inspections", BL + "LicenseInspectionRecordResultSearchApplet", "" },
            { "3b. Record result of inspection 3", BL + "LicenseInspectionRecordResultApplet", "3" },
            { "4. View inspection 2", BL + "LicenseInspectionViewerApplet", "2" },
            { "4b. View inspection 10", BL + "LicenseInspectionViewerApplet", "10" },
            { "7. Inspection type popup: any licence type", BL + "LicenseInspectionTypePopupApplet", "true,1" },
            { "7. Inspection type popup: Food (licence type 2)", BL + "LicenseInspectionTypePopupApplet", "true,2" },
            { "7. Inspection type popup: Liquor (4), show all types", BL + "LicenseInspectionTypePopupApplet", "true,4,'TRUE'" },
            { "7. Inspection type popup: Liquor (4), add-on process state 5 (an endorsement state: no rows unless for endorsements)", BL + "LicenseInspectionTypePopupApplet", "true,4,5" },
            { "7. Inspection type popup: inspection 7 (Retail, ACTIVE), restricted to rights (the type's or the status's create right keeps a type)", BL + "LicenseInspectionTypePopupApplet", "true,@Inspection=7,true,'','',false" },
            { "7. Inspection type popup: must have a licence type, none given (no rows)", BL + "LicenseInspectionTypePopupApplet", "true,1,false,true" },
            { "7. Inspection type popup: Liquor (4), for endorsements", BL + "LicenseInspectionTypePopupApplet", "true,4,false,false,true" },
            { "7. Inspection popup (search by inspection-number range)", BL + "LicenseInspectionPopupApplet", "true" },
            { "7. Licence popup", BL + "LicensesPopupApplet", "true" },
            { "7. Result code popup (all codes)", BL + "LicenseInspectionResultCodePopupApplet", "" },
            { "7. Inspection detail types popup: inspection 2, restricted by rights and licence status", BL + "LicenseInspectionDetailsPopupApplet", "2,true" },
            { "7. Inspection detail types popup: no inspection", BL + "LicenseInspectionDetailsPopupApplet", "" },
            { "8. Inspection detail 2 with its log", BL + "LicenseInspectionDetailLogApplet", "2" },
            { "8. Inspection detail 999 (unknown: error box)", BL + "LicenseInspectionDetailLogApplet", "999" }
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
                if ((res.HasFailed || res.IsNoDataFound) && res.Description.Length > 0)
                {
                    // shown on the view the applet opened (a start whose record is not found too)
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

        /// <summary>Comma list: integers, true/false, else strings ('quoted' stays a string).</summary>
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
                if (p.Length > 1 && p[0] == '\'' && p[p.Length - 1] == '\'')
                {
                    list.Add(p.Substring(1, p.Length - 2));
                }
                else if (int.TryParse(p, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                {
                    list.Add(i);
                }
                else if (bool.TryParse(p, out b))
                {
                    list.Add(b);
                }
                else if (p.StartsWith("@", StringComparison.Ordinal) && p.Contains("="))
                {
                    // @CommonID=key: that component, loaded by its key
                    string[] ck = p.Substring(1).Split('=');
                    Core.Business.IComponent c = (Core.Business.IComponent)ServerApplication.NewComponent(Core.Data.CommonIdMap.Component(ck[0]).ClassName, null, ServerApplication.CurrentUser);
                    c.PrimaryKey = int.TryParse(ck[1], out i) ? (object)i : ck[1];
                    c.LoadByKey();
                    list.Add(c);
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
            sb.Append("<li><a href=\"/Welririx/ToDo.aspx?applet=" + HttpUtility.UrlEncode(BL + "LicenseInspectionCheckToDoListApplet") + "\">5. Inspector to-do list</a></li>");
            sb.Append("<li><a href=\"/Welririx/Calendar.aspx?applet=" + HttpUtility.UrlEncode(BL + "LicenseInspectionCalendarApplet") + "\">6. Inspection calendar</a></li>");
            sb.Append("<li><a href=\"/Welririx/DataView.aspx?applet=" + HttpUtility.UrlEncode(BL + "LicenseInspectionScheduleSearchApplet") + "&amp;method=OnScheduleInspectionFromGIS&amp;component=Inspection&amp;text=Schedule&amp;cols="
                + HttpUtility.UrlEncode("Inspection.LicenseApplication.LicenseNumber,Inspection.InspectionType.Code,Inspection.ScheduledDateTime,Inspection.AssignedTo.EmployeeID,Inspection.InspectionResult.Code") + "\">2c. Data view: schedule a selection of inspections</a></li>");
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

    /// <summary>
    /// /Welririx/ToDo.aspx?applet=&lt;moniker&gt;: the to-do list of an IToDoList applet: its grid (columns
    /// and rows from the applet) and its action commands, called with the grid's id.
    /// </summary>
    public class ToDoPage : AppletQueryPage
    {
        private const string GridId = "gToDo";
        private const string InitKey = "Welririx.ToDo.Initialized";
        private Controls.Grid m_Grid;

        /// <summary>
        /// The applet's main page (GetMainBusObjPageCollection) is its to-do page when it exists: this page goes
        /// there, and there (markup inheriting this class) the commands go before the markup's grid.
        /// </summary>
        internal override void BuildView(VisualApplet a)
        {
            IToDoList todo = a as IToDoList;
            HtmlForm form = SearchApplet.FindFirst<HtmlForm>(this);
            m_Grid = SearchApplet.FindFirst<Controls.Grid>(form);
            if (form == null)
            {
                BusObjPageCollection pages;
                a.GetMainBusObjPageCollection(out pages);
                string main = todo != null && pages != null && pages.Count > 0 ? a.PagePath + "/" + pages[0].PageName : null;
                if (main != null && File.Exists(Server.MapPath(main)))
                {
                    a.SetViewPage(main);
                    return;
                }
                HeaderTitle = "To-do list";
                form = PageFrame.Build(this, HeaderTitle);
            }
            if (todo == null)
            {
                form.Controls.Add(new LiteralControl("<p>This applet has no to-do list.</p>"));
                return;
            }
            Controls.MenuCommandCollection commands = new Controls.MenuCommandCollection();
            todo.PopulateToDoListActionCommands(commands);
            StringBuilder sb = new StringBuilder("<div class=\"wx-navbar\">");
            foreach (Controls.MenuCommand c in commands)
            {
                sb.Append("<input type=\"submit\" name=\"__wxtodo$" + HttpUtility.HtmlAttributeEncode(c.Handler) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(c.Text) + "\" /> ");
            }
            if (m_Grid != null)
            {
                m_Grid.Parent.Controls.AddAt(m_Grid.Parent.Controls.IndexOf(m_Grid), new LiteralControl(sb.ToString() + "</div>"));
                return;
            }
            sb.Append("<input type=\"submit\" name=\"__wxtodo$refresh\" value=\"Refresh\" /></div>");
            form.Controls.Add(new LiteralControl(sb.ToString()));
            m_Grid = new Controls.Grid { ID = GridId, Caption = "Inspections to do" };
            form.Controls.Add(m_Grid);
        }

        /// <summary>First show: the applet sets up the grid; later shows keep the rows the applet last loaded.</summary>
        internal override Result AfterInitialLoad(VisualApplet a)
        {
            return a.GetStateValue(InitKey) == null ? Fill(a) : Result.Success;
        }

        private Result Fill(VisualApplet a)
        {
            IToDoList todo = a as IToDoList;
            if (todo == null || m_Grid == null)
            {
                return Result.Success;
            }
            string key = a.GetDecoratedKey(m_Grid.ID);
            Result res = todo.SetToDoListGridId(key);
            if (a.GetStateValue(InitKey) == null)
            {
                a.SaveStateValue(InitKey, true);
                return res + todo.InitializeToDoListGrid(m_Grid, a.CurrentUser, new StringDictionary());
            }
            return res + todo.UpdateToDoListGrid(key, m_Grid.State, a.CurrentUser, new StringDictionary());
        }

        internal override bool HandlePlatformEvent(VisualApplet a)
        {
            foreach (string k in Request.Form.AllKeys)
            {
                if (k != null && k.StartsWith("__wxtodo$", StringComparison.Ordinal) && m_Grid != null)
                {
                    string handler = k.Substring(9);
                    if (handler == "refresh")
                    {
                        Fill(a);
                    }
                    else
                    {
                        Run(a, m_Grid.ID, handler, new object[] { a.GetDecoratedKey(m_Grid.ID) });
                    }
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// /Welririx/Calendar.aspx?applet=&lt;moniker&gt;: a month of an ICalendarPopulator applet (counts per day),
    /// a day's entries with zoom and reschedule.
    /// </summary>
    public class CalendarPage : AppletQueryPage
    {
        private HtmlForm m_Form;

        internal override void BuildView(VisualApplet a)
        {
            HeaderTitle = "Inspection calendar";
            m_Form = PageFrame.Build(this, HeaderTitle);
        }

        private DateTime Month(VisualApplet a)
        {
            return a.GetStateValue("Welririx.Calendar.Month") is DateTime m ? m : new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        }

        private string[] Employees(VisualApplet a)
        {
            string ids = a.GetStateValue("Welririx.Calendar.Employees") as string;
            if (ids == null)
            {
                ids = a.CurrentUser.Employee == null ? "" : a.CurrentUser.Employee.EmployeeID;
            }
            List<string> list = new List<string>();
            foreach (string id in ids.Split(','))
            {
                if (id.Trim().Length > 0)
                {
                    list.Add(id.Trim());
                }
            }
            return list.ToArray();
        }

        /// <summary>Where a reschedule may drop an inspection: the existing employees the calendar shows, and unassigned (" ") when it shows that.</summary>
        private List<string> Targets(VisualApplet a)
        {
            List<string> list = new List<string>(Employees(a).Where(id => new Resources.Employee { PrimaryKey = id }.LoadByKey() is Result r && r.IsSuccess && !r.IsNoDataFound));
            if (a.GetStateValue("Welririx.Calendar.Unassigned") is bool u && u)
            {
                list.Add(" ");
            }
            return list;
        }

        internal override bool HandlePlatformEvent(VisualApplet a)
        {
            NameValueCollection f = Request.Form;
            List<string> targets = Targets(a);
            a.SaveStateValue("Welririx.Calendar.Employees", f["cal_employees"] ?? "");
            a.SaveStateValue("Welririx.Calendar.Completed", f["cal_completed"] != null);
            a.SaveStateValue("Welririx.Calendar.Unassigned", f["cal_unassigned"] != null);
            DateTime month = Month(a);
            if (f["cal_prev"] != null)
            {
                a.SaveStateValue("Welririx.Calendar.Month", month.AddMonths(-1));
            }
            if (f["cal_next"] != null)
            {
                a.SaveStateValue("Welririx.Calendar.Month", month.AddMonths(1));
            }
            foreach (string k in Request.Form.AllKeys)
            {
                if (k == null)
                {
                    continue;
                }
                if (k.StartsWith("cal_day$", StringComparison.Ordinal))
                {
                    a.SaveStateValue("Welririx.Calendar.Day", DateTime.ParseExact(k.Substring(8), "yyyy-MM-dd", CultureInfo.InvariantCulture));
                }
                else if (k.StartsWith("cal_zoom$", StringComparison.Ordinal))
                {
                    ICalendarPopulator cal = a as ICalendarPopulator;
                    a.VContext.SourceID = k;
                    if (cal != null)
                    {
                        Report(a, cal.OnZoom(k.Substring(9)));
                    }
                }
                else if (k.StartsWith("cal_move$", StringComparison.Ordinal))
                {
                    ICalendarPopulator cal = a as ICalendarPopulator;
                    string key = k.Substring(9);
                    DateTime start;
                    if (!targets.Contains(f["cal_emp$" + key] ?? ""))
                    {
                        a.OpenMessageBox("Inspection " + key + " can only move to an employee the calendar shows.");
                    }
                    else if (cal != null && DateTime.TryParse(f["cal_start$" + key], CultureInfo.InvariantCulture, DateTimeStyles.None, out start))
                    {
                        DateTime day = start.Date;
                        Core.Calendar.CalendarItemList items = new Core.Calendar.CalendarItemList(day, day);
                        Result res = cal.OnRescheduleItem(key, f["cal_emp$" + key] ?? "", start, items);
                        Report(a, res);
                        if (res.IsSuccess)
                        {
                            a.OpenMessageBox("Inspection " + key + " rescheduled to " + start.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + ".");
                        }
                    }
                    else
                    {
                        a.OpenMessageBox("Enter the new start as yyyy-MM-dd HH:mm.");
                    }
                }
            }
            return true;
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            VisualApplet a = AppletInstance;
            ICalendarPopulator cal = a as ICalendarPopulator;
            if (cal == null || m_Form == null)
            {
                return;
            }
            string[] employees = Employees(a);
            bool completed = a.GetStateValue("Welririx.Calendar.Completed") is bool c && c;
            bool unassigned = a.GetStateValue("Welririx.Calendar.Unassigned") is bool u && u;
            DateTime month = Month(a);
            StringBuilder sb = new StringBuilder();
            sb.Append("<div class=\"wx-navbar\">Employees (comma list) <input type=\"text\" name=\"cal_employees\" value=\"" + HttpUtility.HtmlAttributeEncode(string.Join(",", employees)) + "\" /> ");
            sb.Append("<label><input type=\"checkbox\" name=\"cal_completed\"" + (completed ? " checked=\"checked\"" : "") + " /> completed</label> ");
            sb.Append("<label><input type=\"checkbox\" name=\"cal_unassigned\"" + (unassigned ? " checked=\"checked\"" : "") + " /> unassigned</label> ");
            sb.Append("<input type=\"submit\" name=\"cal_show\" value=\"Show\" /></div>");
            sb.Append("<h2><input type=\"submit\" name=\"cal_prev\" value=\"&lt;\" /> " + month.ToString("MMMM yyyy", CultureInfo.InvariantCulture) + " <input type=\"submit\" name=\"cal_next\" value=\"&gt;\" /></h2>");

            Core.Calendar.CalendarItemList summary = new Core.Calendar.CalendarItemList(month, month.AddMonths(1).AddDays(-1));
            Report(a, cal.GetSummaryCalendarItems(summary, employees, completed, unassigned));
            sb.Append("<table border=\"1\" cellpadding=\"4\" cellspacing=\"0\"><tr><th>Mon</th><th>Tue</th><th>Wed</th><th>Thu</th><th>Fri</th><th>Sat</th><th>Sun</th></tr><tr>");
            int lead = ((int)month.DayOfWeek + 6) % 7;
            for (int i = 0; i < lead; i++)
            {
                sb.Append("<td></td>");
            }
            for (DateTime d = month; d.Month == month.Month; d = d.AddDays(1))
            {
                if (d != month && d.DayOfWeek == DayOfWeek.Monday)
                {
                    sb.Append("</tr><tr>");
                }
                sb.Append("<td valign=\"top\"><input type=\"submit\" class=\"wx-link\" name=\"cal_day$" + d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "\" value=\"" + d.Day + "\" />");
                foreach (Core.Calendar.SummaryCalendarItem item in summary.Summary)
                {
                    if (item.Date.Date == d)
                    {
                        sb.Append("<br/>" + HttpUtility.HtmlEncode(item.Text));
                    }
                }
                sb.Append("</td>");
            }
            sb.Append("</tr></table>");

            if (a.GetStateValue("Welririx.Calendar.Day") is DateTime day)
            {
                Core.Calendar.CalendarItemList details = new Core.Calendar.CalendarItemList(day, day);
                Report(a, cal.GetDetailCalendarItems(details, employees, completed, unassigned));
                sb.Append("<h2>" + day.ToString("dddd yyyy-MM-dd", CultureInfo.InvariantCulture) + "</h2>");
                if (details.Details.Count == 0)
                {
                    sb.Append("<p>No entries.</p>");
                }
                sb.Append("<table border=\"1\" cellpadding=\"4\" cellspacing=\"0\">");
                List<string> targets = Targets(a);
                foreach (Core.Calendar.DetailCalendarItem item in details.Details)
                {
                    string k = HttpUtility.HtmlAttributeEncode(item.Key);
                    sb.Append("<tr><td>" + item.Start.ToString("HH:mm", CultureInfo.InvariantCulture) + "</td><td>" + HttpUtility.HtmlEncode(item.Type) + "</td><td>"
                        + HttpUtility.HtmlEncode(item.EmployeeId) + "</td><td>" + HttpUtility.HtmlEncode(item.Description) + "</td>");
                    sb.Append("<td><input type=\"submit\" name=\"cal_zoom$" + k + "\" value=\"View\" /></td>");
                    if (item.CanReschedule || details.CanReschedule)
                    {
                        sb.Append("<td>" + HttpUtility.HtmlEncode(details.RescheduleLabel) + " <input type=\"text\" name=\"cal_start$" + k + "\" value=\""
                            + item.Start.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + "\" /> <select name=\"cal_emp$" + k + "\">");
                        foreach (string emp in targets)
                        {
                            sb.Append("<option value=\"" + HttpUtility.HtmlAttributeEncode(emp) + "\"" + (emp == item.EmployeeId ? " selected=\"selected\"" : "") + ">"
                                + HttpUtility.HtmlEncode(emp == " " ? "(unassigned)" : emp) + "</option>");
                        }
                        sb.Append("</select> <input type=\"submit\" name=\"cal_move$" + k + "\" value=\"Move\" /></td>");
                    }
                    sb.Append("</tr>");
                }
                sb.Append("</table>");
            }
            m_Form.Controls.Add(new LiteralControl(sb.ToString()));
        }
    }
}
