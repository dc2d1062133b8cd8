// Stand-in for the Welririx platform (not the real product): Grid, GridColumn and the grid's posted state GridState.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;

namespace Welririx.UI.Web.Controls
{
    public class GridColumn : Control
    {
        public GridColumn()
        {
        }

        public GridColumn(string id, string header, string bind)
        {
            ID = id;
            Name = id;
            Caption = header;
            Bind = bind;
        }

        /// <summary>DataTable column name.</summary>
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Bind { get; set; }
        public Welririx.Core.Data.DataType DataType { get; set; }
        public int DecimalPlaces { get; set; }
        public bool HideAlways { get; set; }
        public string Moniker { get; set; }
        public string SourceMode { get; set; }
        public string SourceMoniker { get; set; }
        /// <summary>Moniker of the applet a click on the cell opens with the ZoomColumn value.</summary>
        public string Zoom { get; set; }
        public string ZoomColumn { get; set; }
        public string Width { get; set; }

        /// <summary>Column name in a data table: Name, else the id.</summary>
        internal string DataName
        {
            get { return string.IsNullOrEmpty(Name) ? ID : Name; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // rendered by its Grid
        }
    }

    public class GridColumnCollection : List<GridColumn>
    {
    }

    /// <summary>
    /// A table of rows with a check box (MultiSelect) or radio button per row. Its rows and selection
    /// live in a GridState kept in the applet's ControlValues under the grid's decorated id.
    /// </summary>
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class Grid : System.Web.UI.WebControls.WebControl
    {
        private GridState m_LocalState;

        public string Caption { get; set; }
        public string KeyColumn { get; set; }
        public bool MultiSelect { get; set; }
        public string SortColumn { get; set; }
        /// <summary>CompList path of the component (collection) whose rows it shows, or the search's base component.</summary>
        public string Bind { get; set; }
        public bool UseBindForId { get; set; }
        public int ViewAccessID { get; set; }
        /// <summary>Right to delete rows set by an applet: 0 grants, -1 denies (the state's CanDelete follows it).</summary>
        public int DeleteAccessID
        {
            get { return State.CanDelete ? 0 : -1; }
            set { State.CanDelete = value >= 0; }
        }
        public int AddAccessID { get; set; }
        /// <summary>Markup: rows may be deleted (the applet's DeleteGridRows decides).</summary>
        public bool CanDelete { get; set; }
        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        protected override void AddParsedSubObject(object obj)
        {
            GridColumn c = obj as GridColumn;
            if (c != null)
            {
                Columns.Add(c);
                Controls.Add(c);
            }
        }

        /// <summary>The grid's state: ControlValues[decorated id] of the page's applet (created when missing).</summary>
        public GridState State
        {
            get
            {
                Page p = Page as Page;
                VisualApplet a = p == null ? null : p.AppletInstance;
                if (a == null)
                {
                    if (m_LocalState == null)
                    {
                        m_LocalState = new GridState(ID, this, null);
                    }
                    return m_LocalState;
                }
                string key = a.GetDecoratedKey(ID);
                GridState gs = a.VContext.ControlValues[key] as GridState;
                if (gs == null)
                {
                    gs = new GridState(key, this, a);
                    a.VContext.ControlValues[key] = gs;
                    if (a.BoundRows(Bind) != null)
                    {
                        gs.Refresh(true);
                    }
                }
                else
                {
                    gs.Attach(this, a);
                }
                return gs;
            }
        }

        public Result AddData(DataTablePager table)
        {
            return State.AddData(table);
        }

        /// <summary>Text of a cell whose column names a SourceMoniker applet (its GetColumnText(value, SourceMode)).</summary>
        private static string SourceText(Dictionary<string, object> sources, GridColumn c, object value)
        {
            if (string.IsNullOrEmpty(c.SourceMoniker))
            {
                return null;
            }
            object src;
            if (!sources.TryGetValue(c.SourceMoniker, out src))
            {
                try
                {
                    src = ServerApplication.CreateByMoniker(c.SourceMoniker);
                }
                catch (Exception)
                {
                    src = null;
                }
                sources[c.SourceMoniker] = src;
            }
            System.Reflection.MethodInfo m = src == null ? null : src.GetType().GetMethod("GetColumnText", new[] { typeof(object), typeof(string) });
            return m == null ? null : m.Invoke(src, new object[] { value, c.SourceMode }) as string;
        }

        protected override void Render(HtmlTextWriter w)
        {
            GridState gs = State;
            string name = Wx.Name(this);
            w.Write("<div class=\"wx-grid\" id=\"" + Wx.Enc(name) + "_Outer\">");
            Wx.Caption(w, Caption);
            w.Write("<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\"><tr><th></th>");
            foreach (GridColumn c in gs.Columns)
            {
                if (!c.HideAlways && c.Visible)
                {
                    w.Write("<th>" + Wx.Enc(c.Caption ?? c.DataName) + "</th>");
                }
            }
            w.Write("</tr>");
            Dictionary<string, object> sources = new Dictionary<string, object>();
            for (int r = 0; r < gs.Rows.Count; r++)
            {
                GridState.GridRow row = gs.Rows[r];
                w.Write("<tr><td><input type=\"" + (MultiSelect ? "checkbox" : "radio") + "\" name=\"" + Wx.Enc(name) + "$sel\" value=\"" + r + "\""
                    + (gs.SelectedRows.Contains(row) ? " checked=\"checked\"" : "") + " /></td>");
                for (int i = 0; i < gs.Columns.Count; i++)
                {
                    GridColumn c = gs.Columns[i];
                    if (c.HideAlways || !c.Visible)
                    {
                        continue;
                    }
                    string text = SourceText(sources, c, row.Cells[i].Value) ?? Wx.Format(row.Cells[i].Value);
                    if (!string.IsNullOrEmpty(c.Zoom))
                    {
                        w.Write("<td><input type=\"submit\" class=\"wx-link\" name=\"__wxzoom$" + Wx.Enc(ID) + "$" + r + "$" + i + "\" value=\"" + Wx.Enc(text) + "\" /></td>");
                    }
                    else
                    {
                        w.Write("<td>" + Wx.Enc(text) + "</td>");
                    }
                }
                w.Write("</tr>");
            }
            w.Write("</table>");
            if (gs.Rows.Count == 0)
            {
                w.Write("<div class=\"wx-empty\">No rows.</div>");
            }
            w.Write("<input type=\"hidden\" name=\"__wxgrid$" + Wx.Enc(name) + "\" value=\"1\" />");
            if (gs.CanDelete && gs.Rows.Count > 0)
            {
                w.Write("<input type=\"submit\" name=\"__wxdelete$" + Wx.Enc(ID) + "\" value=\"Delete selected\" />");
            }
            Wx.Validation(w, this);
            w.Write("</div>");
        }
    }

