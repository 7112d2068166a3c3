/*
 * Support routines for storing a connected dive computer. The first maps the log format a device
 * reports to the format the app should upload. It upgrades Predator to PredatorLike only for a
 * fixed list of model names and returns every other input unchanged. The second asks the device
 * for its serial number up to five times and parses the reply as hexadecimal. Neither routine
 * keeps any state apart from the static model list.
 */
using QuabeRix.Modules.DiveComputer.Controllers;
using CalraTo;
using System;
using System.Linq;
using System.Threading.Tasks;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using Assets.Scripts.UI.DeviceCommunication;
using ConnectedOneTimeDevice = QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.ConnectedOneTimeDevice;

namespace QuabeRix.Modules.DiveComputer.Bluetooth
{
    public static class BluetoothPredatorFWSupportFunctions
    {
        //Our beta firmware versions all can support these settings, this will need to be reviewed with every new release
        // BLE Firmware needs no alteration
        static string[] DCModelsThatSupportPredatorLike = {
            "NERD", "NERD 2", "Perdix", "Petrel" , "Petrel 2"
        };

        /// <summary>
        /// The model match is an exact, case-sensitive Contains. For example, Predator with
        /// "Perdix" becomes PredatorLike. Predator with "perdix", or any other format with any
        /// model, comes back as it was passed in.
        /// </summary>
        public static LogSupportedFormat ReturnValidUploadType(LogSupportedFormat typeData, string deviceModelName)
        {
            LogSupportedFormat retVal = typeData;

            if (typeData == LogSupportedFormat.Predator)
            {
                //check for model support file v2

                if (DCModelsThatSupportPredatorLike.Contains(deviceModelName))
                {
                    retVal = LogSupportedFormat.PredatorLike;
                }
            }

            return retVal;
        }

        public static async Task<uint> GetSerialNumberWithRetriesAsync(ConnectedOneTimeDevice device)
        {
            int attempts = 0;
            DiveComputerResponse<string> serialNumber = new DiveComputerResponse<string>()
            {
                Success = false
            };
            // Stays 0 if all five requests fail or if the reply cannot be parsed, so 0 is the
            // result in both cases.
            uint sn = 0;
            // The postfix increment tests 0 through 4 before counting up. That allows at most five
            // requests, and the log shows attempts numbered 1 to 5.
            while (!serialNumber.Success && attempts++ < 5)
            {
                LogManager.Trace($"StoreDiveComputer: Attempting to get serial number. Attempt[{attempts}]", LogManager.LOGLEVEL.TRACE);
                serialNumber = await device.Communicator.GetSerialNumberAsync();
                if (!serialNumber.Success)
                {
                    LogManager.Trace("StoreDiveComputer: Serial number result " + serialNumber.ToJson(Newtonsoft.Json.Formatting.Indented), LogManager.LOGLEVEL.TRACE);
                    // Goes straight back to the loop test, so a failed response uses up one
                    // attempt without any parsing.
                    continue;
                }

                string serialNumberString = serialNumber.Data;
                try
                {
                    // Parses the reply as hexadecimal, so "1A2B" gives 6699. A "0x" prefix, or a
                    // value above FFFFFFFF, throws and is caught below.
                    sn = uint.Parse(serialNumberString, System.Globalization.NumberStyles.HexNumber);
                    LogManager.Trace($"StoreDiveComputer: Serial number [{sn}]", LogManager.LOGLEVEL.TRACE);
                }
                catch (Exception)
                {
                    // Success is already true here, so the loop ends without another request and
                    // returns 0.
                    LogManager.Trace($"StoredDiveComputerController.GetSerialNumberWithRetriesAsync: Could not convert string [" + serialNumberString + "]", LogManager.LOGLEVEL.TRACE);
                }
            }

            return sn;
        }
    }
}
