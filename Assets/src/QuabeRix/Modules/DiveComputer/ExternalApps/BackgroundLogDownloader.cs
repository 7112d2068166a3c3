using QuabeRix.App;
using QuabeRix.App.PlatformCommunication.Android;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using System.Linq;

namespace QuabeRix.Modules.DiveComputer.ExternalApps
{
#if UNITY_ANDROID
    public static class BackgroundLogDownloader
    {
        private const string _target = "com.tordefen.swc.backgroundServices.BackgroundReceiver";
        private const string _package = "com.example.devuser.androidbluetoothprototype";

        public static long GetMostRecentTimeStamp(DCDeviceAgent agent) =>
            (long)(agent.CacheInterface.RetrieveDiveLogs()
                .OrderByDescending(x => x.DiveLogHeader.Timestamp)
                .FirstOrDefault()?.DiveLogHeader?.Timestamp ?? 0);
        
        public static void SetDiveComputer(string deviceId, long startTime)
        { }
        
        public static void RemoveDiveComputer(string deviceId)
        { }
        
        public static void StartService()
        { }
        
        public static void StopService()
        { }

        public static void DeleteFile(string deviceId, string file)
        { }

        public static void HandleAppIntent(AndroidIntent intent)
        { }
    }
#else
    public static class BackgroundLogDownloader
    {
        public static long GetMostRecentTimeStamp(DCDeviceAgent agent) => 0;
        public static void SetDiveComputer(string deviceId, long startTime)
        { }

        public static void RemoveDiveComputer(string deviceId)
        { }

        public static void StartService()
        { }

        public static void StopService()
        { }

        public static void DeleteFile(string deviceId, string file)
        { }

        public static void HandleAppIntent(AndroidIntent intent)
        { }
    }
#endif
}
