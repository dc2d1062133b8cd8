// Shared setup of the job tests: the module's own data (src/Data, copied beside the test assembly) in a fresh folder.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Tests
{
    internal static class TestSite
    {
        /// <summary>A new database from the module's schema and seed, with employeeId signed in.</summary>
        public static void UseModuleData(string employeeId = "JSMITH")
        {
            string dir = Path.Combine(Path.GetTempPath(), "wxsite-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")))
            {
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            }
            ServerApplication.DataDirectory = dir;
            Assert.True(ServerApplication.EnsureDatabase().IsSuccess);
            ServerApplication.SetCurrentUser(employeeId);
        }

        /// <summary>The applet created in the session and started like the launcher does.</summary>
        public static VisualApplet Start(AppletSession s, string moniker, params object[] args)
        {
            VisualApplet a = AppletManager.Create(moniker, s);
            Assert.True(AppletManager.Start(a, args).IsSuccess);
            return a;
        }

        /// <summary>The applet a opened last.</summary>
        public static VisualApplet LastChild(VisualApplet a, AppletSession s)
        {
            return AppletManager.Find(((VisualDelegate)a.ChildDelegates[a.ChildDelegates.Count - 1]).AppletID, s);
        }

        /// <summary>Selects the grid's rows of the keys.</summary>
        public static void SelectKeys(GridState gs, params int[] keys)
        {
            gs.Select(Enumerable.Range(0, gs.Rows.Count).Where(i => keys.Contains((int)gs.Rows[i].Key)));
        }

        /// <summary>What a page posts for a bound box: the text into its control value and its bound component.</summary>
        public static void Post(VisualApplet a, string controlId, string bind, object value)
        {
            a.VContext.ControlValues[a.GetDecoratedKey(controlId)] = value;
            a.WriteBind(bind, value);
        }

        /// <summary>
        /// Posts the form to the applet's page holding the wx:EditBox controls the module's view
        /// declares (with their attributes), as the page does after loading the view.
        /// </summary>
        public static void PostView(VisualApplet a, string view, NameValueCollection form)
        {
            Page page = new Page { AppletInstance = a };
            a.VContext.Page = page;
            foreach (Match tag in Regex.Matches(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Views", view)), "<wx:EditBox ([^>]*)/>"))
            {
                EditBox eb = new EditBox();
                foreach (Match at in Regex.Matches(tag.Groups[1].Value, "(\\w+)=\"([^\"]*)\""))
                {
                    System.Reflection.PropertyInfo p = typeof(EditBox).GetProperty(at.Groups[1].Value);
                    if (p != null && p.CanWrite)
                    {
                        p.SetValue(eb, p.PropertyType.IsEnum ? Enum.Parse(p.PropertyType, at.Groups[2].Value)
                            : Convert.ChangeType(at.Groups[2].Value, p.PropertyType, CultureInfo.InvariantCulture));
                    }
                }
                page.Controls.Add(eb);
            }
            page.ApplyPosted(form);
        }

        /// <summary>The first column of the first row of a query on the test database; args are bound to @p0, @p1, ...</summary>
        public static object Scalar(string sql, params object[] args)
        {
            using (SqliteConnection c = new SqliteConnection("Data Source=" + ServerApplication.DatabasePath))
            using (SqliteCommand cmd = new SqliteCommand(sql, c))
            {
                for (int i = 0; i < args.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, args[i]);
                }
                c.Open();
                return cmd.ExecuteScalar();
            }
        }
    }
}
