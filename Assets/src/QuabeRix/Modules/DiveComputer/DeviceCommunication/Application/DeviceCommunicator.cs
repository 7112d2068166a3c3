/*
 * Builds a dive computer communicator over a data link that uses protocol 1, and defines the small
 * holder and result types used around it. Construct first makes a temporary communicator with the
 * full command list. It uses that communicator to learn the model name, either from the broadcast
 * name or from a firmware ID query, and to read the firmware version. It may then wrap the link in
 * a keep-alive layer. Last, it builds the communicator it returns, whose command list and
 * time-setting style depend on the model. The log callback lives in a static field, so concurrent
 * calls share whichever callback was stored last.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareData;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveCAN;
using Assets.Scripts.Communication.DeviceCommunication.DataLink;
using QuabeRix.Modules.DiveComputer.Legacy;
using CalraTo;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Application
{
    public class ConnectedDevice
    {
        public IDiveComputerCommunicator DiveComputerCommunicator { get; set; }
        public int ConnectionType { get; set; }
    }

    public class ConnectedOneTimeDevice : IConnectedDevice
    {
        public string DeviceId { get; set; }
        public int ConnectionType { get; set; }
        public int ConnectionProtocol { get; set; }
        public string BroadcastName { get; set; }
        public IDiveComputerCommunicator Communicator { get; set; }
    }

    /// <summary>
    /// Generic reply envelope that carries a payload, a success flag and error details; the three
    /// static codes are shared constants for comparison against ErrorCode.
    /// </summary>
    public class DiveComputerResponse<T> : IResponseDTO
    {
        public static readonly int ERROR_UNSUPPORTED_COMMAND = 4097;
        public static readonly int OUT_OF_RANGE = 49;
        public static readonly int FATAL_ERROR = 73;
        
        public T Data { get; set; }
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class DisconnectResult
    {
    }
    
    public static class DiveComputerCommunicatorFactory
    {
        private static Action<string> _logAction;

        public static async Task<IDiveComputerCommunicator> Construct(int connectionProtocol, string broadcastName, IDiveComputerDataLink deviceConnection, Action<string> logAction)
        {
            // Each call replaces the callback stored by the previous call.
            _logAction = logAction;
            
            _logAction(string.Format("Construct({0},{1}, logAction)", connectionProtocol, deviceConnection.ToJson()));

            // The yield happens before the protocol check, so even an unsupported protocol is
            // reported only after it.
            await new WaitForUpdate();
            
            if (connectionProtocol != 1)
            {
                throw new ArgumentOutOfRangeException("connectionProtocol");
            }

            // Temporary communicator with the full command list, used only for the model and
            // firmware queries below; it is not the one returned.
            DiveCANCommunicator diveCanCommunicator = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.FullCommandList, SetTimeStyle.NO_TIMEZONE, 128);
            
            string modelName = string.IsNullOrEmpty(broadcastName) ? "Shearwater Device" : broadcastName;
            bool hasBroadcastName = !string.IsNullOrEmpty(broadcastName);
            // The firmware ID lookup runs when there is no broadcast name, or when the name equals
            // the single value compared here, because that name's firmware ID may belong to
            // several models; in both cases the lookup result overwrites modelName.
            bool fwidCouldMatchMultipleModels = broadcastName == "Perdix";
            if (!hasBroadcastName | fwidCouldMatchMultipleModels)
            {
                modelName = await GetModelNameByFirmwareId(diveCanCommunicator);
            }
            
            // The firmware version is read even when the model came from the broadcast name. Its
            // Data feeds both the keep-alive check and the time-style choice, and Success is not
            // checked first.
            var firmwareVersionResult = await diveCanCommunicator.GetCurrentFirmwareVersionAsync();
                        
            if (RequiresKeepAliveByModelName(modelName, firmwareVersionResult.Data))
            {
                // Reassigning deviceConnection means the returned communicator is built over the
                // keep-alive layer, while the temporary one keeps the raw link.
                deviceConnection = new DataLinkKeepAlive(deviceConnection);
            }
            
            return CreateDeviceCommunicator(modelName, deviceConnection, firmwareVersionResult.Data);
        }

        /// <summary>
        /// Waits one second, then requests the firmware ID. After a failure it retries up to three
        /// times, waiting one second after each retry, so there are at most four requests. Error
        /// code 10 after the last attempt throws. Any other failure falls back to a fixed default
        /// ID, so a model name is always produced. For example, a first failure followed by a
        /// success stops the loop with attempt equal to 1.
        /// </summary>
        private static async Task<string> GetModelNameByFirmwareId(DiveCANCommunicator communicator)
        {
            string fwidCode;

            await new WaitForSeconds(1);
            DiveComputerResponse<string> fwidResult = await communicator.GetFWIDCodeAsync();
            int attempt = 0;
            while (!fwidResult.Success && attempt < 3)
            {
                attempt++;
                fwidResult = await communicator.GetFWIDCodeAsync();
                await new WaitForSeconds(1);
            }

            if (!fwidResult.Success)
            {
                LogManager.Trace("FWIDCode not successfully retrieved: " + fwidResult.ErrorMessage, LogManager.LOGLEVEL.ERROR);

                if (fwidResult.ErrorCode == 10)
                {
                    throw new Exception("Could not communicate with dive computer over DiveCAN :(");
                }

                fwidCode = "02-02";
            }
            else
            {
                LogManager.Trace("FWIDCode successfully retrieved!: " + fwidResult.Data, LogManager.LOGLEVEL.DEBUG);
                fwidCode = fwidResult.Data;
            }

            return fwidCode.GetModelNameFromFWID();
        }

        /// <summary>
        /// Replaceable lookup from model name to firmware data. The default returns a new empty
        /// FirmwareDataInfo, and callers can assign another delegate. A null result means no
        /// keep-alive.
        /// </summary>
        public static Func<string, FirmwareDataInfo> RetrieveFirmwareDataFromModelName = (modelName) => new FirmwareDataInfo();

        /// <summary>
        /// True only when the model's data sets a positive threshold and the firmware version is
        /// below it. For example, with a threshold of 50, version 42 gives true and version 50
        /// gives false; a threshold of 0 disables the wrapper.
        /// </summary>
        private static bool RequiresKeepAliveByModelName(string modelName, int fwVerAsDec)
        {
            FirmwareDataInfo dataInfo = RetrieveFirmwareDataFromModelName(modelName);
            if (dataInfo == null)
            {
                return false;
            }
            return dataInfo.FWVerSupportsKeepAliveLT > 0 
                   && fwVerAsDec < dataInfo.FWVerSupportsKeepAliveLT;
        }
        
        /// <summary>
        /// Maps the model name to the command list and time-setting style of the returned
        /// communicator, and every branch passes 128 as the last argument. Names that match no case
        /// fall to the default, which uses the full command list and no time-setting support.
        /// </summary>
        private static DiveCANCommunicator CreateDeviceCommunicator(string modelProduct, IDiveComputerDataLink deviceConnection, int firmwareVersion)
        {
            DiveCANCommunicator dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.PredatorSupportedCommandsList, SetTimeStyle.NOT_SUPPORTED, 128);

            switch (modelProduct)
            {
                case "Predator":
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.PredatorSupportedCommandsList, SetTimeStyle.NOT_SUPPORTED, 128);
                    break;
                case "Petrel":
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.PetrelSupportedCommandsList, SetTimeStyle.NO_TIMEZONE, 128);
                    break;
                case "Petrel 2":
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.Petrel2SupportedCommandsList, SetTimeStyle.NO_TIMEZONE, 128);
                    break;
                case "Petrel 3":
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.Petrel3SupportedCommandsList, SetTimeStyle.NO_TIMEZONE, 128);
                    break;
                case "Perdix":
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.PerdixSupportedCommandsList, SetTimeStyle.NO_TIMEZONE, 128);
                    break;
                case "Perdix AI":
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.PerdixAISupportedCommandsList, SetTimeStyle.NO_TIMEZONE, 128);
                    break;
                case "Perdix 2":
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.Perdix2SupportedCommandsList, SetTimeStyle.NO_TIMEZONE, 128);
                    break;
                case "NERD":
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.NERDSupportedCommandsList, SetTimeStyle.NO_TIMEZONE, 128);
                    break;
                case "NERD 2":
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.NERD2SupportedCommandsList, SetTimeStyle.NO_TIMEZONE, 128);
                    break;
                case "Teric":
                    // Only this branch and the next-to-last one choose the time style from the
                    // firmware version; the others use fixed styles.
                    SetTimeStyle timeStyle = GetTimeStyle("Teric", firmwareVersion);
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.TericSupportedCommandsList, timeStyle, 128);
                    break;
                case "Peregrine":
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.PeregrineSupportedCommandsList, SetTimeStyle.NO_TIMEZONE, 128);
                    break;
                case "Peregrine TX":
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.PeregrineSupportedCommandsList, SetTimeStyle.NO_TIMEZONE, 128);
                    break;
                case "Tern":
                    SetTimeStyle tSetTimeStyle = GetTimeStyle("Teric", firmwareVersion);
                    List<string> tSupportedCommandsList = SupportedCommandsByDC.TernSupportedCommandsList;
                    dataSerializer = new DiveCANCommunicator(deviceConnection, tSupportedCommandsList, tSetTimeStyle, 128);
                    break;
                default:
                    dataSerializer = new DiveCANCommunicator(deviceConnection, SupportedCommandsByDC.FullCommandList, SetTimeStyle.NOT_SUPPORTED, 128);
                    break;
            }

            return dataSerializer;
        }

        /// <summary>
        /// Returns NOT_SUPPORTED for any model other than the one string it checks. For that model,
        /// versions below 6 give NO_TIMEZONE, exactly 6 gives the first version-specific style, and
        /// 7 or higher give the second; for example, version 9 gives the second style.
        /// </summary>
        public static SetTimeStyle GetTimeStyle(string model, int fwVersion)
        {
            SetTimeStyle setTimeStyle = SetTimeStyle.NOT_SUPPORTED;

            if (model != "Teric")
            {
                return setTimeStyle;
            }

            setTimeStyle = SetTimeStyle.NO_TIMEZONE;
            
            if (fwVersion == 6)
            {
                setTimeStyle = SetTimeStyle.TERIC_V6;
            }

            // Separate ifs rather than else-if, but the ranges do not overlap, so at most one of
            // them applies.
            if (fwVersion >= 7)
            {
                setTimeStyle = SetTimeStyle.TERIC_V7;
            }

            return setTimeStyle;
        }
    }
}
