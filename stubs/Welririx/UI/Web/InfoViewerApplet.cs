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
        private const string m_KEYS = "Welririx.InfoViewer.Keys";
        private const string m_KEY = "Welririx.InfoViewer.Key";
        private const string m_COMP = "Welririx.InfoViewer.Component";
        private const string m_EDIT = "Welririx.InfoViewer.Edit";

        /// <summary>The record shown: its key, the CompList id of its component, the keys of the opener's grid.</summary>
        public virtual Result InitInfoViewer(object key, string componentName)
        {
            key = GridState.NormalizeKey(UnwrapArray(key));
            SaveStateValue(m_KEY, key);
            SaveStateValue(m_COMP, componentName);
            ArrayList keys = null;
            VisualApplet parent = AppletManager.Find(ParentId);
            if (parent != null)
            {
                foreach (DictionaryEntry e in parent.VContext.ControlValues)
                {
                    GridState gs = e.Value as GridState;
                    if (gs != null && ContainsKey(gs.Keys, key)
                        && (keys == null || (parent.VContext.SourceID != null && e.Key.ToString().EndsWith("_" + parent.VContext.SourceID, StringComparison.Ordinal))))
                    {
                        keys = gs.Keys;
                    }
                }
            }
            SaveStateValue(m_KEYS, keys ?? new ArrayList { key });
            return Result.Success;
        }

        /// <summary>The key next to the current one (step +1 / -1) in the opener's grid; null at the end.</summary>
        internal object NeighbourKey(int step)
        {
            ArrayList keys = GetStateValue(m_KEYS) as ArrayList;
            object cur = GetStateValue(m_KEY);
            if (keys == null)
            {
                return null;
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
            return UpdateGridStates();
        }

        /// <summary>Switches the viewer between view and edit mode.</summary>
        public virtual Result InfoEditButtonClicked(string editId)
        {
            bool edit = GetStateValue(m_EDIT) is bool b && b;
            SaveStateValue(m_EDIT, !edit);
            return Result.Success;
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
