// Stand-in for the Welririx platform (not the real product): business components stored through the common-ID map.
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    /// <summary>
    /// A row of the table the map gives for CommonID. Fields are kept by column; references are
    /// components loaded on first use and written back as their key; children are collections.
    /// </summary>
    public abstract class BusinessComponent : IComponent
    {
        private Dictionary<string, object> m_Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, object> m_Original = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> m_Dirty = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, IComponent> m_Refs = new Dictionary<string, IComponent>();
        private readonly Dictionary<string, object> m_Children = new Dictionary<string, object>();

        #region Identity

        public virtual string Application
        {
            get { return "CDR.BusinessLicense"; }
        }

        public virtual string CommonID
        {
            get { return GetType().Name; }
        }

        internal MapComponent Map
        {
            get { return CommonIdMap.Component(CommonID); }
        }

        public UserInfo UserInfo { get; set; }

        public bool IsLoaded { get; private set; }

        public object PrimaryKey
        {
            get { return Get(Map.Key); }
            set { SetColumn(Map.Key, value); }
        }

        #endregion

        #region Values

        private object Get(string column)
        {
            object v;
            return m_Values.TryGetValue(column, out v) ? v : null;
        }

        /// <summary>Stores a value in the column's map type (MinValue dates and DBNull as null, enums as numbers).</summary>
        internal void SetColumn(string column, object value)
        {
            string type = Map.TypeOfColumn(column);
            object v = value is Enum ? Convert.ToInt32(value) : value;
            v = v is DateTime d && d == DateTime.MinValue ? null : v;
            m_Values[column] = SqlQuery.FromDb(v, type);
            m_Dirty.Add(column);
            foreach (MapRef r in Map.Refs.Values.Where(x => string.Equals(x.Column, column, StringComparison.OrdinalIgnoreCase)))
            {
                m_Refs.Remove(r.Name);
            }
        }

        private MapField Field(string property)
        {
            MapField f;
            if (!Map.Fields.TryGetValue(property, out f))
            {
                throw new DataMapException("'" + property + "' is no field of " + CommonID);
            }
            return f;
        }

        protected T GetValue<T>(string property)
        {
            object v = Get(Field(property).Column);
            if (v == null && typeof(T) == typeof(string)) return (T)(object)NullDefault.StringDefault;
            return (T)ComponentPath.ConvertTo(v, typeof(T));
        }

        protected void SetValue(string property, object value)
        {
            SetColumn(Field(property).Column, value);
        }

        public object GetOriginalDataValue(string property)
        {
            object v;
            string column = Field(property).Column;
            m_Original.TryGetValue(column, out v);
            if (v == null && SqlQuery.ClrType(Map.TypeOfColumn(column)) == typeof(DateTime)) return NullDefault.DateTimeDefault;
            return v;
        }

        #endregion

        #region References and children

        private static IComponent Create(string className, UserInfo user)
        {
            IComponent c = (IComponent)ServerApplication.CreateByMoniker(className);
            c.UserInfo = user;
            return c;
        }

        /// <summary>The referenced component; created on first use and loaded by the stored key, or as the blank row (1 or " ") when none is stored.</summary>
        protected T GetReference<T>(string property) where T : class
        {
            IComponent c;
            if (!m_Refs.TryGetValue(property, out c))
            {
                MapRef r = RefOf(property);
                c = Create(CommonIdMap.Component(r.Component).ClassName, UserInfo);
                c.PrimaryKey = RefKey(r);
                c.LoadByKey();
                m_Refs[property] = c;
            }
            return (T)c;
        }

        protected void SetReference(string property, object component)
        {
            IComponent c = component as IComponent;
            SetColumn(RefOf(property).Column, c?.PrimaryKey);
            if (c != null) m_Refs[property] = c;
        }

        private MapRef RefOf(string property)
        {
            MapRef r;
            if (!Map.Refs.TryGetValue(property, out r))
            {
                throw new DataMapException("'" + property + "' is no reference of " + CommonID);
            }
            return r;
        }

        /// <summary>The key a reference stores: the referenced component's key; none is the blank row (1 or " ").</summary>
        private object RefKey(MapRef r)
        {
            IComponent c;
            object key = m_Refs.TryGetValue(r.Name, out c) ? c.PrimaryKey : Get(r.Column);
            if (key == null || (key is string s && s.Length == 0))
            {
                key = SqlQuery.ClrType(CommonIdMap.Component(r.Component).KeyType) == typeof(string) ? (object)" " : 1;
            }
            return key;
        }

        /// <summary>The child collection; its Load() loads the rows whose column holds this component's key.</summary>
        protected T GetChildren<T>(string property) where T : class
        {
            object c;
            if (!m_Children.TryGetValue(property, out c))
            {
                MapChildren ch;
                if (!Map.Children.TryGetValue(property, out ch))
                {
                    throw new DataMapException("'" + property + "' is no child collection of " + CommonID);
                }
                c = Create(CommonIdMap.Collection(ch.Collection).ClassName, UserInfo);
                ((IChildOwned)c).SetOwner(this, ch.Column);
                m_Children[property] = c;
            }
            return (T)c;
        }

        #endregion

        #region Persistence

        private bool HasKey
        {
            get
            {
                object k = PrimaryKey;
                return k != null && !(k is string s && s.Length == 0) && !(k is int i && i == 0);
            }
        }

        /// <summary>Fills the component from the current row of a reader over the map's columns.</summary>
        internal void Fill(SqliteDataReader r)
        {
            m_Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (string column in Map.Columns)
            {
                int i = r.GetOrdinal(column);
                m_Values[column] = SqlQuery.FromDb(r.IsDBNull(i) ? null : r.GetValue(i), Map.TypeOfColumn(column));
            }
            m_Original = new Dictionary<string, object>(m_Values, StringComparer.OrdinalIgnoreCase);
            m_Dirty.Clear();
            m_Refs.Clear();
            m_Children.Clear();
            IsLoaded = true;
        }

        internal static string SelectList(MapComponent map)
        {
            return string.Join(", ", map.Columns.Select(x => map.Table + "." + x));
        }

        /// <summary>Loads the first row matching the operatives; NoDataFound when none.</summary>
        private Result LoadWhere(IEnumerable<IDOperative> ops)
        {
            try
            {
                SqlQuery q = new SqlQuery(CommonID);
                string where = q.Where(ops);
                string sql = "SELECT " + SelectList(Map) + q.From + (where.Length > 0 ? " WHERE " + where : "") + " LIMIT 1";
                using (SqliteConnection conn = new DBProvider().Open())
                using (SqliteCommand cmd = q.Command(conn, sql))
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    if (!r.Read())
                    {
                        return Result.NoDataFound;
                    }
                    Fill(r);
                    return Result.Success;
                }
            }
            catch (Exception e) when (e is DataMapException || e is SqliteException)
            {
                return Result.Error(e.Message);
            }
        }

        public virtual Result LoadByKey()
        {
            if (!HasKey)
            {
                return Result.NoDataFound;
            }
            return LoadWhere(new IDOperative[] { new IDOpColumn(Map.Key, PrimaryKey) });
        }

        /// <summary>
        /// Loads by the map's code column, narrowed by references whose key is set, is not none (1 or less,
        /// or blank) and is not the one loaded with the row (a reference only cached from a previous load).
        /// </summary>
        public virtual Result LoadByID()
        {
            if (Map.Code == null)
            {
                return Result.Error(CommonID + " has no code column");
            }
            List<IDOperative> ops = new List<IDOperative> { new IDOpColumn(Map.Code, Get(Map.Code)) };
            ops.AddRange(SetReferences().Where(x => !(x.Value is int k && k <= 1) && !(x.Value is string s && s.Trim().Length == 0)
                && !(m_Original.TryGetValue(x.Column, out object loaded) && Converter.CastToString(loaded) == Converter.CastToString(x.Value))));
            return LoadWhere(ops);
        }

        /// <summary>Loads by key when there is one, else by the values set since creation or Clear.</summary>
        public virtual Result Load()
        {
            if (HasKey)
            {
                return LoadByKey();
            }
            List<IDOperative> ops = m_Dirty.Where(c => !string.Equals(c, Map.Key, StringComparison.OrdinalIgnoreCase))
                .Select(c => (IDOperative)new IDOpColumn(c, Get(c))).ToList();
            ops.AddRange(SetReferences().Where(x => !m_Dirty.Contains(x.Column)));
            return ops.Count == 0 ? Result.NoDataFound : LoadWhere(ops);
        }

        public virtual Result Load(DBOperativeCollection where)
        {
            return LoadWhere(where);
        }

        private IEnumerable<IDOpColumn> SetReferences()
        {
            foreach (MapRef r in Map.Refs.Values)
            {
                IComponent c;
                if (m_Refs.TryGetValue(r.Name, out c) && c.PrimaryKey != null)
                {
                    yield return new IDOpColumn(r.Column, c.PrimaryKey);
                }
            }
        }

        /// <summary>Column values to write: fields as held, references as their keys.</summary>
        private Dictionary<string, object> RowValues()
        {
            Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (MapField f in Map.Fields.Values) row[f.Column] = Get(f.Column);
            foreach (MapRef r in Map.Refs.Values) row[r.Column] = RefKey(r);
            return row.Where(x => !string.Equals(x.Key, Map.Key, StringComparison.OrdinalIgnoreCase))
                .ToDictionary(x => x.Key, x => x.Value, StringComparer.OrdinalIgnoreCase);
        }

        private Result Execute(string sql, Dictionary<string, object> values)
        {
            try
            {
                using (SqliteConnection conn = new DBProvider().Open())
                using (SqliteCommand cmd = new SqliteCommand(sql, conn))
                {
                    int i = 0;
                    foreach (KeyValuePair<string, object> v in values)
                    {
                        cmd.Parameters.AddWithValue("@p" + i++, SqlQuery.DbValue(v.Value));
                    }
                    return cmd.ExecuteNonQuery() == 0 ? Result.NoDataFound : Result.Success;
                }
            }
            catch (SqliteException e)
            {
                return Result.Error(e.Message);
            }
        }

        private void Committed()
        {
            foreach (MapRef r in Map.Refs.Values) m_Values[r.Column] = RefKey(r);
            m_Original = new Dictionary<string, object>(m_Values, StringComparer.OrdinalIgnoreCase);
            m_Dirty.Clear();
            IsLoaded = true;
        }

        public virtual Result Update()
        {
            if (!HasKey)
            {
                return Result.Error(CommonID + " has no key to update");
            }
            // a column never set nor loaded (null and unchanged) keeps what the row holds (an added row's default)
            Dictionary<string, object> row = RowValues().Where(x => x.Value != null || m_Dirty.Contains(x.Key))
                .ToDictionary(x => x.Key, x => x.Value, StringComparer.OrdinalIgnoreCase);
            string sets = string.Join(", ", row.Keys.Select((c, i) => c + " = @p" + i));
            row["#key"] = PrimaryKey;
            Result r = Execute("UPDATE " + Map.Table + " SET " + sets + " WHERE " + Map.Key + " = @p" + (row.Count - 1), row);
            if (r.IsSuccess && !r.IsNoDataFound) Committed();
            return r;
        }

        /// <summary>Inserts the row; an int key becomes max + 1 (at least 2), a code key must be set.</summary>
        public virtual Result Add()
        {
            if (SqlQuery.ClrType(Map.KeyType) == typeof(int))
            {
                using (SqliteConnection conn = new DBProvider().Open())
                using (SqliteCommand cmd = new SqliteCommand("SELECT MAX(" + Map.Key + ") FROM " + Map.Table, conn))
                {
                    object max = cmd.ExecuteScalar();
                    PrimaryKey = Math.Max(max == null || max is DBNull ? 0 : Convert.ToInt32(max) + 1, 2);
                }
            }
            else if (!HasKey)
            {
                return Result.Error(CommonID + " needs its key before Add");
            }
            Dictionary<string, object> row = RowValues().Where(x => x.Value != null).ToDictionary(x => x.Key, x => x.Value, StringComparer.OrdinalIgnoreCase);
            row[Map.Key] = PrimaryKey;
            Result r = Execute("INSERT INTO " + Map.Table + " (" + string.Join(", ", row.Keys) + ") VALUES ("
                + string.Join(", ", row.Keys.Select((c, i) => "@p" + i)) + ")", row);
            if (r.IsSuccess) Committed();
            return r;
        }

        public virtual Result Delete()
        {
            if (!HasKey)
            {
                return Result.NoDataFound;
            }
            Result r = Execute("DELETE FROM " + Map.Table + " WHERE " + Map.Key + " = @p0", new Dictionary<string, object> { { "k", PrimaryKey } });
            if (r.IsSuccess) IsLoaded = false;
            return r;
        }

        public virtual Result Clear()
        {
            m_Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            m_Original = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            m_Dirty.Clear();
            m_Refs.Clear();
            m_Children.Clear();
            IsLoaded = false;
            return Result.Success;
        }

        #endregion
    }
}
