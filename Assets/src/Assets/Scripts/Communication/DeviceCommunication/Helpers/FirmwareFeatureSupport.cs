using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN;
using System.Collections.Generic;

namespace Assets.Scripts.Communication.DeviceCommunication.Helpers
{
    public static class FirmwareFeatureSupport
    {
        /// <summary>
        /// Petrel and Petrel 2 both map to 3. Ids 0-11 are the ones SupportsAI switches on.
        /// </summary>
        public static Dictionary<string, int> ProductNameToIdMap = new Dictionary<string, int>()
        {
            ["GF"] = 0,
            ["NERD 2"] = 7,
            ["NERD"] = 4,
            ["Perdix AI"] = 6,
            ["Perdix"] = 5,
            ["Petrel"] = 3,
            ["Petrel 2"] = 3,
            ["Predator"] = 2,
            ["Pursuit"] = 1,
            ["Teric"] = 8,
            ["Peregrine"] = 9,
            ["Perdix 2"] = 11,
            ["Petrel 3"] = 10
        };

        public static Dictionary<string, int> MinimumFWVersionKeepAlive = new Dictionary<string, int>()
        {
            {"NERD", 113},
            {"Petrel", 113},
            {"Perdix", 101},
            {"Petrel 2", 101}
        };

        // This is the minimum firmware that supports updating time from the phone
        public static Dictionary<string, int> FWVersionSupportsAutoUpdateTime = new Dictionary<string, int>()
        {
            { "NERD", 5 }, // 5 is correct
            { "Teric", int.MaxValue }, // This is definitive for Teric and Peregrine, there won't be another version that supports
            { "Predator", 5 }, // 5 is correct
            { "Peregrine", int.MaxValue }, // This is definitive for Teric and Peregrine, there won't be another version that supports
        };

        // This is the minimum firmware that supports selective dive log download
        public static Dictionary<string, int> FWVersionSupportsSelectiveDiveLog = new Dictionary<string, int>()
        {
            { "00-00", int.MaxValue }, // This is a GF logger. Will never support this. Use int.MaxValue for this reason
            { "01-01", int.MaxValue }, // This is a Pursuit logger. Will never support this. Use int.MaxValue for this reason
            { "02-02", int.MaxValue }, // This is a Predator logger. Will never support this. Use int.MaxValue for this reason
            { "xx-xx", int.MaxValue },
            { "04-04", 10 }, // This is a NERD logger.
            { "0B-0B", 10 }, // This is a \ Petrel 2 logger.
            { "09-09", 10 }  // This is a Petrel logger.
        };

        /// <summary>
        /// Product ids that are not listed, including -1 for an unknown model name, count as
        /// supporting AI.
        /// </summary>
        public static bool SupportsAI(int productId)
        {
            switch (productId)
            {
                case 0:  // GF
                case 1:  // Pursuit
                case 2:  // Predator
                case 3:  // Petrel
                case 4:  // NERD
                case 9:  // Peregrine
                    return false;
                case 5: // Perdix
                case 6: // Perdix AI
                case 7: // NERD 2
                case 8: // Teric
                case 10: // Quasar
                case 11: // Perdix 2
                    return true;
                default:
                    return true; // Future products wont have this issue
            }

        }

        /// <summary>
        /// Only Teric has a time style. Version 6 and 7 and above pick their own styles; any other
        /// version falls back to NO_TIMEZONE.
        /// </summary>
        public static SetTimeStyle GetTimeStyle(string model, int fwVersion)
        {
            var timeStyle = SetTimeStyle.NOT_SUPPORTED;
            if (model == "Teric")
            {
                timeStyle = SetTimeStyle.NO_TIMEZONE;

                if (fwVersion == 6)
                {
                    timeStyle = SetTimeStyle.TERIC_V6;
                }

                if (fwVersion >= 7)
                {
                    timeStyle = SetTimeStyle.TERIC_V7;
                }
            }
            return timeStyle;
        }

