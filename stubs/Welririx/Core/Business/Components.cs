// Stand-in for the Welririx platform (not the real product): component interfaces, ComponentList, ComponentPath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Welririx.Core.Business
{
    public interface IComponent
    {
        object PrimaryKey { get; set; }

        UserInfo UserInfo { get; set; }

        Result LoadByKey();
    }

    public interface IReadOnlyComponent
    {
        Result Clear();
    }

    /// <summary>Components of an applet by id; foreach gives DictionaryEntry(id, component), LINQ gives the components.</summary>
    public class ComponentList : IEnumerable<IComponent>
    {
        private readonly List<KeyValuePair<string, IComponent>> m_Items = new List<KeyValuePair<string, IComponent>>();

        public int Count
        {
            get { return m_Items.Count; }
        }

        public IEnumerable<string> Ids
        {
            get { return m_Items.Select(x => x.Key).ToList(); }
        }

        public void Add(IComponent component, string id)
        {
            int i = m_Items.FindIndex(x => x.Key == id);
            if (i >= 0) m_Items[i] = new KeyValuePair<string, IComponent>(id, component);
            else m_Items.Add(new KeyValuePair<string, IComponent>(id, component));
        }

        public void Add(string moniker, string id)
        {
            Add((IComponent)ServerApplication.NewComponent(moniker, null, ServerApplication.CurrentUser), id);
        }

        public IComponent GetByID(string id)
        {
            return m_Items.FirstOrDefault(x => x.Key == id).Value;
        }

        public T GetById<T>(string id)
        {
            return (T)GetByID(id);
        }

        public Result Clear()
        {
            m_Items.Clear();
            return Result.Success;
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            OrderedDictionary d = new OrderedDictionary();
            foreach (KeyValuePair<string, IComponent> e in m_Items) d[e.Key] = e.Value;
            return d.GetEnumerator();
        }

        IEnumerator<IComponent> IEnumerable<IComponent>.GetEnumerator()
        {
            return m_Items.Select(x => x.Value).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Property paths over components ("LicenseApplication.LicenseType.LicenseType"), by reflection.</summary>
    public static class ComponentPath
    {
        private static PropertyInfo Property(Type t, string name)
        {
            PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (p != null) return p;
            foreach (Type i in t.GetInterfaces())
            {
                p = i.GetProperty(name);
                if (p != null) return p;
            }
            return null;
        }

        /// <summary>The value at the path; null when a step is null or no such property exists.</summary>
        public static object GetValue(object root, string path)
        {
            object o = root;
            foreach (string seg in path.Split('.'))
            {
                if (o == null) return null;
                PropertyInfo p = Property(o.GetType(), seg);
                if (p == null) return null;
                o = p.GetValue(o);
            }
            return o;
        }

        /// <summary>Sets the property at the end of the path, converting the value to its type ("" is null/default).</summary>
        public static void SetValue(object root, string path, object value)
        {
            int dot = path.LastIndexOf('.');
            object owner = dot < 0 ? root : GetValue(root, path.Substring(0, dot));
            if (owner == null) return;
            PropertyInfo p = Property(owner.GetType(), path.Substring(dot + 1));
            if (p == null || !p.CanWrite) return;
            p.SetValue(owner, ConvertTo(value, p.PropertyType));
        }

        internal static object ConvertTo(object value, Type t)
        {
            Type u = Nullable.GetUnderlyingType(t);
            bool nullable = u != null || !t.IsValueType;
            u = u ?? t;
            if (value == null || value is DBNull || (value is string s0 && s0.Trim().Length == 0 && u != typeof(string) && u != typeof(object)))
            {
                if (nullable) return null;
                return u == typeof(DateTime) ? NullDefault.DateTimeDefault : Activator.CreateInstance(u);
            }
            if (u.IsInstanceOfType(value)) return value;
            if (u.IsEnum) return value is string es ? Enum.Parse(u, es, true) : Enum.ToObject(u, Convert.ToInt32(value));
            if (u == typeof(bool) && value is string bs)
            {
                bs = bs.Trim().ToUpperInvariant();
                return bs == "1" || bs == "Y" || bs == "T" || bs == "TRUE" || bs == "ON" || bs == "YES";
            }
            if (u == typeof(DateTime) && value is string ds) return DateTime.Parse(ds, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, u, CultureInfo.InvariantCulture);
        }
    }
}
