// Stand-in for the Welririx platform (not the real product): the info viewer applet base (tabs, next/previous, edit).
using System;
using System.Collections;
using System.Reflection;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    /// <summary>
    /// Shows one record with tabs. Next/previous walk the keys of the grid the viewer was opened from
    /// (the parent's grid holding the key given to InitInfoViewer).
    /// </summary>
    public abstract class InfoViewerApplet : ChildVisualApplet
    {
        // state keys of the viewer's record and the grid it was opened from (subclasses set them too)
        private const string m_KEY = "InfoViewerInitVal";
        private const string m_COMP = "InfoViewerComponentName";
        private const string m_GRID = "InfoViewerGridName";
        private const string m_ZOOM = "LastZoomColumn";
        private const string m_EDIT = "Welririx.InfoViewer.Edit";

        /// <summary>The record shown (key, CompList id of its component) and the grid of the opener holding the key.</summary>
        public virtual Result InitInfoViewer(object key, string componentName)
        {
            key = GridState.NormalizeKey(UnwrapArray(key));
            SaveStateValue(m_KEY, key);
            SaveStateValue(m_COMP, componentName);
            GridState gs = OpenerGrid(key);
            if (gs != null)
            {
                SaveStateValue(m_GRID, gs.ID);
            }
            return Result.Success;
        }

        /// <summary>The parent's grid holding key (the one of the parent's SourceID first).</summary>
        private GridState OpenerGrid(object key)
        {
            VisualApplet parent = AppletManager.Find(ParentId);
            if (parent == null)
            {
                return null;
            }
            GridState found = null;
            string prefix = parent.VContext.InstanceId + "_";
            foreach (DictionaryEntry e in parent.VContext.ControlValues)
            {
                GridState gs = e.Value as GridState;
                string k = e.Key.ToString();
                if (gs != null && k.StartsWith(prefix, StringComparison.Ordinal) && ContainsKey(gs.Keys, key)
                    && (found == null || (parent.VContext.SourceID != null && k.EndsWith("_" + parent.VContext.SourceID, StringComparison.Ordinal))))
                {
                    found = gs;
                }
            }
            return found;
        }

        /// <summary>The key next to the current one (step +1 / -1) among the opener grid's keys; null at either end.</summary>
        internal object NeighbourKey(int step)
        {
            object cur = GridState.NormalizeKey(UnwrapArray(GetStateValue(m_KEY)));
            string gridId = GetStateValue(m_GRID) as string;
            GridState gs = (gridId == null ? null : VContext.ControlValues[gridId] as GridState) ?? OpenerGrid(cur);
            if (gs == null)
            {
                return null;
            }
            string zoom = GetStateValue(m_ZOOM) as string;
            ArrayList keys = new ArrayList();
            foreach (GridState.GridRow r in gs.Rows)
            {
                GridState.GridCell cell = zoom == null ? null : r.Cells[zoom];
                keys.Add(GridState.NormalizeKey(cell != null ? cell.Value : r.Key));
            }
            for (int i = 0; i < keys.Count; i++)
            {
                if (ContainsKey(new object[] { keys[i] }, cur))
                {
                    int j = i + step;
                    return j >= 0 && j < keys.Count ? keys[j] : null;
                }
            }
            return null;
        }

        public virtual Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            return MoveTo(val);
        }

        public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            return MoveTo(val);
        }

        private Result MoveTo(object val)
        {
            SaveStateValue(m_KEY, val);
            SaveStateValue(m_EDIT, false);
            return UpdateGridStates();
        }

        /// <summary>Edit mode: the fields are editable and Update runs.</summary>
        internal bool Editing
        {
            get { return GetStateValue(m_EDIT) is bool b && b; }
        }

        /// <summary>Switches the viewer between view and edit mode.</summary>
        public virtual Result InfoEditButtonClicked(string editId)
        {
            SaveStateValue(m_EDIT, !Editing);
            return Result.Success;
        }

        /// <summary>
        /// Update (UpdateRule) runs only in edit mode and with valid page controls (a bad value keeps
        /// edit mode and gets its validation message); once it succeeds the viewer is back in view mode.
        /// </summary>
        internal override object Run(MethodInfo m, object[] args)
        {
            if (m.Name != "UpdateRule")
            {
                return base.Run(m, args);
            }
            if (!Editing)
            {
                return Result.Error("Click Edit before Update.");
            }
            if (!ValidatePageControls())
            {
                return Result.Success;
            }
            Result res = base.Run(m, args) as Result ?? Result.Success;
            if (res.IsSuccess)
            {
                SaveStateValue(m_EDIT, false);
            }
            return res;
        }

        /// <summary>Next/previous from the page get the neighbouring key (nothing happens at the end); edit gets the source id.</summary>
        internal override object[] ArgumentsFor(string method, ParameterInfo[] ps)
        {
            if (method == "InfoNextButtonClicked" || method == "InfoPreviousButtonClicked")
            {
                object key = NeighbourKey(method == "InfoNextButtonClicked" ? 1 : -1);
                if (key == null)
                {
                    OpenMessageBox(method == "InfoNextButtonClicked" ? "This is the last record." : "This is the first record.");
                    return null;
                }
                return new object[] { key, false };
            }
            return base.ArgumentsFor(method, ps);
        }
    }

    /// <summary>Applet of a view that names none (views opened by path).</summary>
    public class PlainViewApplet : ChildVisualApplet
    {
    }
}
