// Local replacement for the map servers the app calls: placeholder PNG tiles (/tiles/{z}/{x}/{y}.png),
// forward and reverse geocoding (/v1/forward, /v1/reverse) from a small place list, and a tile session (/v1/createSession).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MapServer
{
    public class Place
    {
        public string name;
        public string region;
        public string country;
        public string country_code;
        public double latitude;
        public double longitude;
    }

    public class LocalMapServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<Place> _places;
        private Thread _thread;

        public int Port { get; }
        public string BaseUrl => "http://127.0.0.1:" + Port;
        public string TileUrlTemplate => BaseUrl + "/tiles/{2}/{0}/{1}.png";
        public string GeocodingUrl => BaseUrl + "/v1";
        public int TileRequests;

        public LocalMapServer(int port = 0, string placesFile = null)
        {
            placesFile ??= Path.Combine(AppContext.BaseDirectory, "places.json");
            _places = JsonConvert.DeserializeObject<List<Place>>(File.ReadAllText(placesFile));
            Port = port > 0 ? port : FreePort();
            _listener.Prefixes.Add(BaseUrl + "/");
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public LocalMapServer Start()
        {
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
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
                try { Answer(context); }
                catch (Exception e) { Write(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 4 && parts[0] == "tiles" && parts[3].EndsWith(".png")
                && int.TryParse(parts[1], out int z) && int.TryParse(parts[2], out int x) && int.TryParse(parts[3][..^4], out int y))
            {
                if (z < 0 || z > 22 || x < 0 || y < 0 || x >= (1 << Math.Min(z, 30)) || y >= (1 << Math.Min(z, 30)))
                {
                    Write(context.Response, 404, "text/plain", Encoding.UTF8.GetBytes("no such tile"));
                    return;
                }
                Interlocked.Increment(ref TileRequests);
                Write(context.Response, 200, "image/png", PlaceholderTile(x, y));
                return;
            }
            if (path == "/v1/forward" || path == "/v1/reverse")
            {
                string query = request.QueryString["query"] ?? "";
                int limit = int.TryParse(request.QueryString["limit"], out int l) && l > 0 ? l : 10;
                var found = path == "/v1/forward" ? Forward(query) : Reverse(query);
                if (found == null)
                {
                    Write(context.Response, 422, "application/json", Encoding.UTF8.GetBytes("{\"error\":{\"code\":\"validation_error\"}}"));
                    return;
                }
                var data = new JArray(found.Take(limit).Select(ToResult));
                Write(context.Response, 200, "application/json", Encoding.UTF8.GetBytes(new JObject { ["data"] = data }.ToString()));
                return;
            }
            if (path == "/v1/createSession" && request.HttpMethod == "POST")
            {
                var session = new JObject
                {
                    ["session"] = Guid.NewGuid().ToString("N"),
                    ["expiry"] = DateTimeOffset.UtcNow.AddDays(14).ToUnixTimeSeconds().ToString(),
                    ["tileWidth"] = 256, ["tileHeight"] = 256, ["imageFormat"] = "png"
                };
                Write(context.Response, 200, "application/json", Encoding.UTF8.GetBytes(session.ToString()));
                return;
            }
            Write(context.Response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
        }

        // every word of the query must appear in the place's name, region, country or country code
        private IEnumerable<Place> Forward(string query)
        {
            var words = query.ToLowerInvariant().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return null;
            return _places.Where(p => words.All(w => (p.name + " " + p.region + " " + p.country + " " + p.country_code).ToLowerInvariant().Contains(w)));
        }

        // "lat,lon": the places nearest to that point first
        private IEnumerable<Place> Reverse(string query)
        {
            var numbers = query.Split(',');
            if (numbers.Length != 2
                || !double.TryParse(numbers[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
                || !double.TryParse(numbers[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double lon)
                || Math.Abs(lat) > 90 || Math.Abs(lon) > 180)
            {
                return null;
            }
            return _places.OrderBy(p => DistanceKm(lat, lon, p.latitude, p.longitude));
        }

        private static double DistanceKm(double lat1, double lon1, double lat2, double lon2)
        {
            double rad = Math.PI / 180;
            double a = Math.Pow(Math.Sin((lat2 - lat1) * rad / 2), 2)
                       + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Pow(Math.Sin((lon2 - lon1) * rad / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(a));
        }

        private static JObject ToResult(Place p)
        {
            const double half = 0.05;
            return new JObject
            {
                ["latitude"] = p.latitude, ["longitude"] = p.longitude,
                ["label"] = p.name + ", " + p.region + ", " + p.country_code,
                ["name"] = p.name, ["type"] = "venue", ["region"] = p.region,
                ["country"] = p.country, ["country_code"] = p.country_code,
                ["bbox_module"] = new JArray(p.longitude - half, p.latitude - half, p.longitude + half, p.latitude + half)
            };
        }

        private static void Write(HttpListenerResponse response, int status, string type, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }

        // a plain 256x256 tile: sea blue, with a grey border so tile edges show
        public static byte[] PlaceholderTile(int x, int y)
        {
            const int size = 256;
            var raw = new byte[size * (size * 3 + 1)];
            for (int row = 0; row < size; row++)
            {
                int offset = row * (size * 3 + 1);
                raw[offset] = 0;
                for (int col = 0; col < size; col++)
                {
                    bool edge = row == 0 || col == 0;
                    raw[offset + 1 + col * 3] = (byte)(edge ? 160 : 170);
                    raw[offset + 2 + col * 3] = (byte)(edge ? 160 : 211);
                    raw[offset + 3 + col * 3] = (byte)(edge ? 160 : 223);
                }
            }
            using var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteBigEndian(header, 0, size);
            WriteBigEndian(header, 4, size);
            header[8] = 8; header[9] = 2;
            WriteChunk(png, "IHDR", header);
            using (var compressed = new MemoryStream())
            {
                using (var zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true)) zlib.Write(raw);
                WriteChunk(png, "IDAT", compressed.ToArray());
            }
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var length = new byte[4];
            WriteBigEndian(length, 0, data.Length);
            s.Write(length);
            var typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(typeAndData);
            var crc = new byte[4];
            WriteBigEndian(crc, 0, (int)Crc32(typeAndData));
            s.Write(crc);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24); buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8); buffer[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        public void Dispose()
        {
            if (_listener.IsListening) _listener.Stop();
            _listener.Close();
        }
    }
}
