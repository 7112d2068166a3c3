// Local replacement for the firmware download server the app calls (SWC_FIRMWARE_URL): it serves the files of a
// folder, the firmware list (firmwareupdate.xml) and the firmware files it names, and writes each request it answers.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace FirmwareServer
{
    public class LocalFirmwareServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;

        public int Port { get; }
        public string BaseUrl => "http://127.0.0.1:" + Port;
        public Action<string> Log = Console.WriteLine;

        public LocalFirmwareServer(string folder, int port = 0)
        {
            _folder = Path.GetFullPath(folder);
            if (port <= 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            _listener.Prefixes.Add(BaseUrl + "/");
        }

        public LocalFirmwareServer Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return this;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                // only files inside the folder are served
                var file = Path.GetFullPath(Path.Combine(_folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
                int status = file.StartsWith(_folder + Path.DirectorySeparatorChar) && File.Exists(file) ? 200 : 404;
                var body = status == 200 ? File.ReadAllBytes(file) : new byte[0];
                Log?.Invoke($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {status} {body.Length} bytes");
                context.Response.StatusCode = status;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
