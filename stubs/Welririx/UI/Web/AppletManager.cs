// Stand-in for the Welririx platform (not the real product): applet instances in the session, start, invoke by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Web.SessionState;
using Welririx.Core;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Welririx.CDR.BusinessLicense.Tests")]

namespace Welririx.UI.Web
{
    /// <summary>
    /// The applets and values of one user session. In a web request it lives in HttpSessionState;
    /// tests create one directly.
    /// </summary>
    public class AppletSession
    {
        private const string SessionKey = "Welririx.AppletSession";
        private readonly Hashtable m_Values = new Hashtable();

        internal Dictionary<string, VisualApplet> Applets { get; } = new Dictionary<string, VisualApplet>();

        /// <summary>Control values of all applets of the session, keyed &lt;instanceId&gt;_&lt;controlId&gt;.</summary>
        public Hashtable ControlValues { get; } = new Hashtable();

        /// <summary>URL the browser goes to next (set by OpenWindow, SetViewPage, CloseView, ...).</summary>
        public string NextUrl { get; set; }

        /// <summary>Message boxes to show on the next page rendered.</summary>
        public List<string> Messages { get; } = new List<string>();

        /// <summary>Work to run after the current event handler returns (CloseModalView, parent callbacks).</summary>
        internal Queue<Func<Result>> Pending { get; } = new Queue<Func<Result>>();

        public object this[string key]
        {
            get { return key == null ? null : m_Values[key]; }
            set { m_Values[key] = value; }
        }

        public void Remove(string key)
        {
            m_Values.Remove(key);
        }

        public static AppletSession For(HttpSessionState session)
        {
            AppletSession s = session[SessionKey] as AppletSession;
            if (s == null)
            {
                s = new AppletSession();
                session[SessionKey] = s;
            }
            return s;
        }
    }

    public static class AppletManager
    {
        private static readonly Dictionary<string, VisualApplet> s_All = new Dictionary<string, VisualApplet>();

        public const string HomeUrl = "/Default.aspx";

        public static VisualApplet Create(string moniker, HttpSessionState s)
        {
            return Create(moniker, AppletSession.For(s));
        }

        /// <summary>Creates the applet by moniker and keeps it in the session under a new instance id.</summary>
        public static VisualApplet Create(string moniker, AppletSession s)
        {
            VisualApplet a = ServerApplication.CreateByMoniker(moniker) as VisualApplet;
            if (a == null)
            {
                throw new ArgumentException("No applet with moniker " + moniker);
            }
            string id = "A" + Guid.NewGuid().ToString("N").Substring(0, 10);
            a.Attach(id, moniker, s);
            s.Applets[id] = a;
            lock (s_All)
            {
                s_All[id] = a;
            }
            return a;
        }

        public static VisualApplet Find(string instanceId, HttpSessionState s)
        {
            return Find(instanceId, AppletSession.For(s));
        }

        public static VisualApplet Find(string instanceId, AppletSession s)
        {
            VisualApplet a;
            return instanceId != null && s.Applets.TryGetValue(instanceId, out a) ? a : null;
        }

        internal static VisualApplet Find(string instanceId)
        {
            VisualApplet a;
            lock (s_All)
            {
                return instanceId != null && s_All.TryGetValue(instanceId, out a) ? a : null;
            }
        }

        internal static void Remove(VisualApplet a)
        {
            string prefix = a.VContext.InstanceId + "_";
            foreach (object k in new ArrayList(a.Session.ControlValues.Keys))
            {
                if (k.ToString().StartsWith(prefix, StringComparison.Ordinal))
                {
                    a.Session.ControlValues.Remove(k);
                }
            }
            a.Session.Applets.Remove(a.VContext.InstanceId);
            lock (s_All)
            {
                s_All.Remove(a.VContext.InstanceId);
            }
        }

        /// <summary>Drops every applet of the session (a new job from the launcher).</summary>
        public static void Clear(AppletSession s)
        {
            foreach (VisualApplet a in new List<VisualApplet>(s.Applets.Values))
            {
                Remove(a);
            }
            s.ControlValues.Clear();
        }

        /// <summary>SetDefaultValues, then the InitView overload that fits the arguments (else InitView(object[]) with them packed).</summary>
        public static Result Start(VisualApplet a, object[] args)
        {
            Result res = a.CallSetDefaultValues();
            if (res.IsSuccess)
            {
                res += Invoke(a, "InitView", args ?? new object[0]);
            }
            return res;
        }

