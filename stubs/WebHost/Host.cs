// Stand-in for the web server (not a product web server): the ASP.NET side, living in the application domain System.Web creates for the site.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    #region Data crossing the application domains

    [Serializable]
    public class RequestData
    {
        public string Verb;
        public string RawUrl;
        public string Protocol;
        public string LocalAddress;
        public int LocalPort;
        public string RemoteAddress;
        public int RemotePort;
        public string[][] Headers;
        public byte[] Body;
    }

    [Serializable]
    public class ResponseData
    {
        public int Status = 200;
        public string StatusDescription = "OK";
        public string[][] Headers;
        public byte[] Body;
    }

    #endregion

    /// <summary>Created by ApplicationHost.CreateApplicationHost inside the site's application domain.</summary>
    public class Host : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null; // lives as long as the process
        }

        /// <summary>Creates the database when the platform offers ServerApplication.EnsureDatabase.</summary>
        public string Start()
        {
            Type app = Type.GetType("Welririx.Core.ServerApplication, Welririx", false);
            MethodInfo ensure = app == null ? null : app.GetMethod("EnsureDatabase", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
            if (ensure == null)
            {
                return "WebHost: Welririx.Core.ServerApplication.EnsureDatabase not found; the database is created on first use.";
            }
            try
            {
                object result = ensure.Invoke(null, null);
                return "WebHost: EnsureDatabase: " + result;
            }
            catch (TargetInvocationException e)
            {
                return "WebHost: EnsureDatabase failed: " + e.InnerException;
            }
        }

        public ResponseData Process(RequestData request)
        {
            if (IsHidden(request.RawUrl))
            {
                return new ResponseData { Status = 404, StatusDescription = "Not Found", Headers = new string[0][], Body = new byte[0] };
            }
            var worker = new WorkerRequest(request);
            HttpRuntime.ProcessRequest(worker);
            worker.Done.WaitOne();
            return worker.Response;
        }

        /// <summary>Folders a web server must not serve (as IIS hides them).</summary>
        private static bool IsHidden(string rawUrl)
        {
            string path = HttpUtility.UrlDecode((rawUrl ?? "/").Split('?')[0]).Trim('/');
            string first = path.Split('/')[0];
            foreach (string hidden in new[] { "bin", "App_Data", "App_Code", "App_Browsers", "App_GlobalResources", "App_LocalResources", "App_WebReferences" })
            {
                if (string.Equals(first, hidden, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>One request: what HttpListener received, and what ASP.NET answered.</summary>
    public class WorkerRequest : SimpleWorkerRequest
    {
        private static readonly string[] HandlerExtensions = { ".aspx", ".asmx", ".ashx", ".axd" };

        private readonly RequestData request;
        private readonly string path;
        private readonly string query;
        private readonly string filePath;
        private readonly string pathInfo;
        private readonly List<string[]> responseHeaders = new List<string[]>();
        private readonly MemoryStream responseBody = new MemoryStream();

        public readonly ManualResetEvent Done = new ManualResetEvent(false);
        public readonly ResponseData Response = new ResponseData();

        public WorkerRequest(RequestData request)
            : base("", "", null)
        {
            this.request = request;
            string raw = request.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            path = HttpUtility.UrlDecode(q < 0 ? raw : raw.Substring(0, q));
            query = q < 0 ? "" : raw.Substring(q + 1);
            if (path.EndsWith("/", StringComparison.Ordinal) && File.Exists(MapPath(path + "Default.aspx")))
            {
                path += "Default.aspx"; // default document
            }
            filePath = path;
            pathInfo = "";
            foreach (string ext in HandlerExtensions)
            {
                int at = path.IndexOf(ext + "/", StringComparison.OrdinalIgnoreCase);
                if (at > 0)
                {
                    filePath = path.Substring(0, at + ext.Length);
                    pathInfo = path.Substring(at + ext.Length);
                    break;
                }
            }
        }

        #region Request side

        public override string GetHttpVerbName() => request.Verb;
        public override string GetHttpVersion() => request.Protocol;
        public override string GetRawUrl() => request.RawUrl;
        public override string GetUriPath() => path;
        public override string GetFilePath() => filePath;
        public override string GetPathInfo() => pathInfo;
        public override string GetQueryString() => query;
        public override byte[] GetQueryStringRawBytes() => System.Text.Encoding.UTF8.GetBytes(query);
        public override string GetFilePathTranslated() => MapPath(filePath);
        public override string GetLocalAddress() => request.LocalAddress;
        public override int GetLocalPort() => request.LocalPort;
        public override string GetServerName() => request.LocalAddress;
        public override string GetRemoteAddress() => request.RemoteAddress;
        public override int GetRemotePort() => request.RemotePort;
        public override string GetRemoteName() => request.RemoteAddress;

        public override string GetKnownRequestHeader(int index)
        {
            return FindHeader(GetKnownRequestHeaderName(index));
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return FindHeader(name);
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var unknown = new List<string[]>();
            foreach (string[] header in request.Headers)
            {
                if (GetKnownRequestHeaderIndex(header[0]) < 0)
                {
                    unknown.Add(header);
                }
            }
            return unknown.ToArray();
        }

        private string FindHeader(string name)
        {
            string found = null;
            foreach (string[] header in request.Headers)
            {
                if (string.Equals(header[0], name, StringComparison.OrdinalIgnoreCase))
                {
                    found = found == null ? header[1] : found + (name == "Cookie" ? "; " : ", ") + header[1];
                }
            }
            return found;
        }

        public override byte[] GetPreloadedEntityBody() => request.Body;
        public override int GetPreloadedEntityBodyLength() => request.Body.Length;
        public override bool IsEntireEntityBodyIsPreloaded() => true;
        public override int GetTotalEntityBodyLength() => request.Body.Length;
        public override int ReadEntityBody(byte[] buffer, int size) => 0;

        public override string GetServerVariable(string name)
        {
            switch (name)
            {
                case "SERVER_SOFTWARE": return "WebHost stand-in";
                case "HTTPS": return "off";
                default: return FindHeader(name.StartsWith("HTTP_") ? name.Substring(5).Replace('_', '-') : name) ?? "";
            }
        }

        #endregion

        #region Response side

        public override void SendStatus(int statusCode, string statusDescription)
        {
            Response.Status = statusCode;
            Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            responseHeaders.Add(new[] { GetKnownResponseHeaderName(index), value });
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            responseHeaders.Add(new[] { name, value });
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            responseBody.Write(data, 0, length);
        }

        public override void SendResponseFromMemory(IntPtr data, int length)
        {
            var copy = new byte[length];
            Marshal.Copy(data, copy, 0, length);
            responseBody.Write(copy, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                CopyRange(file, offset, length);
            }
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            using (var file = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
            {
                CopyRange(file, offset, length);
            }
        }

        private void CopyRange(Stream file, long offset, long length)
        {
            if (length < 0)
            {
                length = file.Length - offset;
            }
            file.Seek(offset, SeekOrigin.Begin);
            var buffer = new byte[64 * 1024];
            while (length > 0)
            {
                int read = file.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
                if (read <= 0)
                {
                    break;
                }
                responseBody.Write(buffer, 0, read);
                length -= read;
            }
        }

        public override void FlushResponse(bool finalFlush)
        {
        }

        public override void EndOfRequest()
        {
            Response.Headers = responseHeaders.ToArray();
            Response.Body = responseBody.ToArray();
            Done.Set();
        }

        #endregion
    }
}
