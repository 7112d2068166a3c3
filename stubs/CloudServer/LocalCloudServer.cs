// Local replacement for the cloud on 127.0.0.1: routes sign-in, function (lambda) calls, the GraphQL status API, backup uploads and the latest release's description.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public class LocalCloudServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly CloudStore _store;
        private readonly AuthStandIn _auth;
        private readonly SyncFunctions _functions;
        private readonly string _dataFolder;
        public string BaseUrl { get; private set; }

        public LocalCloudServer(string dataFolder)
        {
            _dataFolder = dataFolder;
            _store = new CloudStore(dataFolder);
            _auth = new AuthStandIn(_store);
            _functions = new SyncFunctions(_store);
        }

        /// <summary>
        /// Port 0 takes a free port.
        /// </summary>
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            Task.Run(Loop);
        }

        private async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            string answer;
            try
            {
                var path = context.Request.Url.AbsolutePath;
                byte[] body;
                using (var memory = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(memory);
                    body = memory.ToArray();
                }
                var text = Encoding.UTF8.GetString(body);
                Match match;
                if (path.StartsWith("/auth/"))
                {
                    answer = _auth.Handle(path.Substring("/auth/".Length), JObject.Parse(text)).ToString(Formatting.None);
                }
                else if ((match = Regex.Match(path, "^/2015-03-31/functions/([^/]+)/invocations$")).Success)
                {
                    // Everything after the first colon is dropped. So a qualifier in
                    // "function:alias" does not choose a version or alias here, as it does in AWS
                    // Lambda. A full function ARN would reach Invoke as the name "arn".
                    var function = Uri.UnescapeDataString(match.Groups[1].Value).Split(':')[0];
                    var identity = _auth.IdentityOf(context.Request.Headers["Authorization"]);
                    answer = _functions.Invoke(function, identity, string.IsNullOrEmpty(text) ? new JObject() : JObject.Parse(text)).ToString(Formatting.None);
                }
                else if (path.EndsWith("/graphql"))
                {
                    var identity = _auth.IdentityOf(context.Request.Headers["Authorization"]);
                    answer = _functions.GraphQL(identity, (string)JObject.Parse(text)["query"]).ToString(Formatting.None);
                }
                else if (path.StartsWith("/backups/") && context.Request.HttpMethod == "PUT")
                {
                    var identity = _auth.IdentityOf(context.Request.Headers["Authorization"]);
                    answer = _store.SaveBackup(identity, Path.GetFileName(path), body).ToString(Formatting.None);
                }
                else if (path == "/app/latest.json" && File.Exists(Path.Combine(_dataFolder, "latest.json")))
                {
                    // The latest release's description, as the data folder's latest.json holds it.
                    answer = File.ReadAllText(Path.Combine(_dataFolder, "latest.json"));
                }
                else
                {
                    status = 404;
                    answer = JsonConvert.SerializeObject(new { errorMessage = "no such path " + path });
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                status = 403;
                answer = JsonConvert.SerializeObject(new { errorMessage = ex.Message });
            }
            catch (Exception ex)
            {
                // An exception thrown while running a function is answered with status 500 here.
                // AWS Lambda instead answers a function's own error with status 200 and an
                // X-Amz-Function-Error header.
                status = 500;
                answer = JsonConvert.SerializeObject(new { errorMessage = ex.Message });
            }
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            if (_listener.IsListening) _listener.Stop();
            _listener.Close();
        }
    }
}
