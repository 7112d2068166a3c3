// Stand-in for the Unity engine: UnityEngine.Networking.UnityWebRequest, sending real HTTP requests through HttpClient.
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] received;
        public byte[] data => received;
        public string text => received == null ? "" : Encoding.UTF8.GetString(received);
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        protected byte[] payload;
        public byte[] data => payload;
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET";

        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly System.Collections.Generic.Dictionary<string, string> _headers = new System.Collections.Generic.Dictionary<string, string>();
        CancellationTokenSource _cts;
        UnityWebRequestAsyncOperation _op;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        /// <summary>
        /// Here url and method can be set after SendWebRequest, which leaves the request already
        /// sent unchanged; Unity throws InvalidOperationException once the request has been sent.
        /// </summary>
        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone => result != Result.InProgress;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public static string EscapeURL(string s) => s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+");

        /// <summary>
        /// Headers are stored at any time in this stub, while Unity throws
        /// InvalidOperationException for a header set after the request is sent.
        /// </summary>
        public void SetRequestHeader(string name, string value) => _headers[name] = value;
        public string GetRequestHeader(string name) => _headers.TryGetValue(name, out var v) ? v : null;

        /// <summary>Starts the request; the operation completes on the main thread once the response is read.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be changed");
            _op = new UnityWebRequestAsyncOperation { webRequest = this };
            _cts = new CancellationTokenSource();
            if (timeout > 0) _cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            EngineLoop.EnsureInit();
            Task.Run(() => Send(_cts.Token));
            return _op;
        }

        async Task Send(CancellationToken token)
        {
            try
            {
                using (var req = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (uploadHandler?.data != null)
                    {
                        req.Content = new ByteArrayContent(uploadHandler.data);
                        var ct = GetRequestHeader("Content-Type") ?? uploadHandler.contentType ?? "application/octet-stream";
                        req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(ct);
                    }
                    foreach (var h in _headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { if (req.Content != null) req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value); continue; }
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using (var resp = await client.SendAsync(req, token).ConfigureAwait(false))
                    {
                        var body = await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                        responseCode = (long)resp.StatusCode;
                        if (downloadHandler != null) downloadHandler.received = body;
                        if (resp.IsSuccessStatusCode) result = Result.Success;
                        else { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase; }
                    }
                }
            }
            catch (OperationCanceledException) { error = _aborted ? "Request aborted" : "Request timeout"; result = Result.ConnectionError; }
            catch (Exception e) { error = e.InnerException?.Message ?? e.Message; result = Result.ConnectionError; }
            _op.Complete();
        }

        bool _aborted;
        public void Abort() { _aborted = true; _cts?.Cancel(); }

        public void Dispose()
        {
            _cts?.Dispose();
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }
    }
}
