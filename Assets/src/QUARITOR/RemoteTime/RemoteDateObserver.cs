using Assets.Scripts.Communication.Cloud;

namespace QUARITOR.RemoteTime
{
    /// <summary>
    /// Keeps RemoteDateTime on the server's clock: each server status the app receives carries the
    /// offset between the server's clock and the device's.
    /// </summary>
    public static class RemoteDateObserver
    {
        private static bool _initialized;

        public static void Init()
        {
            if (_initialized) return;
            _initialized = true;
            CloudServiceUnAuth.ServerStatusReceived += status => RemoteDateTime.SetOffsetMs(status.OffsetMs);
        }
    }
}
