// Stand-in for the Welririx platform (not the real product): the common-ID map read from commonids.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Welririx.Core.Data
{
    internal class MapField
    {
        public string Name, Column, Type;
    }

    internal class MapRef
    {
        public string Name, Component, Column;
    }

    internal class MapChildren
    {
        public string Name, Collection, Column;
    }

    internal class MapComponent
    {
        public string Id, Application, ClassName, Table, Key, Code;
        public readonly Dictionary<string, MapField> Fields = new Dictionary<string, MapField>();
        public readonly Dictionary<string, MapRef> Refs = new Dictionary<string, MapRef>();
        public readonly Dictionary<string, MapChildren> Children = new Dictionary<string, MapChildren>();

        /// <summary>Type of the key column: the type of the field on it, else int.</summary>
        public string KeyType
        {
            get { return TypeOfColumn(Key); }
        }

        public string TypeOfColumn(string column)
        {
            MapField f = Fields.Values.FirstOrDefault(x => string.Equals(x.Column, column, StringComparison.OrdinalIgnoreCase));
            if (f != null) return f.Type;
            MapRef r = Refs.Values.FirstOrDefault(x => string.Equals(x.Column, column, StringComparison.OrdinalIgnoreCase));
            if (r != null) return CommonIdMap.Component(r.Component).KeyType;
            return "int";
        }

        /// <summary>Every column of the table the map names (key, fields, reference columns).</summary>
        public IEnumerable<string> Columns
        {
            get
            {
                return new[] { Key }.Concat(Fields.Values.Select(x => x.Column)).Concat(Refs.Values.Select(x => x.Column))
                    .Distinct(StringComparer.OrdinalIgnoreCase);
            }
        }
    }

    internal class MapCollection
    {
        public string Id, ClassName, Item;
    }

    /// <summary>Reads ServerApplication.DataDirectory/commonids.xml (cached per file).</summary>
    internal static class CommonIdMap
    {
        private class Map
        {
            public Dictionary<string, MapComponent> Components = new Dictionary<string, MapComponent>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, MapCollection> Collections = new Dictionary<string, MapCollection>(StringComparer.OrdinalIgnoreCase);
        }

        private static readonly Dictionary<string, Map> m_Maps = new Dictionary<string, Map>();

        private static Map Current
        {
            get
            {
                string file = Path.GetFullPath(Path.Combine(ServerApplication.DataDirectory, "commonids.xml"));
                lock (m_Maps)
                {
                    Map map;
                    if (!m_Maps.TryGetValue(file, out map))
                    {
                        map = Read(file);
                        m_Maps[file] = map;
                    }
                    return map;
                }
            }
        }

        private static Map Read(string file)
        {
            Map map = new Map();
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            foreach (XmlElement e in doc.SelectNodes("/commonids/component"))
            {
                MapComponent c = new MapComponent
                {
                    Id = e.GetAttribute("id"),
                    Application = e.GetAttribute("application"),
                    ClassName = e.GetAttribute("class"),
                    Table = e.GetAttribute("table"),
                    Key = e.GetAttribute("key"),
                    Code = e.HasAttribute("code") ? e.GetAttribute("code") : null
                };
                foreach (XmlElement f in e.SelectNodes("field"))
                {
                    c.Fields[f.GetAttribute("name")] = new MapField { Name = f.GetAttribute("name"), Column = f.GetAttribute("column"), Type = f.HasAttribute("type") ? f.GetAttribute("type") : "string" };
                }
                foreach (XmlElement f in e.SelectNodes("ref"))
                {
                    c.Refs[f.GetAttribute("name")] = new MapRef { Name = f.GetAttribute("name"), Component = f.GetAttribute("component"), Column = f.GetAttribute("column") };
                }
                foreach (XmlElement f in e.SelectNodes("children"))
                {
                    c.Children[f.GetAttribute("name")] = new MapChildren { Name = f.GetAttribute("name"), Collection = f.GetAttribute("collection"), Column = f.GetAttribute("column") };
                }
                map.Components[c.Id] = c;
            }
            foreach (XmlElement e in doc.SelectNodes("/commonids/collection"))
            {
                MapCollection c = new MapCollection { Id = e.GetAttribute("id"), ClassName = e.GetAttribute("class"), Item = e.GetAttribute("item") };
                map.Collections[c.Id] = c;
            }
            return map;
        }

        public static MapComponent Component(string id)
        {
            MapComponent c;
            if (id == null || !Current.Components.TryGetValue(id, out c))
            {
                throw new DataMapException("Common ID '" + id + "' is not in the map");
            }
            return c;
        }

        public static MapCollection Collection(string id)
        {
            MapCollection c;
            if (id == null || !Current.Collections.TryGetValue(id, out c))
            {
                throw new DataMapException("Collection '" + id + "' is not in the map");
            }
            return c;
        }

        /// <summary>The component for a class or interface: by its name (without the interface's I), else by class.</summary>
        public static MapComponent ComponentFor(Type t)
        {
            MapComponent c;
            string name = t.IsInterface && t.Name.StartsWith("I") ? t.Name.Substring(1) : t.Name;
            if (Current.Components.TryGetValue(name, out c)) return c;
            foreach (MapComponent m in Current.Components.Values)
            {
                Type ct = ServerApplication.FindType(m.ClassName);
                if (ct != null && t.IsAssignableFrom(ct)) return m;
            }
            throw new DataMapException("No component of the map is a " + t.FullName);
        }
    }

    /// <summary>A common ID or path the map cannot resolve.</summary>
    public class DataMapException : Exception
    {
        public DataMapException(string message) : base(message)
        {
        }
    }
}