    /// <summary>A grid's state: rows, cells keyed by Bind, the selection and deleted keys.</summary>
    public class GridState
    {
        private VisualApplet m_Applet;

        public GridState()
        {
        }

        internal GridState(string id, Grid grid, VisualApplet applet)
        {
            ID = id;
            Attach(grid, applet);
        }

        public string ID { get; set; }
        public bool CanAdd { get; set; }
        public bool CanDelete { get; set; }
        public ArrayList DeletedKeys { get; } = new ArrayList();
        public List<GridColumn> Columns { get; } = new List<GridColumn>();
        public string KeyColumn { get; set; }
        public string Bind { get; set; }
        public bool MultiSelect { get; set; }
        internal string Sort { get; set; }
        public GridRowCollection Rows { get; } = new GridRowCollection();
        public GridRowCollection SelectedRows { get; } = new GridRowCollection();

        public object SelectedKey
        {
            get { return SelectedRows.Count > 0 ? SelectedRows[0].Key : null; }
        }

        public object[] SelectedKeys
        {
            get
            {
                object[] keys = new object[SelectedRows.Count];
                for (int i = 0; i < keys.Length; i++)
                {
                    keys[i] = SelectedRows[i].Key;
                }
                return keys;
            }
        }

        /// <summary>Keys of all rows, in order (next/previous of info viewers).</summary>
        public ArrayList Keys
        {
            get
            {
                ArrayList keys = new ArrayList();
                foreach (GridRow r in Rows)
                {
                    keys.Add(r.Key);
                }
                return keys;
            }
        }

