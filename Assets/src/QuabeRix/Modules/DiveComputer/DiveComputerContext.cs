/*
 * Exposes dive computer defaults: auto-connect is fixed at 1, and auto-download comes from
 * Settings.
 */
using System;
using Object = UnityEngine.Object;

namespace QuabeRix.Modules.DiveComputer
{
    public static class DiveComputerContext
    {
        public static int DefaultAutoConnect => 1;
        public static int DefaultAutoDownload => Settings.DiveComputerAutoDownloadDefault;
    }
}