        /// <summary>
        /// Any fwid not listed, including null, is treated as supported.
        /// </summary>
        public static bool IsSelectiveDiveLogSupported(string fwid)
        {
            switch (fwid)
            {
                case "00-00":
                    return false; // This is a GF logger. Will never support this.
                case "01-01":
                    return false; // This is a Pursuit logger. Will never support this.
                case "02-02":
                    return false; // This is a Predator logger. Will never support this.
                case "xx-xx":
                    return false; // This is a Original Object Generator. Will never support this.
                case "04-04":
                    return true; // This is a NERD logger.
                case "0B-0B":
                    return true; // This is a Petrel 2 logger.
                case "09-09":
                    return true; // This is a Petrel logger.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Unlisted hardware ids default to supported, so a new id that lacks the feature has to be
        /// added here as false.
        /// </summary>
        public static bool IsTankPressureSupported(string fwid)
        {
            switch (fwid)
            {
                case "00-00": // GF
                    return false;
                case "01-01": // Pursuit
                    return false;
                case "02-02": // Predator
                    return false;
                case "xx-xx": // Pursuit
                    return false;
                case "04-04": // NERD
                    return false;
                case "0B-0B": // Petrel 2
                    return false;
                case "09-09": // Petrel
                    return false;
                case "05-05": // Perdix
                    return false;
                case "08-08": // Perdix AI
                    return false;
                case "08-A5":
                case "08-A0":
                    return false; // Star Box Range has two firmware targets, a logger-transmitter mode and bootloader. Star Box hardware uses a bluetooth transmitter that don't support the feature
                case "0A-0A": // Teric
                    return false;
                case "06-06": // NERD 2 earlier hardware 0.0 and 0.1
                    return false;
                case "15-12": // Have not added support at start of project
                    return false;
                case "16-13": // Have not added support at start of project
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Allow-list: only the ids listed here return true, and every other id returns false.
        /// </summary>
        public static bool IsAiEnableSupported(string fwid)
        {
            switch (fwid)
            {
                case "0D-0D":
                case "0C-21":
                case "0C-22":
                case "72-2C":
                case "7C-21":
                case "7C-2D":
                case "7C-22":
                case "BB-0C":
                case "BB-0D":
                case "7A-2B":
                case "8D-6C":
                case "0E-0D":
                case "0E-0E":
                case "0E-21":
                case "0E-A0":
                case "0E-22":
                case "0E-A2":
                case "7E-2E":
                case "7E-21":
                case "7E-2A":
                case "7E-2D":
                case "7E-22":
                case "7E-A2":
                case "0F-0F":
                case "10-10":
                case "0F-10":
                case "1F-0F":
                case "1F-0A":
                case "1F-10":
                case "1F-1A":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 30 means unlisted models need firmware above 29, which agrees with the default branch of
        /// IsAutoUpdateTimeSupported.
        /// </summary>
        public static int GetMinimumFWVersionAutoUpdateTimeSupportedFromModelName(string modelName)
        {
            if (FWVersionSupportsAutoUpdateTime.ContainsKey(modelName))
            {
                return FWVersionSupportsAutoUpdateTime[modelName];
            }

            return 30; // Big number that will never be reached with other models
        }

        public static bool IsAutoUpdateTimeSupported(string fwid, int fwVersion)
        {
            switch (fwid)
            {
                case "00-00": // GF
                    return false;
                case "01-01": // Pursuit
                    return false;
                case "02-02": // Predator
                    return false;
                case "xx-xx": // xx
                    return false;
                case "0F-0F": // Petrel 3
                case "10-10":
                case "0F-10":
                case "1F-0F":
                case "1F-0A":
                case "1F-10":
                case "1F-1A":
                    return false;
                case "06-06": // NERD 2
                case "0A-0A": // Teric
                    return fwVersion > 4;
                case "15-12": // Have not added support at start of project
                case "16-13": // Have not added support at start of project
                    return true;
                default:
                    // Negative versions pass as well as versions above 29.
                    return fwVersion > 29 || fwVersion < 0;
            }
        }

        /// <summary>
        /// 0 means no firmware version needs a keep-alive for models not in the table.
        /// </summary>
        public static int GetMinimumFWVersionKeepAlive(string modelName)
        {
            if (MinimumFWVersionKeepAlive.ContainsKey(modelName))
            {
                return MinimumFWVersionKeepAlive[modelName];
            }
            return 0; // all under this number will receive a keepalive when connected
        }

        /// <summary>
        /// These cutoffs repeat MinimumFWVersionKeepAlive: below 113, or 100 and lower (under 101),
        /// so both need to change together.
        /// </summary>
        public static bool RequiresKeepAlive(string modelName, int fwVersion)
        {
            switch (modelName)
            {
                case "Petrel":
                case "NERD":
                    return (fwVersion < 113);
                case "Petrel 2":
                case "Perdix":
                    return (fwVersion <= 100);
                case "Pursuit":
                case "Predator":
                case "Perdix AI":
                case "NERD 2":
                case "Teric":
                case "Peregrine":
                default:
                    return false;
            }
        }

        public static bool IsUpdateUTCSupported(string fwid)
        {
            // returns false if this product doesn't support overwriting the playback clock.
            // Only three logger families support this, as per the prerequisite command list flag.
            switch (fwid)
            {
                case "0F-0F":
                case "10-10":
                case "0F-10":
                case "1F-0F":
                case "1F-0A":
                case "1F-10":
                case "1F-1A":
                    return true;
                default:
                    return false;
            }
        }

        /*
         * Returns whether the target device supports the Startup Image and Text
         */
        public static bool IsUpdateStartupImageSupported(string fwid)
        {
            // Same defaults-to-true pattern as tank pressure: every hardware id without the
            // feature needs an explicit false here.
            switch (fwid)
            {
                case "00-00": // GF
                    return false;
                case "01-01": // Pursuit
                    return false;
                case "02-02": // Predator
                    return false;
                case "xx-xx": // Pursuit
                    return false;
                case "04-04": // NERD
                    return false;
                case "0B-0B": // Petrel 2
                    return false;
                case "09-09": // Petrel
                    return false;
                case "05-05": // Perdix
                    return false;
                case "08-08": // Perdix AI
                    return false;
                case "08-38": // Star Box Range has two firmware targets, a logger-transmitter mode and bootloader. Star Box hardware uses a bluetooth transmitter that don't support the feature
                case "88-38":
                    return false;
                case "08-A5":
                case "08-A0":
                case "78-28":
                    return false;
                case "78-A2": // bootloader
                    return false;
                case "7B-2C": // bootloader
                    return false;
                case "0A-0A": // Teric
                    return false;
                case "06-06": // NERD 2 earlier hardware 0.0 and 0.1
                    return false;
                case "0F-0F": // Petrel 3
                case "10-10":
                case "0F-10":
                case "1F-0F":
                case "1F-0A":
                case "1F-10":
                case "1F-1A":
                    return false;
                default:
                    return true;
            }
        }

        /*
        * Returns whether the target device supports the Startup Image and Text
        */
        public static bool IsUpdateStartupTextSupported(string fwid)
        {
            switch (fwid)
            {
                case "0F-0F": // Petrel 3
                case "10-10":
                case "0F-10":
                case "1F-0F":
                case "1F-0A":
                case "1F-10":
                case "1F-1A":
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns -1 for an unknown name; matching is exact and case-sensitive.
        /// </summary>
        public static int GetProductIdFromModelName(string modelName)
        {
            if (!ProductNameToIdMap.ContainsKey(modelName))
                return -1;

            return ProductNameToIdMap[modelName];
        }

        /// <summary>
        /// These group numbers are not the product ids in ProductNameToIdMap; for example GF is 1
        /// here but 0 there. -1 means an unknown hardware id.
        /// </summary>
        public static int GetProductFromHardwareType(string hardwareType)
        {
            switch (hardwareType)
            {
                case "00-00": // GF 
                    return 1;
                case "01-01": // Pursuit
                case "02-02":
                case "xx-xx":
                    return 2;
                case "04-04": // NERD
                case "0B-0B": // Petrel 2
                case "09-09": // Petrel
                    return 3;
                case "05-05": // Perdix
                case "08-08": // Perdix \ Star Box Range logger-transmitter mode
                case "08-A5": // Perdix bootloader
                case "08-A0": // Perdix \ Star Box Range both have two firmware targets, a logger-transmitter mode and bootloader
                case "78-28": // Perdix bootloader
                case "78-A2": // Perdix bootloader
                case "7B-2C": // Perdix bootloader
                    return 3;
                case "06-06": // NERD 2
                case "0A-0A": // Teric
                    return 4;
                case "0C-0C":
                case "0C-0D": // Bootloader
                case "07-07":
                    return 5;
                case "0D-0D":
                case "0C-21":
                case "0C-22":
                case "72-2C": // Bootloader
                case "7C-21":
                case "7C-2D": // Bootloader
                case "7C-22":
                case "BB-0C": // Bootloader
                case "BB-0D": // Bootloader
                case "7A-2B": // Bootloader
                case "8D-6C": // Bootloader
                    return 6;
                case "0E-0D":
                case "0E-0E":
                case "0E-21":
                case "0E-A0": // Bootloader
                case "0E-22":
                case "0E-A2": // Bootloader
                case "7E-2E":
                case "7E-21":
                case "7E-2A": // Bootloader
                case "7E-2D": // Bootloader
                case "7E-22":
                case "7E-A2": // Bootloader
                    return 7;
                case "0F-0F": // Petrel 3
                case "10-10":
                case "0F-10":
                case "1F-0F":
                case "1F-0A":
                case "1F-10":
                case "1F-1A":
                    return 8;
                case "15-12":
                case "16-13":
                    return 9;
                case "C4-07": // Peregrine
                case "01-C2": // Peggy 1
                case "71-C2": // Peggy 1 (bootloader)
                    return 11;
                case "B4-07": // Quasar
                case "03-33": // Mille (Quasar Midnight)
                case "33-C3": // Mille (Quasar Midnight) bootloader
                    return 10;
                default:
                    return -1;

            }

        }

    }
}
