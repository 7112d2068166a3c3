/*
 * Models a dive computer's identity and memory layout as reported in one text line, and converts
 * between that line and objects. The parsing constructor splits the line with a regex and reads
 * the numeric fields as hex. It then derives the hardware type, firmware type and English-only
 * flag from the description and version, and ToString writes the same layout back.
 * GetFirmwareLangMap turns the numeric language field into a name.
 */
using System;

namespace QuabeRix.Modules.DiveComputer.Legacy.DivingComputer
{
    /// <summary>
    /// Plain holder for the device fields; its ToString leaves out the Bluetooth and name parts
    /// that the subclass adds.
    /// </summary>
    public class DiveCANDeviceVO
    {
        public int Id { get; set; }
        public int ManufacturerId { get; set; }
        public string Description { get; set; }
        public string SerialNumber { get; set; }
        public string SoftwareVersion { get; set;  }
        public string HardwareType { get; set; }
        public string FirmwareLanguage { get; set; }
        public bool FirmwareDownloadSupported { get; set; }
        public UInt32 FirmwareMemAddress { get; set;  }
        public UInt32 FirmwareMemMaxSize { get; set;  }
        public bool LogUploadSupported { get; set; }
        public UInt32 LogMemAddress { get; set; }
        public UInt32 LogMemSize { get; set; }

        public override string ToString()
        {
            // Numeric fields are written as uppercase hex with no prefix and the flags as 1 or 0,
            // which is the form the DiveComputer parser reads back.
            return string.Format("Id: {0}, {1}, {2} {3}, {4}, DF={5} {6} {7}, UL={8} {9} {10} HT={11} LANG={12}", Id.ToString("X"), SerialNumber, ManufacturerId.ToString("X"),
                Description, SoftwareVersion, FirmwareDownloadSupported?"1":"0", FirmwareMemAddress.ToString("X"), FirmwareMemMaxSize.ToString("X"), LogUploadSupported ? "1":"0", 
                LogMemAddress.ToString("X"), LogMemSize.ToString("X"), HardwareType, FirmwareLanguage);
        }
    }
    public class DiveComputer : DiveCANDeviceVO
    {
        public const string FirmwareTypeClassic = "Classic";
        public const string FirmwareTypeDiveCAN = "DiveCAN";

        public const string BTLE_PROTOCOL_NAME = "BTLE";
        public const string CLASSIC_PROTOCOL_NAME = "Classic";

        public bool CanOnlyAcceptEnglishFirmware { get; set; }
        public string BluetoothID { get; set; }
        public string BluetoothProtocol { get; set; }
        /// <summary>
        /// Stays Classic unless the software version has a second space-separated word.
        /// </summary>
        public string FirmwareType { get; set; } = FirmwareTypeClassic;
        public string FriendlyName { get; set; }
        public bool AutoUpdateTime { get; set;  }
        public bool AINeedsToBeEnabled { get; set;  }
        public UInt16 Oem { get; set;  }

        /// <summary>
        /// Thirteen required groups follow the ToString layout, then come two optional bracketed
        /// values and an optional text between pipes. The manufacturer group allows only one or two
        /// characters, so a ManufacturerId above 0xFF written by ToString would not match.
        /// </summary>
        static string pattern = "([^,]*), ([^,]*), ([0-9A-Za-z]{1,2}) ([^,]*), ([^,]*), DF=(0|1) ([^ ]*) ([^,]*), UL=(0|1) ([^ ]*) ([^,]*) HT=([^ ]*) LANG=([^ ]*)(?: \\[([^ \\[\\]]*)\\] \\[([^ \\[\\]]*)\\])?(?: \\|([^\\|]*)\\|)?";

        /// <summary>
        /// Indexed by the decimal value of FirmwareLanguage in GetFirmwareLangMap, so reordering
        /// entries changes which name each number maps to.
        /// </summary>
        private readonly string[] _supportedFirmwareLanguages = new string[] { "English", "Simplified Chinese", "Japanese", 
            "Korean", "Russian", "French", "German", "Spanish", "Italian", "Traditional Chinese", "Portuguese", "Polish" };

        public DiveComputer()
        {
        }

