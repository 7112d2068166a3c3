// Stand-in for the Unity engine: the legacy WWW download, a yield instruction over UnityWebRequest (real HTTP GET).
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest _request;

        public WWW(string url)
        {
            this.url = url;
            _request = UnityWebRequest.Get(url);
            _request.SendWebRequest();
        }

        public string url { get; }
        public bool isDone => _request.isDone;
        public string error => !isDone || _request.result == UnityWebRequest.Result.Success ? null : _request.error;
        public byte[] bytes => isDone ? _request.downloadHandler.data ?? new byte[0] : new byte[0];
        public string text => isDone ? _request.downloadHandler.text : "";
        public override bool keepWaiting => !isDone;
        public void Dispose() => _request.Dispose();
    }
}