        internal void Attach(Grid grid, VisualApplet applet)
        {
            m_Applet = applet ?? m_Applet;
            if (grid == null)
            {
                return;
            }
            if (grid.Columns.Count == 0 && Columns.Count > 0)
            {
                // columns, key and sort given in code on an earlier request (to-do list)
                foreach (GridColumn c in Columns)
                {
                    grid.Columns.Add(c);
                }
                grid.KeyColumn = grid.KeyColumn ?? KeyColumn;
                grid.SortColumn = grid.SortColumn ?? Sort;
                grid.MultiSelect = MultiSelect;
            }
            KeyColumn = grid.KeyColumn;
            Bind = grid.Bind;
            Sort = grid.SortColumn;
            MultiSelect = grid.MultiSelect;
            CanDelete = CanDelete || grid.CanDelete;
            bool same = Columns.Count == grid.Columns.Count;
            for (int i = 0; same && i < Columns.Count; i++)
            {
                same = Columns[i].ID == grid.Columns[i].ID;
            }
            if (!same)
            {
                Columns.Clear();
                foreach (GridColumn c in grid.Columns)
                {
                    Columns.Add(c);
                }
                Rows.Clear();
                SelectedRows.Clear();
            }
            else
            {
                // take the live column objects of this request (visibility, zoom)
                for (int i = 0; i < Columns.Count; i++)
                {
                    Columns[i] = grid.Columns[i];
                }
            }
        }

        public Result AddData(DataTablePager table)
        {
            return AddData(table, false);
        }

        /// <summary>Rows from a table: a cell per column from the table column of the column's Name (or Bind); append keeps the old rows.</summary>
        public Result AddData(DataTablePager table, bool append)
        {
            if (!append)
            {
                Rows.Clear();
                SelectedRows.Clear();
            }
            if (table == null)
            {
                return Result.Success;
            }
            // a column's cells: the table column of its Name, else the one selected for its Bind (caption = common ID)
            DataColumn[] source = new DataColumn[Columns.Count];
            for (int i = 0; i < Columns.Count; i++)
            {
                GridColumn c = Columns[i];
                source[i] = table.Columns.Contains(c.DataName) ? table.Columns[c.DataName] : null;
                foreach (DataColumn dc in table.Columns)
                {
                    if (source[i] == null && c.Bind != null && (dc.ColumnName == c.Bind || dc.Caption == c.Bind))
                    {
                        source[i] = dc;
                    }
                }
            }
            DataColumn sortBy = SortColumn() != null && table.Columns.Contains(SortColumn()) ? table.Columns[SortColumn()] : null;
            for (int i = 0; i < Columns.Count && sortBy == null && SortColumn() != null; i++)
            {
                if (Columns[i].DataName == SortColumn() || Columns[i].Bind == SortColumn())
                {
                    sortBy = source[i];
                }
            }
            DataRow[] rows = sortBy == null ? table.Select() : table.Select("", "[" + sortBy.ColumnName + "] ASC");
            foreach (DataRow dr in rows)
            {
                GridRow row = new GridRow();
                for (int i = 0; i < Columns.Count; i++)
                {
                    object v = source[i] == null ? null : dr[source[i]];
                    row.Cells.Add(new GridCell(Columns[i], v is DBNull ? null : v));
                }
                row.Key = NormalizeKey(KeyOf(row, dr));
                Rows.Add(row);
            }
            return Result.Success;
        }

        private object KeyOf(GridRow row, DataRow dr)
        {
            if (!string.IsNullOrEmpty(KeyColumn))
            {
                GridCell cell = row.Cells[KeyColumn];
                if (cell != null)
                {
                    return cell.Value;
                }
                if (dr != null && dr.Table.Columns.Contains(KeyColumn))
                {
                    return dr[KeyColumn] is DBNull ? null : dr[KeyColumn];
                }
            }
            return row.Cells.Count > 0 ? row.Cells[0].Value : null;
        }

