// Stand-in for the Welririx platform (not the real product): the data view (a selection of components handed to an applet method).
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.UI.Web
{
    /// <summary>The components of a selection: each key loaded into a component of the map's class, listed under its key.</summary>
    internal static class ComponentSelection
    {
        public static ComponentList Load(string componentId, IEnumerable<string> keys, IAccessUser user)
        {
            MapComponent map = CommonIdMap.Component(componentId);
            ComponentList list = new ComponentList();
            foreach (string key in keys)
            {
                BusinessComponent c = (BusinessComponent)ServerApplication.NewComponent(map.ClassName, null, user);
                c.PrimaryKey = SqlQuery.ClrType(map.KeyType) == typeof(int) ? (object)int.Parse(key) : key;
                if (c.LoadByKey().IsSuccess)
                {
                    list.Add(c, key);
                }
            }
            return list;
        }

        /// <summary>Calls method on the applet with the ComponentList of the checked keys (none checked: a message, no call).</summary>
        public static void Hand(Controls.Page page, VisualApplet a, string sourceId, string method, string componentId, string[] keys)
        {
            if (keys == null || keys.Length == 0)
            {
                a.OpenMessageBox("Check at least one row.");
                return;
            }
            page.Run(a, sourceId, method, new object[] { Load(componentId, keys, a.CurrentUser) });
        }
    }

    /// <summary>
    /// /Welririx/DataView.aspx?applet=&lt;moniker&gt;&amp;method=&lt;applet method&gt;&amp;component=&lt;common ID&gt;&amp;cols=&lt;common IDs&gt;:
    /// the rows of a component with check boxes; the button hands the checked ones, as a ComponentList, to the method.
    /// </summary>
    public class DataViewPage : AppletQueryPage
    {
        private const string SelName = "__wxdv$sel";

        private string ComponentId
        {
            get { return Request.QueryString["component"] ?? ""; }
        }

        private string Method
        {
            get { return Request.QueryString["method"] ?? ""; }
        }

        internal override void BuildView(VisualApplet a)
        {
            HeaderTitle = "Data view: " + ComponentId;
            HtmlForm form = PageFrame.Build(this, HeaderTitle);
            List<KeyValuePair<string, string>> cols = new List<KeyValuePair<string, string>>();
            StringBuilder sb = new StringBuilder();
            try
            {
                cols.Add(new KeyValuePair<string, string>("KEY", ComponentId + "." + KeyField()));
            }
            catch (Exception ex)
            {
                form.Controls.Add(new LiteralControl("<p class=\"wx-error\">" + HttpUtility.HtmlEncode(ex.Message) + "</p>"));
                return;
            }
            foreach (string c in (Request.QueryString["cols"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                cols.Add(new KeyValuePair<string, string>("C" + cols.Count, c.Trim()));
            }
            DataTablePager table;
            Result res = DataQuery.Run(SqlQuery.FirstSegment(cols[0].Value), null, cols, null, new[] { cols[0].Value }, out table);
            if (res.HasFailed)
            {
                form.Controls.Add(new LiteralControl("<p class=\"wx-error\">" + HttpUtility.HtmlEncode(res.Description) + "</p>"));
                return;
            }
            sb.Append("<div class=\"wx-navbar\"><input type=\"submit\" name=\"__wxdv$go\" value=\"" + HttpUtility.HtmlAttributeEncode(Request.QueryString["text"] ?? Method) + "\" /></div>");
            sb.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\"><tr><th></th>");
            foreach (KeyValuePair<string, string> c in cols)
            {
                sb.Append("<th>" + HttpUtility.HtmlEncode(c.Value.Substring(c.Value.IndexOf('.') + 1)) + "</th>");
            }
            sb.Append("</tr>");
            foreach (System.Data.DataRow row in table.Rows)
            {
                sb.Append("<tr><td><input type=\"checkbox\" name=\"" + SelName + "\" value=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(row[0])) + "\" /></td>");
                for (int i = 0; i < cols.Count; i++)
                {
                    sb.Append("<td>" + HttpUtility.HtmlEncode(Welririx.UI.Web.Controls.Wx.Format(row[i])) + "</td>");
                }
                sb.Append("</tr>");
            }
            sb.Append("</table>");
            form.Controls.Add(new LiteralControl(sb.ToString()));
        }

        /// <summary>The field on the component's key column.</summary>
        private string KeyField()
        {
            MapComponent map = CommonIdMap.Component(ComponentId);
            foreach (MapField f in map.Fields.Values)
            {
                if (string.Equals(f.Column, map.Key, StringComparison.OrdinalIgnoreCase))
                {
                    return f.Name;
                }
            }
            throw new DataMapException(ComponentId + " has no field on its key " + map.Key);
        }

        internal override bool HandlePlatformEvent(VisualApplet a)
        {
            if (Request.Form["__wxdv$go"] != null)
            {
                ComponentSelection.Hand(this, a, "__wxdv", Method, ComponentId, Request.Form.GetValues(SelName));
            }
            return true;
        }
    }
}
