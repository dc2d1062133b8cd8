// Stand-in for the Welririx platform (not the real product): collections of business components loaded by operatives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    internal interface IChildOwned
    {
        void SetOwner(BusinessComponent owner, string column);

        /// <summary>A Load has run (a collection never loaded is loaded when a grid shows it).</summary>
        bool Loaded { get; }
    }

    /// <summary>Removal of one item (a grid row deleted by the platform).</summary>
    internal interface IItemList
    {
        void RemoveItem(object item);
    }

    /// <summary>
    /// Components of the map entry named by the collection's CommonID (its item); a child collection
    /// of a component loads only the rows whose column holds the owner's key.
    /// </summary>
    public abstract class BusinessComponentCollection<T> : IComponent, IReadOnlyComponent, ICollection, IEnumerable<T>, IChildOwned, IItemList where T : class
    {
        private readonly List<T> m_Items = new List<T>();
        private BusinessComponent m_Owner;
        private string m_OwnerColumn;
        private bool m_Loaded;

        public virtual string Application
        {
            get { return "CDR.BusinessLicense"; }
        }

        public virtual string CommonID
        {
            get { return GetType().Name; }
        }

        public UserInfo UserInfo { get; set; }

        /// <summary>The owner's key for a child collection.</summary>
        public object PrimaryKey
        {
            get { return m_Owner?.PrimaryKey; }
            set { }
        }

        void IChildOwned.SetOwner(BusinessComponent owner, string column)
        {
            m_Owner = owner;
            m_OwnerColumn = column;
        }

        bool IChildOwned.Loaded
        {
            get { return m_Loaded; }
        }

        #region Loading

        public Result LoadByKey()
        {
            return Load();
        }

        public virtual Result Load()
        {
            return LoadAll();
        }

        public virtual Result Load(DBOperativeCollection where)
        {
            return LoadAll(where);
        }

        public virtual Result Load(DBOperativeCollection a, DBOperativeCollection b)
        {
            return LoadAll(a, b);
        }

        public virtual Result Load(DBOperativeCollection a, DBOperativeCollection b, DBOperativeCollection c)
        {
            return LoadAll(a, b, c);
        }

        /// <summary>Replaces the items by the rows matching all operatives (ANDed); bare common IDs give the order.</summary>
        private Result LoadAll(params DBOperativeCollection[] sets)
        {
            m_Items.Clear();
            m_Loaded = true;
            try
            {
                MapComponent item = CommonIdMap.Component(CommonIdMap.Collection(CommonID).Item);
                List<IDOperative> ops = sets.Where(x => x != null).SelectMany(x => x).ToList();
                if (m_Owner != null)
                {
                    ops.Add(new IDOpColumn(m_OwnerColumn, m_Owner.PrimaryKey));
                }
                SqlQuery q = new SqlQuery(item.Id);
                string where = q.Where(ops);
                string order = q.OrderBy(ops);
                string sql = "SELECT DISTINCT " + BusinessComponent.SelectList(item) + q.From + (where.Length > 0 ? " WHERE " + where : "")
                    + (order.Length > 0 ? order : " ORDER BY " + item.Table + "." + item.Key);
                using (SqliteConnection conn = new DBProvider().Open())
                using (SqliteCommand cmd = q.Command(conn, sql))
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        BusinessComponent c = (BusinessComponent)ServerApplication.CreateByMoniker(item.ClassName);
                        c.UserInfo = UserInfo;
                        c.Fill(r);
                        m_Items.Add((T)(object)c);
                    }
                }
                return m_Items.Count == 0 ? Result.NoDataFound : Result.Success;
            }
            catch (Exception e) when (e is DataMapException || e is SqliteException)
            {
                return Result.Error(e.Message);
            }
        }

        #endregion

        #region Items

        public int Count
        {
            get { return m_Items.Count; }
        }

        public T this[int i]
        {
            get { return m_Items[i]; }
        }

        /// <summary>Adds an item; in a child collection the item's column takes the owner's key.</summary>
        public Result Add(T item)
        {
            if (m_Owner != null && item is BusinessComponent c)
            {
                c.SetColumn(m_OwnerColumn, m_Owner.PrimaryKey);
            }
            m_Items.Add(item);
            return Result.Success;
        }

        public Result Clear()
        {
            m_Items.Clear();
            return Result.Success;
        }

        void IItemList.RemoveItem(object item)
        {
            m_Items.Remove(item as T);
        }

        public Result FindByKey(int key, ref T found)
        {
            return Find(key, ref found);
        }

        public Result FindByKey(string key, ref T found)
        {
            return Find(key, ref found);
        }

        private Result Find(object key, ref T found)
        {
            string k = Convert.ToString(key);
            found = m_Items.FirstOrDefault(x => x is IComponent c && Convert.ToString(c.PrimaryKey) == k);
            return found == null ? Result.NoDataFound : Result.Success;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return m_Items; }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)m_Items).CopyTo(array, index);
        }

        #endregion
    }
}