        /// <summary>Integral keys as int (tables give long), other keys as they are.</summary>
        public static object NormalizeKey(object key)
        {
            if (key is long || key is short || key is byte || key is decimal)
            {
                decimal d = Convert.ToDecimal(key);
                if (d == Math.Floor(d) && d >= int.MinValue && d <= int.MaxValue)
                {
                    return (int)d;
                }
            }
            return key is DBNull ? null : key;
        }

        internal string SortColumn()
        {
            return string.IsNullOrEmpty(Sort) ? null : Sort;
        }

        public Result ClearSelections()
        {
            SelectedRows.Clear();
            return Result.Success;
        }

        /// <summary>A bound collection never loaded (first show, or its owner reloaded) is loaded from the database.</summary>
        internal void LoadSource()
        {
            Wx.LoadIfEmpty(m_Applet == null || string.IsNullOrEmpty(Bind) ? null : m_Applet.ResolveBind(Bind));
        }

        /// <summary>Reloads the rows from the bound component collection (Bind = "&lt;CompList id&gt;.&lt;path&gt;").</summary>
        public Result Refresh(bool reload)
        {
            if (m_Applet == null || string.IsNullOrEmpty(Bind))
            {
                return Result.Success;
            }
            LoadSource();
            IEnumerable items = m_Applet.BoundRows(Bind);
            if (items == null)
            {
                return Result.Success;
            }
            ArrayList selected = new ArrayList(SelectedKeys);
            Rows.Clear();
            SelectedRows.Clear();
            foreach (object item in items)
            {
                GridRow row = new GridRow();
                foreach (GridColumn c in Columns)
                {
                    string path = c.Bind ?? c.DataName;
                    int dot = path.IndexOf('.');
                    row.Cells.Add(new GridCell(c, ComponentPath.GetValue(item, dot < 0 ? path : path.Substring(dot + 1))));
                }
                IComponent comp = item as IComponent;
                object key = KeyOf(row, null);
                if (string.IsNullOrEmpty(KeyColumn) && comp != null)
                {
                    key = comp.PrimaryKey;
                }
                row.Key = NormalizeKey(key);
                row.Item = item;
                Rows.Add(row);
                if (key != null && selected.Contains(key))
                {
                    SelectedRows.Add(row);
                }
            }
            return Result.Success;
        }

        /// <summary>Sets the selection from posted row indexes.</summary>
        internal void Select(IEnumerable<int> indexes)
        {
            SelectedRows.Clear();
            foreach (int i in indexes)
            {
                if (i >= 0 && i < Rows.Count)
                {
                    SelectedRows.Add(Rows[i]);
                }
            }
        }

        public class GridCell
        {
            public GridCell(GridColumn column, object value)
            {
                Column = column;
                Value = value;
            }

            public GridColumn Column { get; }
            public object Value { get; set; }
        }

        public class GridCellCollection : CollectionBase
        {
            public GridCell this[int i]
            {
                get { return (GridCell)List[i]; }
            }

            /// <summary>The cell whose column has this Bind (or Name / id).</summary>
            public GridCell this[string key]
            {
                get
                {
                    foreach (GridCell c in List)
                    {
                        if (c.Column.Bind == key)
                        {
                            return c;
                        }
                    }
                    foreach (GridCell c in List)
                    {
                        if (c.Column.Name == key || c.Column.ID == key)
                        {
                            return c;
                        }
                    }
                    return null;
                }
            }

            public void Add(GridCell c)
            {
                List.Add(c);
            }
        }

        public class GridRow
        {
            public GridCellCollection Cells { get; } = new GridCellCollection();
            public object Key { get; set; }
            /// <summary>The component of the row (bound grids).</summary>
            public object Item { get; set; }
        }

        public class GridRowCollection : CollectionBase
        {
            public GridRow this[int i]
            {
                get { return (GridRow)List[i]; }
            }

            public void Add(GridRow r)
            {
                List.Add(r);
            }

            public bool Contains(GridRow r)
            {
                return List.Contains(r);
            }
        }
    }
}