        /// <summary>Invokes a public method of the applet by name with the overload that fits; then runs pending work.</summary>
        public static Result Invoke(VisualApplet a, string method, object[] args)
        {
            Result res = InvokeOnly(a, method, args);
            // with nothing pending the method's own outcome stands (a no-data result would give way to a plain success)
            return a.Session.Pending.Count == 0 ? res : res + RunPending(a.Session);
        }

        internal static Result InvokeOnly(VisualApplet a, string method, object[] args)
        {
            args = args ?? new object[0];
            object[] callArgs;
            MethodInfo m = Pick(a.GetType(), method, args, out callArgs);
            if (m == null)
            {
                m = Pick(a.GetType(), method, null, out callArgs);
                if (m == null)
                {
                    return Result.Error("No method " + method + " fits the arguments on " + a.GetType().FullName);
                }
                callArgs = a.ArgumentsFor(method, m.GetParameters());
                if (callArgs == null)
                {
                    return Result.Success;
                }
            }
            object ret;
            try
            {
                ret = a.Run(m, callArgs);
            }
            catch (TargetInvocationException e)
            {
                a.OpenErrorBox(e.InnerException ?? e);
                return Result.Error((e.InnerException ?? e).Message);
            }
            return ret as Result ?? Result.Success;
        }

        internal static Result RunPending(AppletSession s)
        {
            Result res = Result.Success;
            int guard = 0;
            while (s.Pending.Count > 0 && guard++ < 100)
            {
                res += s.Pending.Dequeue()();
            }
            return res;
        }

        /// <summary>
        /// The public method named name whose parameters fit args best (exact types over assignable over
        /// numeric conversions; the most derived declaration wins a tie). args null: the overload with the
        /// fewest parameters. When no fixed overload fits, one taking object[] gets args packed.
        /// </summary>
        internal static MethodInfo Pick(Type t, string name, object[] args, out object[] callArgs)
        {
            callArgs = null;
            MethodInfo best = null;
            double bestScore = -1;
            MethodInfo packed = null;
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m.Name != name)
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                if (args == null)
                {
                    double s0 = 1000 - ps.Length * 10 + Depth(m.DeclaringType) / 100.0;
                    if (s0 > bestScore)
                    {
                        best = m;
                        bestScore = s0;
                    }
                    continue;
                }
                if (ps.Length == 1 && ps[0].ParameterType == typeof(object[]))
                {
                    if (packed == null || Depth(m.DeclaringType) > Depth(packed.DeclaringType))
                    {
                        packed = m;
                    }
                }
                if (ps.Length != args.Length)
                {
                    continue;
                }
                double score = 0;
                object[] converted = new object[args.Length];
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                {
                    double s;
                    fits = Fit(args[i], ps[i].ParameterType, out s, out converted[i]);
                    score += s;
                }
                if (!fits)
                {
                    continue;
                }
                score = score * 10 + Depth(m.DeclaringType) / 100.0;
                if (score > bestScore)
                {
                    best = m;
                    bestScore = score;
                    callArgs = converted;
                }
            }
            if (best == null && packed != null && args != null)
            {
                callArgs = new object[] { args };
                return packed;
            }
            return best;
        }

        private static int Depth(Type t)
        {
            int d = 0;
            for (; t != null; t = t.BaseType)
            {
                d++;
            }
            return d;
        }

        private static bool Fit(object arg, Type p, out double score, out object value)
        {
            value = arg;
            score = 0;
            if (arg == null)
            {
                score = 1;
                return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
            }
            if (arg.GetType() == p)
            {
                score = 3;
                return true;
            }
            if (p.IsInstanceOfType(arg))
            {
                score = p == typeof(object) ? 1.5 : 2;
                return true;
            }
            Type u = Nullable.GetUnderlyingType(p) ?? p;
            if (IsIntegral(u) && IsIntegral(arg.GetType()))
            {
                try
                {
                    value = Convert.ChangeType(arg, u);
                    score = 1.8;
                    return true;
                }
                catch (OverflowException)
                {
                    return false;
                }
            }
            return false;
        }

        private static bool IsIntegral(Type t)
        {
            return t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte);
        }
    }
}
