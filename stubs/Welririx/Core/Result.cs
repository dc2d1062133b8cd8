// Stand-in for the Welririx platform (not the real product): Result, Converter, NullDefault, Moniker, Context.
using System;
using System.Globalization;
using Welririx.Core.AccessControl;

namespace Welririx.Core
{
    public enum ResultSeverity
    {
        Success = 0,
        Information = 1,
        Warning = 2,
        Error = 3
    }

    /// <summary>Outcome of an operation; operator + accumulates (the first failure wins).</summary>
    public class Result
    {
        public const long SuccessCode = 0;
        public const long NoDataFoundCode = 100;
        public const long ErrorCode = 1;

        public long Code { get; }
        public ResultSeverity Severity { get; }
        public string Description { get; }

        public Result()
        {
            Description = "";
        }

        public Result(long code, ResultSeverity severity, string description)
        {
            Code = code;
            Severity = severity;
            Description = description ?? "";
        }

        public static Result Success
        {
            get { return new Result(); }
        }

        public static Result NoDataFound
        {
            get { return new Result(NoDataFoundCode, ResultSeverity.Information, "No data found"); }
        }

        public static Result Error(string description)
        {
            return new Result(ErrorCode, ResultSeverity.Error, description);
        }

        public bool HasFailed
        {
            get { return Severity == ResultSeverity.Error; }
        }

        public bool IsSuccess
        {
            get { return !HasFailed; }
        }

        public bool IsNoDataFound
        {
            get { return Code == NoDataFoundCode && !HasFailed; }
        }

        public static Result operator +(Result a, Result b)
        {
            if (a == null) return b ?? Success;
            if (b == null) return a;
            if (a.HasFailed) return a;
            if (b.HasFailed) return b;
            if (a.Code == SuccessCode && a.Severity == ResultSeverity.Success) return b;
            // "no data found" tells of the last lookup only: a later outcome replaces it
            if (a.IsNoDataFound || b.Severity > a.Severity) return b;
            return a;
        }

        public override string ToString()
        {
            return Code + " " + Severity + ": " + Description;
        }
    }

    public static class Converter
    {
        public static int CastToInt(object o)
        {
            if (o == null || o is DBNull) return 0;
            if (o is Enum) return Convert.ToInt32(o);
            if (o is string s)
            {
                int i;
                return int.TryParse(s.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out i) ? i : 0;
            }
            try
            {
                return Convert.ToInt32(o, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static string CastToString(object o)
        {
            if (o == null || o is DBNull) return NullDefault.StringDefault;
            if (o is DateTime d) return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return Convert.ToString(o, CultureInfo.InvariantCulture);
        }
    }

    public static class NullDefault
    {
        public static DateTime DateTimeDefault
        {
            get { return DateTime.MinValue; }
        }

        public static string StringDefault
        {
            get { return ""; }
        }
    }

    public class Moniker
    {
        /// <summary>Code of the blank row ("none") of a code-keyed table.</summary>
        public static object BLANK
        {
            get { return " "; }
        }
    }

    public class Context
    {
        public Context()
        {
        }

        public Context(string instanceId)
        {
            InstanceId = instanceId;
        }

        public string InstanceId { get; set; }

        public static IAccessUser CurrentUser
        {
            get { return ServerApplication.CurrentUser; }
        }
    }
}
