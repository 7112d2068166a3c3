// Replacement for the AppSync client library (Sre.AppSyncLite): the realtime subscription socket, which opens, acknowledges subscriptions and closes, and stays silent otherwise.
using System;
using System.Net.WebSockets;
using Newtonsoft.Json;

namespace Sre.AppSyncLite
{
    public class AppSyncSubscriber : IDisposable
    {
        public readonly string ApiUrl;

        public Action<string> onStartAcknowledge;
        public Action<string> onComplete;
        public Action<string> onData;
        public Action<string> onKeepAlive;
        public Action<string> onMessage;
        public Action<string> onError;
        public Action<string> onConnectionError;
        public Action<Exception> onException;
        public Action onSocketDisconnect;
        public Action<WebSocketState> onWebSocketStateChange;

        public WebSocketState SocketState { get; private set; } = WebSocketState.None;

        public AppSyncSubscriber(string apiUrl)
        {
            ApiUrl = apiUrl;
        }

        public void ConnectAuthorizationHeader(string base64AuthorizationHeader, Action openCallback, Action<Exception> failedCallback)
        {
            if (string.IsNullOrEmpty(base64AuthorizationHeader))
            {
                failedCallback?.Invoke(new ArgumentException("no authorization header"));
                return;
            }
            // Nothing connects here, unlike the library, which opens a WebSocket to ApiUrl. The
            // state goes straight from Connecting to Open, and a single "ka" keep-alive is raised.
            SetState(WebSocketState.Connecting);
            SetState(WebSocketState.Open);
            openCallback?.Invoke();
            onKeepAlive?.Invoke(JsonConvert.SerializeObject(new { type = "ka" }));
        }

        /// <summary>
        /// Returns the subscription id; the acknowledgement carries the same id.
        /// </summary>
        public string Subscribe(string subscriptionJson)
        {
            if (SocketState != WebSocketState.Open)
            {
                onConnectionError?.Invoke("socket not open");
                return null;
            }
            var id = Guid.NewGuid().ToString();
            var ack = JsonConvert.SerializeObject(new { id, type = "start_ack" });
            onMessage?.Invoke(ack);
            onStartAcknowledge?.Invoke(ack);
            return id;
        }

        public void UnSubscribe(string subscriptionId)
        {
            var complete = JsonConvert.SerializeObject(new { id = subscriptionId, type = "complete" });
            onMessage?.Invoke(complete);
            onComplete?.Invoke(complete);
        }

        public void CloseSocket(string reason)
        {
            SetState(WebSocketState.Closed);
            onSocketDisconnect?.Invoke();
        }

        public void Dispose()
        {
            if (SocketState == WebSocketState.Open || SocketState == WebSocketState.Connecting)
            {
                CloseSocket("DISPOSED");
            }
        }

        private void SetState(WebSocketState state)
        {
            SocketState = state;
            onWebSocketStateChange?.Invoke(state);
        }
    }
}
