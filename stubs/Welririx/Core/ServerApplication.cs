// Stand-in for the Welririx platform (not the real product): ServerApplication, LocalStrings, UserInfo, DBProvider.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Xml;
using Mono.Data.Sqlite;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core
{
    /// <summary>Process-wide services: data folder, database, current user, types, strings, events.</summary>
    public static class ServerApplication
    {
        #region Data folder and database

        private static string m_DataDirectory;
        private static IAccessUser m_CurrentUser;
        private static LocalStrings m_Strings;
        private static readonly object m_Lock = new object();
        private static readonly Dictionary<Type, Type> m_Implementations = new Dictionary<Type, Type>();

        public static string DataDirectory
        {
            get
            {
                if (m_DataDirectory == null)
                {
                    string setting = ConfigurationManager.AppSettings["Welririx.DataDirectory"];
                    string root = HttpRuntime.AppDomainAppPath;
                    if (!string.IsNullOrEmpty(setting) && !string.IsNullOrEmpty(root))
                    {
                        m_DataDirectory = Path.Combine(root, setting);
                    }
                    else
                    {
                        m_DataDirectory = Environment.GetEnvironmentVariable("WELRIRIX_DATA") ?? setting ?? "App_Data";
                    }
                }
                return m_DataDirectory;
            }
            set
            {
                m_DataDirectory = value;
                m_Strings = null;
                m_CurrentUser = null;
            }
        }

        public static string DatabasePath
        {
            get { return Path.Combine(DataDirectory, "licinsp.db"); }
        }

        public static Result EnsureDatabase()
        {
            lock (m_Lock)
            {
                if (File.Exists(DatabasePath))
                {
                    return Result.Success;
                }
                string temp = DatabasePath + ".new";
                try
                {
                    if (File.Exists(temp)) File.Delete(temp);
                    using (SqliteConnection conn = new SqliteConnection("Data Source=" + temp))
                    {
                        conn.Open();
                        foreach (string file in new[] { "schema.sql", "seed.sql" })
                        {
                            string path = Path.Combine(DataDirectory, file);
                            if (!File.Exists(path)) continue;
                            using (SqliteTransaction tx = conn.BeginTransaction())
                            using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(path), conn, tx))
                            {
                                cmd.ExecuteNonQuery();
                                tx.Commit();
                            }
                        }
                    }
                    File.Move(temp, DatabasePath);
                    return Result.Success;
                }
                catch (Exception e)
                {
                    return Result.Error("Could not create the database: " + e.Message);
                }
            }
        }

        public static SchemaLoader GetSchemaLoader(DBProvider provider)
        {
            return new SchemaLoader(provider);
        }

        #endregion

        #region Users

        public static IAccessUser CurrentUser
        {
            get
            {
                if (m_CurrentUser == null)
                {
                    string id = null;
                    try
                    {
                        id = ConfigurationManager.AppSettings["Welririx.CurrentEmployee"];
                    }
                    catch (ConfigurationException)
                    {
                    }
                    id = id ?? Environment.GetEnvironmentVariable("Welririx.CurrentEmployee")
                            ?? Environment.GetEnvironmentVariable("WELRIRIX_CURRENT_EMPLOYEE");
                    m_CurrentUser = new AccessUser(id ?? "");
                }
                return m_CurrentUser;
            }
        }

        public static void SetCurrentUser(string employeeId)
        {
            m_CurrentUser = new AccessUser(employeeId);
        }

        #endregion

        #region Types and components

        public static Type FindType(string fullName)
        {
            if (string.IsNullOrEmpty(fullName)) return null;
            Type t = Type.GetType(fullName);
            if (t != null) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(fullName);
                if (t != null) return t;
            }
            string bin = HttpRuntime.AppDomainAppPath == null ? null : Path.Combine(HttpRuntime.AppDomainAppPath, "bin");
            if (bin != null && Directory.Exists(bin))
            {
                foreach (string dll in Directory.GetFiles(bin, "*.dll"))
                {
                    try
                    {
                        t = Assembly.LoadFrom(dll).GetType(fullName);
                        if (t != null) return t;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return null;
        }

        public static object CreateByMoniker(string moniker)
        {
            Type t = FindType(moniker);
            if (t == null) throw new TypeLoadException("No type for moniker " + moniker);
            return Activator.CreateInstance(t);
        }

        public static object NewComponent(string moniker, object unknown, IAccessUser user)
        {
            return Prepare(CreateByMoniker(moniker), user);
        }

        public static T NewComponent<T>(IAccessUser user)
        {
            Type t = typeof(T);
            lock (m_Implementations)
            {
                Type found;
                if (m_Implementations.TryGetValue(t, out found))
                {
                    return (T)Prepare(Activator.CreateInstance(found), user);
                }
            }
            if (t.IsInterface || t.IsAbstract)
            {
                string name = t.IsInterface && t.Name.StartsWith("I") ? t.Name.Substring(1) : t.Name;
                List<Type> found = new List<Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(x => x != null).ToArray();
                    }
                    found.AddRange(types.Where(x => x.Name == name && !x.IsAbstract && !x.IsInterface && t.IsAssignableFrom(x)));
                }
                if (found.Count != 1)
                {
                    throw new TypeLoadException(found.Count + " classes implement " + t.FullName + " under the name " + name);
                }
                t = found[0];
            }
            lock (m_Implementations)
            {
                m_Implementations[typeof(T)] = t;
            }
            return (T)Prepare(Activator.CreateInstance(t), user);
        }

        private static object Prepare(object component, IAccessUser user)
        {
            if (component is IComponent c && user != null && c.UserInfo == null)
            {
                c.UserInfo = user.UserInfo;
            }
            return component;
        }

        #endregion

        #region Dates, strings, events

        public static DateTime GetDateNow()
        {
            return DateTime.Now;
        }

        public static DateTime GetDateToday()
        {
            return DateTime.Today;
        }

        public static LocalStrings Strings
        {
            get
            {
                if (m_Strings == null)
                {
                    m_Strings = new LocalStrings(Path.Combine(DataDirectory, "strings.xml"));
                }
                return m_Strings;
            }
        }

        /// <summary>Runs the handler registered under handlerKey in EVENTHANDLER (class and method by reflection).</summary>
        public static Result InvokeSpecificEvent(int handlerKey, UserInfo userInfo, out object retVal, params object[] args)
        {
            retVal = null;
            if (handlerKey <= 1)
            {
                return Result.Success;
            }
            string className = null, methodName = null;
            using (SqliteConnection conn = new DBProvider().Open())
            using (SqliteCommand cmd = new SqliteCommand("SELECT CLASSNAME, METHODNAME FROM EVENTHANDLER WHERE HANDLERKEY = @k", conn))
            {
                cmd.Parameters.AddWithValue("@k", handlerKey);
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    if (r.Read())
                    {
                        className = Convert.ToString(r[0]);
                        methodName = Convert.ToString(r[1]);
                    }
                }
            }
            if (className == null)
            {
                return Result.NoDataFound;
            }
            Type t = FindType(className);
            args = args ?? new object[0];
            MethodInfo m = t?.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null)
            {
                return Result.Error("No handler " + className + "." + methodName + " taking " + args.Length + " arguments");
            }
            try
            {
                retVal = m.Invoke(m.IsStatic ? null : Activator.CreateInstance(t), args);
            }
            catch (TargetInvocationException e)
            {
                return Result.Error(e.InnerException.Message);
            }
            return retVal as Result ?? Result.Success;
        }

        #endregion
    }

    /// <summary>Localized texts from strings.xml: &lt;strings&gt;&lt;string key="K"&gt;text {0}&lt;/string&gt;&lt;/strings&gt;.</summary>
    public class LocalStrings
    {
        private readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>();

        public LocalStrings(string file)
        {
            if (File.Exists(file))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                foreach (XmlElement e in doc.SelectNodes("/strings/string"))
                {
                    m_Texts[e.GetAttribute("key")] = e.InnerText;
                }
            }
        }

        public Result LoadLocalString(ref string text, object applet, string msgId)
        {
            string found;
            if (msgId != null && m_Texts.TryGetValue(msgId, out found))
            {
                text = found;
                return Result.Success;
            }
            return new Result(Result.NoDataFoundCode, ResultSeverity.Error, "No text for " + msgId);
        }

        public string Get(string key, params object[] args)
        {
            string found;
            if (key == null || !m_Texts.TryGetValue(key, out found)) return key;
            return args == null || args.Length == 0 ? found : string.Format(CultureInfo.CurrentCulture, found, args);
        }
    }

    public class UserInfo
    {
        public UserInfo(string employeeId)
        {
            EmployeeId = employeeId;
        }

        public string EmployeeId { get; }

        public DBProvider UsersDefaultProvider
        {
            get { return new DBProvider(); }
        }
    }

    /// <summary>Connection to the module's SQLite database (ServerApplication.DatabasePath).</summary>
    public class DBProvider
    {
        public SqliteConnection Open()
        {
            ServerApplication.EnsureDatabase();
            SqliteConnection conn = new SqliteConnection("Data Source=" + ServerApplication.DatabasePath);
            conn.Open();
            return conn;
        }

        public int GetInt(object o)
        {
            return Converter.CastToInt(o);
        }
    }
}
