/*
 * Derives a model name and firmware feature checks for dive computers from their hardware type and
 * software version string. Both lookups go through two replaceable static delegates, which by
 * default return a fixed product name and an empty FirmwareDataInfo. Each Is...Supported check
 * fetches the firmware record for the hardware type, parses the device's version, and compares it
 * with that feature's minimum-version field. A second class picks display names and a log memory
 * address for a DiveComputer.
 */
using System.Text.RegularExpressions;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareData;
using QuabeRix.Modules.DiveComputer.Legacy.DivingComputer;
using System;

namespace QuabeRix.Modules.DiveComputer.Legacy
{
    public static class DiveCANDeviceVOExtensions
    {
        /// <summary>
        /// These are static delegates so other code can swap in real lookups, and whatever is
        /// assigned here is used by every check below.
        /// </summary>
        public static Func<string, string> RetrieveFriendlyProductNameFromFWID = (string fwid) => "Tordefen Device";
        public static Func<String, FirmwareDataInfo> RetrieveFirmwareDataFromFWID = (string fwid) => new FirmwareDataInfo();
        
        public static string GetModelNameFromDiveCANDeviceVO(this DiveCANDeviceVO device)
        {
            // A null device yields an empty hardware type rather than throwing.
            return GetModelNameFromFWID(device?.HardwareType ?? "");
        }

        public static string GetModelNameFromFWID(this string hardwareType)
        {
            return RetrieveFriendlyProductNameFromFWID(hardwareType);
        }

        public static bool IsAutoUpdateTimeSupported(this DiveCANDeviceVO device)
        {
            var (firmwareData, fwVersion) = GetFirmwareCheckData(device);
            // A negative parsed version also counts as supported. If the lookup returns null, the
            // lifted comparison with null is false.
            return fwVersion >= firmwareData?.FWVerSupportsUpdateTime || fwVersion < 0;
        }

        public static bool IsUpdateUTCSupported(this DiveCANDeviceVO device)
        {
            var (firmwareData, fwVersion) = GetFirmwareCheckData(device);
            // When firmwareData is null the nullable comparison is false, so the feature reads as
            // unsupported.
            return fwVersion >= firmwareData?.FWVerSupportsUpdateUTC;
        }
        
        public static bool IsUpdateStartupImageSupported(this DiveCANDeviceVO device)
        {
            var (firmwareData, fwVersion) = GetFirmwareCheckData(device);
            return fwVersion >= firmwareData?.FWVerSupportsStartImage;
        }
        
        public static bool IsUpdateStartupTextSupported(this DiveCANDeviceVO device)
        {
            var (firmwareData, fwVersion) = GetFirmwareCheckData(device);
            return fwVersion >= firmwareData?.FWVerSupportsStartText;
        }
        
        public static bool IsAiEnableSupported(this DiveCANDeviceVO device)
        {
            var (firmwareData, fwVersion) = GetFirmwareCheckData(device);
            return fwVersion >= firmwareData?.FWVerSupportsAIEnableButton;
        }
        
        public static bool IsTankPressureSupported(this DiveCANDeviceVO device)
        {
            var (firmwareData, fwVersion) = GetFirmwareCheckData(device);
            return fwVersion >= firmwareData?.FWVerSupportsTankPressure;
        }
        
        public static bool IsSelectiveDiveLogSupported(this DiveCANDeviceVO device)
        {
            var (firmwareData, fwVersion) = GetFirmwareCheckData(device);
            return fwVersion >= firmwareData.FWVerSupportsSelectiveDiveLog;
        }
        
        public static bool RequiresKeepAlive(this DivingComputer.DiveComputer device)
        {
            var (firmwareData, fwVersion) = GetFirmwareCheckData(device);
            // Unlike the other checks, this one passes when the version is at or below the
            // threshold field.
            return fwVersion <= firmwareData.FWVerSupportsKeepAliveLT;
        }
        
        static (FirmwareDataInfo, int) GetFirmwareCheckData(this DiveCANDeviceVO device)
        {
           return GetFirmwareCheckDataFunction(device);
        }

        static (FirmwareDataInfo, int) GetFirmwareCheckDataFunction(DiveCANDeviceVO device)
        {
            var firmwareData = DiveCANDeviceVOExtensions.RetrieveFirmwareDataFromFWID(device.HardwareType);
            var fwVersion = device.GetFirmwareVersion();
            return (firmwareData, fwVersion);
        }
        
        public static int GetFirmwareVersion(this DiveCANDeviceVO device)
        {
            // A failed parse leaves the version at 0, below any positive threshold.
            ParseFirmwareVersion(device.SoftwareVersion, out var version, out var _);
            return version;
        }

        public static bool ParseFirmwareVersion(DivingComputer.DiveComputer device, out int version, out string versionString)
        {
            return ParseFirmwareVersion(device.SoftwareVersion, out version, out versionString);
        }

        public static bool ParseFirmwareVersion(string softwareFirmwareVersion, out int version, out string versionString)
        {
            // Takes only the first run of decimal digits, e.g. "v12.3" gives "12".
            versionString = Regex.Match(softwareFirmwareVersion, @"\d+").Value;
            // The digits are read as hexadecimal, so "12" becomes 18 and "10" becomes 16. Input
            // with no digits gives an empty string, which fails to parse.
            if (!Int32.TryParse(versionString, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out version))
            {
                version = 0;
                return false;
            }
            return true;
        }
    }
    
    public static class DiveComputerExtensions
    {
        public static string FriendlyNameOrSerialNumber(this DivingComputer.DiveComputer device)
        {
            // Null and empty friendly names both fall back to the serial number.
            if (!String.IsNullOrEmpty(device.FriendlyName))
                return device.FriendlyName;
            return device.SerialNumber;
        }
        
        public static string FriendlyNameOrModelName(this DivingComputer.DiveComputer device)
        {
            if (!String.IsNullOrEmpty(device.FriendlyName))
                return device.FriendlyName;
            return device.GetModelNameFromDiveCANDeviceVO();
        }
        
        public static uint PnfAddressOrSelectiveAddress(this DivingComputer.DiveComputer device) {
            // Only these two addresses are kept; any other value, including 0, maps to 0xC0000000.
            if (device.LogMemAddress != 0x90000000 
                && device.LogMemAddress != 0x80000000)
            {
                return 0xC0000000;
            }
            return device.LogMemAddress;
        }
    }
}
