// Stand-in for the Welririx platform (not the real product): the search applet frame (criteria, select list, grid).
using System;
using System.Collections.Generic;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
    /// <summary>
    /// A search: the platform's search page (SearchPageUrl) shows the layout .ascx given to InitView.
    /// Criteria controls with a Bind become conditions, the grid's columns (Name, Bind) the select list.
    /// In a popup, Select closes it with the grid's GridState.
    /// </summary>
    public abstract class SearchApplet : ChildVisualApplet
    {
        public const string SearchPageUrl = "/Welririx/Search.aspx";
        internal const string LayoutKey = "Welririx.Search.Layout";
        internal const string WheresKey = "Welririx.Search.Wheres";
        internal const string SearchOnOpenKey = "Welririx.Search.OnOpen";
        internal const string ModalKey = "Welririx.Search.Modal";

        public string DefaultTitle { get; set; }

        /// <summary>Key in ControlValues holding the decorated id of the result grid.</summary>
        public static string EditBoxGridName
        {
            get { return "Welririx.Search.GridName"; }
        }

        #region InitView
        public Result InitView(bool modal, string ascxPath)
        {
            return InitView(modal, true, ascxPath, null);
        }

        public Result InitView(bool modal, bool searchOnOpen, string ascxPath)
        {
            return InitView(modal, searchOnOpen, ascxPath, null);
        }

        public Result InitView(bool modal, string ascxPath, DBOperativeCollection wheres)
        {
            return InitView(modal, true, ascxPath, wheres);
        }

        /// <summary>Shows the layout on the search page; the first search runs when it loads (with wheres added).</summary>
        public Result InitView(bool modal, bool searchOnOpen, string ascxPath, DBOperativeCollection wheres)
        {
            SaveStateValue(LayoutKey, ascxPath);
            SaveStateValue(WheresKey, wheres);
            SaveStateValue(SearchOnOpenKey, searchOnOpen || wheres != null);
            SaveStateValue(ModalKey, modal);
            return modal ? OpenModalWindow(SearchPageUrl, 800, 600, DefaultTitle) : SetViewPage(SearchPageUrl);
        }
        #endregion

        #region Search
        /// <summary>The criteria on the page, then the search.</summary>
        public virtual Result PerformSearch()
        {
            return PerformSearch(Criteria(), false);
        }

        /// <summary>The criteria on the page plus wheres, then the search.</summary>
        public Result PerformSearchAddingWhereOps(DBOperativeCollection wheres)
        {
            DBOperativeCollection all = Criteria();
            if (wheres != null)
            {
                foreach (IDOperative op in wheres)
                {
                    all.Add(op);
                }
            }
            return PerformSearch(all, false);
        }

        /// <summary>Selects the grid's columns under wheres and hands the table to LoadGridData.</summary>
        protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            GridState gs = ResultGrid();
            if (gs == null)
            {
                return Result.Error("The search layout has no grid");
            }
            List<KeyValuePair<string, string>> cols = new List<KeyValuePair<string, string>>();
            foreach (GridColumn c in gs.Columns)
            {
                if (!string.IsNullOrEmpty(c.Bind))
                {
                    cols.Add(new KeyValuePair<string, string>(c.DataName, c.Bind));
                }
            }
            DataTablePager table;
            Result res = DataQuery.Select(Application, cols, wheres ?? new DBOperativeCollection(), out table);
            if (res.HasFailed)
            {
                return res;
            }
            return LoadGridData(table, gs);
        }

        protected virtual Result LoadGridData(DataTablePager table, GridState gridState)
        {
            return gridState.AddData(table);
        }

        /// <summary>The application of the applet's namespace (Welririx.CDR.BusinessLicense -> CDR.BusinessLicense).</summary>
        internal string Application
        {
            get
            {
                string ns = GetType().Namespace ?? "";
                return ns.StartsWith("Welririx.", StringComparison.Ordinal) ? ns.Substring(9) : ns;
            }
        }

        /// <summary>The result grid's state (ControlValues[EditBoxGridName] names it).</summary>
        internal GridState ResultGrid()
        {
            Grid g = Page != null && Page.AppletInstance == this ? FindFirst<Grid>(Page) : null;
            if (g != null)
            {
                VContext.ControlValues[EditBoxGridName] = GetDecoratedKey(g.ID);
                SaveStateValue(EditBoxGridName, GetDecoratedKey(g.ID));
                return g.State;
            }
            string id = GetStateValue(EditBoxGridName) as string;
            return id == null ? null : VContext.ControlValues[id] as GridState;
        }

        internal static T FindFirst<T>(Control root) where T : Control
        {
            if (root == null)
            {
                return null;
            }
            foreach (Control c in root.Controls)
            {
                T t = c as T ?? FindFirst<T>(c);
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>The wheres given to InitView (the base where clause, kept for every search), then conditions from the
        /// criteria controls with a Bind and a value: strings LIKE prefix, others equal; ranges from/to.</summary>
        internal DBOperativeCollection Criteria()
        {
            DBOperativeCollection wheres = new DBOperativeCollection();
            DBOperativeCollection initial = GetStateValue(WheresKey) as DBOperativeCollection;
            if (initial != null)
            {
                foreach (IDOperative op in initial)
                {
                    wheres.Add(op);
                }
            }
            foreach (KeyValuePair<string, ControlInfo> c in Controls)
            {
                if (string.IsNullOrEmpty(c.Value.Bind) || !c.Value.Bind.Contains("."))
                {
                    continue;
                }
                object v = GetControlValue(c.Key);
                if (v is bool)
                {
                    if ((bool)v)
                    {
                        wheres.Add(new IDOperativeByCommonID(Application, c.Value.Bind, ComparisonOperator.Equal, true));
                    }
                    continue;
                }
                string s = v == null ? "" : Convert.ToString(v).Trim();
                if (s.Length == 0)
                {
                    continue;
                }
                object typed = Typed(s, c.Value.DataType);
                wheres.Add(typed is string
                    ? new IDOperativeByCommonID(Application, c.Value.Bind, ComparisonOperator.StartsWith, s)
                    : new IDOperativeByCommonID(Application, c.Value.Bind, ComparisonOperator.Equal, typed));
            }
            foreach (KeyValuePair<string, ControlInfo> c in Controls)
            {
                if (c.Value.Bind == null && (c.Key.EndsWith("_From", StringComparison.Ordinal) || c.Key.EndsWith("_To", StringComparison.Ordinal)))
                {
                    SearchRange range = FindControl(c.Key.Substring(0, c.Key.LastIndexOf('_'))) as SearchRange;
                    string s = Convert.ToString(GetControlValue(c.Key) ?? "").Trim();
                    if (range != null && !string.IsNullOrEmpty(range.Bind) && s.Length > 0)
                    {
                        object typed = Typed(s, range.DataType);
                        if (c.Key.EndsWith("_To", StringComparison.Ordinal) && typed is DateTime && ((DateTime)typed).TimeOfDay == TimeSpan.Zero)
                        {
                            typed = ((DateTime)typed).AddDays(1).AddSeconds(-1);
                        }
                        wheres.Add(new IDOperativeByCommonID(Application, range.Bind,
                            c.Key.EndsWith("_From", StringComparison.Ordinal) ? ComparisonOperator.GreaterThanEqual : ComparisonOperator.LessThanEqual, typed));
                    }
                }
            }
            return wheres;
        }

        /// <summary>First load of the search page: the search InitView asked for.</summary>
        internal Result SearchOnOpen()
        {
            if (!(GetStateValue(SearchOnOpenKey) is bool b && b))
            {
                return Result.Success;
            }
            SaveStateValue(SearchOnOpenKey, false);
            return PerformSearch();
        }

        /// <summary>Select in a popup: closes it with the grid's state.</summary>
        public Result OnSelect()
        {
            GridState gs = ResultGrid();
            if (gs == null || gs.SelectedRows.Count == 0)
            {
                return OpenMessageBox("Select a row from the grid.");
            }
            return CloseModalView(gs);
        }

        public Result OnCancel()
        {
            return CloseView();
        }
        #endregion
    }
}
