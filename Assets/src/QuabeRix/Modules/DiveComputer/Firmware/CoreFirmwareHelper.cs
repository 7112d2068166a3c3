using System.IO;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.Firmware
{
    /// <summary>
    /// Where firmware lives: the copy shipped with the app (streaming assets), the downloaded copy in
    /// the app's data folder, and the resource folder read through FileUtil.LoadStringResource.
    /// </summary>
    public static partial class CoreFirmwareHelper
    {
        public static string AsboluteFirmwarePathBuild => Path.Combine(Application.streamingAssetsPath, "firmware");

        public static string FirmwarePath => Path.Combine(Application.persistentDataPath, "firmware");

        public static string FirmwareResourcePath => "Firmware";

        public static void FirmwareFolderCheck()
        {
            Directory.CreateDirectory(FirmwarePath);
        }

        /// <summary>
        /// A manifest's version text as a number ("94" or "v94" gives 94); -1 when it is none.
        /// </summary>
        public static int FirmwareVersionToInt(string version)
        {
            return FirmwareHelper.DCFirmwareVersionStringFormatToInt(version);
        }
    }
}
