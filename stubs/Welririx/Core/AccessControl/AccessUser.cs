// Stand-in for the Welririx platform (not the real product): the signed-in user and its rights (ACCESSPATH, ACCESSGRANT).
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.Core.AccessControl
{
    public interface IAccessUserBase
    {
        IEmployee Employee { get; }
    }

    public interface IAccessUser : IAccessUserBase, IComponent
    {
        Result GetAccPath(int accessId, ref string path);

        Result GetAccessId(string[] path, out Result accessIdResult);

        DBProvider GetProvider();

        bool HasAccess(params string[] path);

        bool HasPurchasedServerLicense(string name);

        bool HaveAccRight(string typePath, string statusPath);
    }

    /// <summary>
    /// The employee a setting names. Rights: ACCESSPATH(ACCESSID, PATH) lists paths ("A/B/C"),
    /// ACCESSGRANT(EMPLOYEEID, ACCESSID) grants them; a path not granted is refused.
    /// </summary>
    public class AccessUser : IAccessUser
    {
        /// <summary>Server licences counted as purchased; empty (nothing purchased) unless a test fills it.</summary>
        internal static readonly HashSet<string> PurchasedServerLicenses = new HashSet<string>();

        private IEmployee m_Employee;

        public AccessUser(string employeeId)
        {
            PrimaryKey = employeeId;
            UserInfo = new UserInfo(employeeId);
        }

        public object PrimaryKey { get; set; }

        public UserInfo UserInfo { get; set; }

        public Result LoadByKey()
        {
            m_Employee = null;
            return Result.Success;
        }

        private string EmployeeId
        {
            get { return Convert.ToString(PrimaryKey); }
        }

        /// <summary>The "Employee" component of the map loaded for this user's employee id.</summary>
        public IEmployee Employee
        {
            get
            {
                if (m_Employee == null)
                {
                    MapComponent map = CommonIdMap.Component("Employee");
                    BusinessComponent e = (BusinessComponent)ServerApplication.NewComponent(map.ClassName, null, this);
                    if (map.Code != null && SqlQuery.ClrType(map.KeyType) != typeof(string))
                    {
                        e.SetColumn(map.Code, EmployeeId);
                        e.LoadByID();
                    }
                    else
                    {
                        e.PrimaryKey = EmployeeId;
                        e.LoadByKey();
                    }
                    m_Employee = (IEmployee)e;
                }
                return m_Employee;
            }
        }

        public DBProvider GetProvider()
        {
            return new DBProvider();
        }

        #region Rights

        /// <summary>Non-empty parts joined with "/".</summary>
        internal static string Normalize(IEnumerable<string> parts)
        {
            return string.Join("/", parts.Where(x => x != null).SelectMany(x => x.Split('/')).Select(x => x.Trim()).Where(x => x.Length > 0));
        }

        private object Scalar(string sql, object p0, object p1 = null)
        {
            using (SqliteConnection conn = GetProvider().Open())
            using (SqliteCommand cmd = new SqliteCommand(sql, conn))
            {
                cmd.Parameters.AddWithValue("@p0", p0);
                cmd.Parameters.AddWithValue("@p1", p1);
                object o = cmd.ExecuteScalar();
                return o is DBNull ? null : o;
            }
        }

        public bool HasAccess(params string[] path)
        {
            return Scalar("SELECT 1 FROM ACCESSPATH P JOIN ACCESSGRANT G ON G.ACCESSID = P.ACCESSID "
                + "WHERE P.PATH = @p0 COLLATE NOCASE AND G.EMPLOYEEID = @p1", Normalize(path ?? new string[0]), EmployeeId) != null;
        }

        public bool HaveAccRight(string typePath, string statusPath)
        {
            return HasAccess(typePath) && HasAccess(statusPath);
        }

        /// <summary>The id of a listed path; accessIdResult fails when the path is not listed.</summary>
        public Result GetAccessId(string[] path, out Result accessIdResult)
        {
            object id = Scalar("SELECT ACCESSID FROM ACCESSPATH WHERE PATH = @p0 COLLATE NOCASE", Normalize(path ?? new string[0]));
            accessIdResult = id == null
                ? Result.Error("No access id for " + Normalize(path ?? new string[0]))
                : Result.Success;
            return accessIdResult;
        }

        public Result GetAccPath(int accessId, ref string path)
        {
            object p = Scalar("SELECT PATH FROM ACCESSPATH WHERE ACCESSID = @p0", accessId);
            if (p == null)
            {
                return Result.Error("No access path with id " + accessId);
            }
            path = Convert.ToString(p);
            return Result.Success;
        }

        public bool HasPurchasedServerLicense(string name)
        {
            return name != null && PurchasedServerLicenses.Contains(name);
        }

        #endregion
    }
}
