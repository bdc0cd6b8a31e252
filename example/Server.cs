// Stands in for the web server: IIS is not on these machines, and Debian's xsp4 does not start
// under Mono 6.8. It loads the ASP.NET application in-process and sends it GET requests through
// HttpRuntime.ProcessRequest, each signed in by the request header "User".
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace Valravia.PELNELIX.MVCExtensions.Example
{
    /// <summary>
    /// In-process web server for the application whose bin/ holds this program
    /// </summary>
    public class Server : MarshalByRefObject
    {
        /// <summary>
        /// Example.exe USER PATH [PATH...]: sends each PATH as a GET signed in as USER (empty:
        /// signed out), all in one application run, and prints each status code and body
        /// </summary>
        public static void Main(string[] args)
        {
            Server server = Start();
            foreach (string path in args.Skip(1))
            {
                Console.WriteLine(path + " -> " + server.Get(args[0], path));
            }
        }

        /// <summary>
        /// Loads the application from the folder above this program's bin/
        /// </summary>
        public static Server Start()
        {
            string folder = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));
            return (Server)ApplicationHost.CreateApplicationHost(typeof(Server), "/", folder);
        }

        /// <summary>
        /// Sends pathAndQuery as a GET signed in as user and returns "STATUS BODY"
        /// </summary>
        public string Get(string user, string pathAndQuery)
        {
            string[] parts = pathAndQuery.TrimStart('/').Split(new[] { '?' }, 2);
            var body = new StringWriter();
            var request = new Request(parts[0], parts.Length > 1 ? parts[1] : "", body, user);
            HttpRuntime.ProcessRequest(request);
            request.Ended.WaitOne();
            return request.Status + " " + body;
        }

        /// <summary>
        /// The server lives as long as the application
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private class Request : SimpleWorkerRequest
        {
            private readonly string _user;

            public readonly ManualResetEvent Ended = new ManualResetEvent(false);

            public int Status;

            public Request(string page, string query, TextWriter output, string user) : base(page, query, output)
            {
                _user = user;
            }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                Status = statusCode;
            }

            public override string[][] GetUnknownRequestHeaders()
            {
                return string.IsNullOrEmpty(_user) ? new string[0][] : new[] { new[] { "User", _user } };
            }

            public override string GetUnknownRequestHeader(string name)
            {
                return name == "User" ? _user : null;
            }

            public override void EndOfRequest()
            {
                Ended.Set();
            }
        }
    }
}
