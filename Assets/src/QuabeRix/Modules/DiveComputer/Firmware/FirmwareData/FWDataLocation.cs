/*
 * Builds firmware file locations from CoreFirmwareHelper base paths. Build paths sit under the
 * absolute build folder, the live path sits under the firmware folder, and resource paths point at
 * the bundled JSON files. Each property recomputes its path on every access.
 */
using System.IO;

namespace QuabeRix.Modules.DiveComputer.Firmware.FirmwareData
{
    public static class FWDataLocation
    {
        public const string FW_DATA_FILE_NAME = "FirmwareData.json";
        public const string FW_ID_MODEL_MAP_SOURCE_FILE_NAME = "FWIDModelMapSource.json";

        #region live paths

        public static string AsboluteFirmwareFilePathBuild => CoreFirmwareHelper.AsboluteFirmwarePathBuild;
        
        public static string FirmwareFilePathLive => CoreFirmwareHelper.FirmwarePath;

        public static string FirmwareDataFilePathNameBuild => Path.Combine(AsboluteFirmwareFilePathBuild, FW_DATA_FILE_NAME);

        public static string FirmwareDataFilePathNameLive => Path.Combine(FirmwareFilePathLive, FW_DATA_FILE_NAME);

        public static string FWIDModelMapAbsoluteSource => Path.Combine(AsboluteFirmwareFilePathBuild, FW_ID_MODEL_MAP_SOURCE_FILE_NAME);

        #endregion
        #region resource paths

        public static string FirmwareDataResourcePathNameBuild => Path.Combine(CoreFirmwareHelper.FirmwareResourcePath, FW_DATA_FILE_NAME);

        public static string FWIDModelMapSource => Path.Combine(CoreFirmwareHelper.FirmwareResourcePath, FW_ID_MODEL_MAP_SOURCE_FILE_NAME);

        #endregion
        #region old paths

        /// <summary>
        /// Yields the same path as FirmwareDataFilePathNameBuild, since both join the absolute
        /// build path with FirmwareData.json.
        /// </summary>
        public static string FIRMWARE_DATA_LOCAL => Path.Combine(CoreFirmwareHelper.AsboluteFirmwarePathBuild, FW_DATA_FILE_NAME);

        #endregion

    }

}