        public override string ToString()
        {
            return string.Format("Id: {0}, {1}, {2} {3}, {4}, DF={5} {6} {7}, UL={8} {9} {10} HT={11} LANG={12} [{13}] [{14}] |{15}|", Id.ToString("X"), SerialNumber, ManufacturerId.ToString("X"),
                Description, SoftwareVersion, FirmwareDownloadSupported ? "1" : "0", FirmwareMemAddress.ToString("X"), FirmwareMemMaxSize.ToString("X"), LogUploadSupported ? "1" : "0",
                LogMemAddress.ToString("X"), LogMemSize.ToString("X"), HardwareType, FirmwareLanguage, BluetoothID, BluetoothProtocol, FriendlyName);
        }

        public DiveComputer(string diveCompResponseMessage)
        {
            // Because the pattern has capturing groups, Regex.Split returns the text before the
            // match at index 0, then each captured group in order, then the rest. If nothing
            // matches, only one entry comes back and the index 1 read below throws.
            string[] subStringArray = System.Text.RegularExpressions.Regex.Split(diveCompResponseMessage.Replace("\r", ""), pattern);
            
            try
            {
                
                // The text after the last space or colon of the first group is read as hex, matching
                // ToString.
                Id = Convert.ToInt32(subStringArray[1].Substring(subStringArray[1].LastIndexOfAny(new[] { ' ', ':' }) + 1), 16);
                SerialNumber = subStringArray[2];
                // Parsed as hex, matching ToString, so a value like "A" becomes 10.
                ManufacturerId = Convert.ToInt32(subStringArray[3], 16);
                Description = subStringArray[4];
                SoftwareVersion = subStringArray[5];
                FirmwareDownloadSupported = subStringArray[6] == "1";
                // Each hex conversion throws on empty or non-hex text, and the catch then leaves
                // this and every later property unset.
                FirmwareMemAddress = Convert.ToUInt32(subStringArray[7], 16);
                FirmwareMemMaxSize = Convert.ToUInt32(subStringArray[8], 16);
                LogUploadSupported = subStringArray[9] == "1";
                LogMemAddress = Convert.ToUInt32(subStringArray[10], 16);
                LogMemSize = Convert.ToUInt32(subStringArray[11], 16);
                HardwareType = subStringArray[12];
                FirmwareLanguage = subStringArray[13];

                //Hack
                if (HardwareType.ToLower() == "xx-xx")
                {
                    if (Description == "Predator")
                    {
                        HardwareType = "02-02";
                    }

                    if (Description == "Petrel")
                    {
                        HardwareType = "04-04";
                    }

                    if (Description == "NERD")
                    {
                        HardwareType = "06-06";
                    }
                }

                // For a version such as "V90 DiveCAN", the second word, DiveCAN, becomes
                // FirmwareType; a single word keeps the Classic default.
                string[] softwareVersionSplit = SoftwareVersion.Split(' ');
                if (softwareVersionSplit.Length > 1)
                {
                    FirmwareType = softwareVersionSplit[1];
                }

                // Any description other than Predator or NERD is limited to English firmware;
                // objects built with the parameterless constructor keep false.
                if (Description != "Predator" && Description != "NERD")
                {
                    CanOnlyAcceptEnglishFirmware = true;
                }

                // Unmatched optional groups add no entry to the split, so the array length shows
                // whether the bracketed Bluetooth pair and the piped name were present.
                if (subStringArray.Length >= 16)
                {
                    BluetoothID = subStringArray[14];
                    BluetoothProtocol = subStringArray[15];
                }

                if (subStringArray.Length >= 17)
                {
                    FriendlyName = subStringArray[16].Replace("|", "");
                }
            }
            catch (Exception e)
            {
                // Parsing errors are logged rather than thrown, so callers receive a partly filled
                // object.
                CalraTo.LogManager.Trace("Error in Parse, Could not create Dive Computer!\n" + e.Data, CalraTo.LogManager.LOGLEVEL.CRITICAL);
            }
        }

        /// <summary>
        /// Hardware type 0F-0F always maps to English whatever the language field holds. Otherwise
        /// FirmwareLanguage is parsed as a decimal index, so "2" gives Japanese, while "12", a
        /// negative number, null or non-numeric text gives Unspecified.
        /// </summary>
        public string GetFirmwareLangMap()
        {
            int ii = -1;
            if (string.Compare(HardwareType, "0F-0F", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return "English";
            }

            if (int.TryParse(FirmwareLanguage, out ii))
            {
                if (ii >= 0 && ii <= _supportedFirmwareLanguages.Length - 1 )
                {
                    return _supportedFirmwareLanguages[ii];
                }
                else
                {
                    return "Unspecified";
                }
            }
            else
            {
                return "Unspecified";
            }
        }
    }
}
