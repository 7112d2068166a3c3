/*
 * Supports mock Bluetooth dive computers: protocol names become integer codes, codes are checked
 * for compatibility with a scan type, and mock devices are deserialized from JSON scripts. The
 * script paths are relative, so they resolve against the process working directory, and a missing
 * file makes File.ReadAllText throw.
 */
using System.Collections.Generic;
using System.IO;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.Mock;
using CalraTo;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers
{
    
    
    public static class MockHelpers
    {
        /// <summary>
        /// Matching ignores case, so "btle" gives 2, "Classic" 1 and "Dual" 3; null or any other
        /// text gives 0.
        /// </summary>
        public static int StringProtocolToInt(string bluetoothProtocol) {
			if (string.Equals(bluetoothProtocol, "BTLE", System.StringComparison.OrdinalIgnoreCase)) {
				return 2;
			}
			if (string.Equals(bluetoothProtocol, "Classic", System.StringComparison.OrdinalIgnoreCase))
			{
				return 1;
			}
			if (string.Equals(bluetoothProtocol, "Dual", System.StringComparison.OrdinalIgnoreCase))
			{
				return 3;
			}			
			return 0;
        }

        /// <summary>
        /// Zero on either side never matches, equal codes match, scan type 3 or 4 accepts any
        /// nonzero device, and device code 3 accepts any nonzero scan. Example: device 1 with scan
        /// 2 fails every check and returns false, while device 2 with scan 4 returns true.
        /// </summary>
        public static bool AreCompatibleBtProtocols(int diveComputerProtocol, int scanType) 
        {
			if (diveComputerProtocol == 0 || scanType == 0) {
				return false;
			}
			if (diveComputerProtocol == scanType) {
				return true;
			}
			if (scanType == 4 || scanType == 3) {
				return true;
			}
			if (diveComputerProtocol == 3) {
				return true;
			}
			return false;
        }


        #region mock strings

        public static List<MockDiveComputer> GetMockComputers()
        {
            // The separator comes from the running platform, so the same relative paths work on
            // either slash convention.
            string sep = Path.DirectorySeparatorChar.ToString();
            // Every file is read and parsed before the list is returned; if any one file is
            // missing, the call throws and no list comes back.
            return new List<MockDiveComputer>
                {
                    File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}pursuit.json").FromJson<MockDiveComputer>()
                    , File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}predator.json").FromJson<MockDiveComputer>()
                    , File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}petrel.json").FromJson<MockDiveComputer>()
                    , File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}petrel2.json").FromJson<MockDiveComputer>()
                    , File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}nerd.json").FromJson<MockDiveComputer>()
                    , File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}perdix.json").FromJson<MockDiveComputer>()
                    , File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}perdixai.json").FromJson<MockDiveComputer>()
                    , File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}nerd2.json").FromJson<MockDiveComputer>()
                    , File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}teric_dc.json").FromJson<MockDiveComputer>()
                    , File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}teric_aobt.json").FromJson<MockDiveComputer>()
                    , File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}unknown.json").FromJson<MockDiveComputer>()
                    , File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}peregrine.json").FromJson<MockDiveComputer>()
                };
        }

        /// <summary>
        /// Parses the same teric_aobt script that GetMockComputers also loads, but as its own
        /// single-item list.
        /// </summary>
        public static List<MockDiveComputer> GetBondedMockComputers()
        {
            string sep = Path.DirectorySeparatorChar.ToString();
            return new List<MockDiveComputer>
            {
                  File.ReadAllText($"TestData{sep}MockDiveComputerScripts{sep}teric_aobt.json").FromJson<MockDiveComputer>()
            };
        }
        #endregion
    }
}
