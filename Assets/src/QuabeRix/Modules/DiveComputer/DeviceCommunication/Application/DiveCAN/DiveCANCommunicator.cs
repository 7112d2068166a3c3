/*
 * Talks to a dive computer over a DiveCAN link by wrapping UDS-style requests. Each public method
 * picks a data identifier or memory address and calls a static DiveCANTransport helper: read by
 * identifier, write by identifier, upload from the device, or download to it. It then converts the
 * returned DiveCANResponse into a DiveComputerResponse. A failed transfer has its error propagated
 * as-is, while a negative reply from the device becomes a failed response with a local error code.
 * The link, target address, command list and time-setting style are fixed by the constructor and
 * shared by every request. Transfer progress goes out through OnProgress, and a link disconnect is
 * raised again as OnDisconnected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DiveCANNetwork.UDS;
using Castle.Core.Internal;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;
using CalraTo;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveCAN.Transport;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.DeviceCommunication.DataLink;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Firmware;
using QuabeRix.Modules.DiveComputer.Controllers;
using Newtonsoft.Json;
using UnityEngine;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN;
using Assets.Scripts.UI.DeviceCommunication;
using Assets.Scripts.Communication.Legacy.DeviceConnector;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveCAN
{
    public class DiveCANCommunicator : IDiveComputerCommunicator
    {
        #region NegativeReplyCodes

        /// <summary>
        /// The three "not supported / negative" codes share the value 1, so a caller cannot tell
        /// them apart by ErrorCode alone, only by ErrorMessage.
        /// </summary>
        private const int RDBI_NOT_SUPPORTED = 0x01;
        private const int WDBI_NOT_SUPPORTED = 0x01;
        private const int NEGATIVE_RESPONSE = 0x01;
        private const int OUT_OF_RANGE = 0x31;
        public const string NEGATIVE_RESPONSE_RETURNED_FROM_DC = "NEGATIVE_RESPONSE_RETURNED_FROM_DC";
        /// <summary>
        /// The link every request is sent over; it is set to null by Dispose, so requests made
        /// after disposal hand a null link to the transport.
        /// </summary>
        private IDiveComputerDataLink _deviceConnection;
        /// <summary>
        /// Node address of the dive computer on the bus, passed as the first argument of every
        /// transport call; it also offsets the model-name identifier in GetModelNameAsync.
        /// </summary>
        private readonly int _targetAddress;

        #endregion

        #region UDSAddresses
        
        //It's the same for Giro, Predator and Perdix AI
        private const uint MANIFEST_ADDRESS = 0xE0000000;
        /// <summary>
        /// 0x600 = 1536 bytes uploaded from MANIFEST_ADDRESS by GetManifestAsync.
        /// </summary>
        private const uint MANIFEST_SIZE = 0x600;

        /// <summary>
        /// 0x20080 = 131200 bytes, the fixed length requested by GetPredatorLogsAsync.
        /// </summary>
        private const uint PREDATOR_LOG_SIZE = 0x20080;
        /// <summary>
        /// Read-by-identifier numbers whose 4-byte replies give the flash start and end addresses
        /// used by the raw-hex reads below.
        /// </summary>
        private const int RDBI_GET_FLASH_ADDRESS_START = 0x90C1;
        private const int RDBI_GET_FLASH_ADDRESS_END = 0x90C2;
        /// <summary>
        /// Added to a flash offset to form the upload address for raw reads, e.g. offset 0x1000
        /// gives 0x70001000.
        /// </summary>
        private const uint READ_RAW_HEX_ADDRESS = 0x70000000;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Chosen once at construction and consulted by SendSetTimeAsync to pick how the clock is
        /// written.
        /// </summary>
        public SetTimeStyle SetTimeStyle { get; }

        /// <summary>
        /// A null supportedCommands list makes SupportsCommand report every command as supported.
        /// </summary>
        public DiveCANCommunicator(IDiveComputerDataLink deviceConnection, List<string> supportedCommands, SetTimeStyle setTimeStyle = SetTimeStyle.NO_TIMEZONE, int targetAddress = 0x80)
        {
            SetTimeStyle = setTimeStyle;
            this._deviceConnection = deviceConnection;
            this._targetAddress = targetAddress;
            this._supportedCommands = supportedCommands;

            // The link's disconnect notification is re-raised as OnDisconnected with a new, empty
            // DisconnectResult; the id the link supplies is not passed on.
            deviceConnection.OnDeviceDisconnected += (sender, id) =>
            {
                OnDisconnected?.Invoke(this, new DisconnectResult());
            };
        }

        #endregion
        /// <summary>
        /// Only a DataLinkKeepAlive link is disposed here; any other link type is just dropped by
        /// clearing the reference.
        /// </summary>
        public void Dispose()
        {
            (_deviceConnection as DataLinkKeepAlive)?.Dispose();
            _deviceConnection = null;
        }

        #region PublicMethods

        /// <summary>
        /// Reads identifier 0x8010 and maps each returned byte directly to the char with the same
        /// code, so bytes 0x41 0x42 give "AB".
        /// </summary>
        public async Task<DiveComputerResponse<string>> GetSerialNumberAsync()
        {
            var rd =
                await DiveCANTransport.SendRDBIAsync(_targetAddress, 0x8010, this._deviceConnection);
            // A transport-level failure keeps the transport's error; a device negative reply is
            // checked separately below because it arrives as a successful transfer.
            if (!rd.Success) return new DiveComputerResponse<string>().PropagateErrorFrom(rd);

            if(rd.NegativeResponse != null)
            {
                return new DiveComputerResponse<string> { Success = false, ErrorCode = RDBI_NOT_SUPPORTED, ErrorMessage = "RDBI not supported" };
            }

            var PartNumber = string.Join("", rd.Response.DataRecords.Select(b => (char)b));
            return new DiveComputerResponse<string>() { Success = true, Data = PartNumber};
        }

        /// <summary>
        /// Returns the raw bytes of identifier 0x8050 as hyphen-separated upper-case hex, e.g.
        /// bytes 0x0A 0x1B become "0A-1B".
        /// </summary>
        public async Task<DiveComputerResponse<string>> GetFWIDCodeAsync()
        {
            var rd =
                await DiveCANTransport.SendRDBIAsync(_targetAddress, 0x8050, this._deviceConnection);
            if (!rd.Success) return new DiveComputerResponse<string>().PropagateErrorFrom(rd);

            if (rd.NegativeResponse != null)
            {
                return new DiveComputerResponse<string> { Success = false, ErrorCode = RDBI_NOT_SUPPORTED, ErrorMessage = "RDBI not supported" };
            }
            
            return new DiveComputerResponse<string>() { Success = true, Data = BitConverter.ToString(rd.Response.DataRecords) };
        }

        /// <summary>
        /// Identifier 0x9076 is the same one SendEnableAiAsync and SendDisableAiAsync write: only a
        /// first byte of 0x5A (the value the disable call writes) reads as disabled.
        /// </summary>
        public async Task<DiveComputerResponse<bool>> GetAIEnabledAsync()
        {
            var rd =
                await DiveCANTransport.SendRDBIAsync(_targetAddress, 0x9076, this._deviceConnection);
            if (!rd.Success) return new DiveComputerResponse<bool>().PropagateErrorFrom(rd);

            if (rd.NegativeResponse != null)
            {
                return new DiveComputerResponse<bool> { Success = false, ErrorCode = RDBI_NOT_SUPPORTED, ErrorMessage = "RDBI not supported" };
            }

            bool enabled = false;
            // An empty reply leaves enabled false; any first byte other than 0x5A, including the
            // 0x00 written by SendEnableAiAsync, gives true.
            if (rd.Response.DataRecords.Length > 0) enabled = !(rd.Response.DataRecords[0] == 0x5A);
            return new DiveComputerResponse<bool>() { Success = true, Data = enabled };
        }

        /// <summary>
        /// Writes 0x01 to identifier 0x9020 with the variant that does not wait for a reply, so the
        /// result is always reported as success.
        /// </summary>
        public async Task<DiveComputerResponse<bool>> SendGracefulDisconnectAsync()
        {
            await DiveCANTransport.SendWDBIWithoutResponseAsync(_targetAddress, 0x9020, new byte[] { 0x01 }, _deviceConnection);
            return new DiveComputerResponse<bool>() { Success = true, Data = true };
        }

        /// <summary>
        /// This method sends the command to download the manifest from the connected divecomputer transport client.
        /// </summary>
        /// <returns>byte[] The downloaded manifest data as binary.</returns>
        public async Task<DiveComputerResponse<byte[]>> GetManifestAsync()
        {
            // Data format 0x00 is passed to the upload, with MANIFEST_SIZE bytes requested from
            // MANIFEST_ADDRESS; the current OnProgress delegate receives transfer progress.
            var x = await DiveCANTransport.UploadAsync(_targetAddress, 0x00, MANIFEST_ADDRESS, MANIFEST_SIZE, this._deviceConnection, OnProgress);

            if (!x.Success) return new DiveComputerResponse<byte[]>().PropagateErrorFrom(x);

            // A negative reply is reported with NEGATIVE_RESPONSE and a fixed message; the
            // device's reply code is not passed on here.
            if(x.NegativeResponse != null)
            {
                return new DiveComputerResponse<byte[]> { Success = false, ErrorCode = NEGATIVE_RESPONSE, ErrorMessage = "Negative Response from dive computer. Check Upload parameters." };
            }

            var resp = new DiveComputerResponse<byte[]>()
            {
                Success = x.Success,
                ErrorCode = x.ErrorCode,
                ErrorMessage = x.ErrorMessage,
                Data = x.Response
            };

            return resp;
        }


        /// <summary>
        /// Downloads a given section of the raw logs store on the dc.
        /// </summary>
        /// <param name="address">The address to begin the logdownload at.</param>
        /// <param name="size">The number of bytes to be downloaded from that address.</param>
        /// <returns>A byte array of length (size) representing the raw data of the dive log.</returns>
        public async Task<DiveComputerResponse<byte[]>> GetSelectivePredatorLogAsync(uint address, uint size)
        {
            // The caller's address is an offset added to this base in GetSelectiveLogAsync, e.g.
            // offset 0x200 reads from 0xC0000200.
            const uint predatorBaseAddress = 0xC000_0000;

            return await GetSelectiveLogAsync(predatorBaseAddress, address, size);
        }
        /// <summary>
        /// Downloads a given section of the raw logs store on the dc.
        /// </summary>
        /// <param name="address">The address to begin the logdownload at.</param>
        /// <param name="size">The number of bytes to be downloaded from that address.</param>
        /// <returns>A byte array of length (size) representing the raw data of the dive log.</returns>
        public async Task<DiveComputerResponse<byte[]>> GetSelectivePNFLogAsync(uint address, uint size)
        {
            // Same offset scheme as the other selective reads, only with a different base: offset
            // 0x200 reads from 0x80000200.
            const uint pnFBaseAddress = 0x8000_0000;

            return await GetSelectiveLogAsync(pnFBaseAddress, address, size);
        }

        /// <summary>
        /// Downloads a given section of the raw logs store on the dc.
        /// </summary>
        /// <param name="address">The address to begin the logdownload at.</param>
        /// <param name="size">The number of bytes to be downloaded from that address.</param>
        /// <returns>A byte array of length (size) representing the raw data of the dive log.</returns>
        public async Task<DiveComputerResponse<byte[]>> GetSelectiveDiagnosticLogAsync(uint address, uint size)
        {
            const uint diagnosticBaseAddress = 0xB000_0000;

            //Diagnostic series only stores a 60 byte file rather than the 300 bytes that the dive information requires.
            return await GetSelectiveLogAsync(diagnosticBaseAddress, address, size * 5);
        }

        /// <summary>
        /// Reads the given RDBI and returns its data as a hex string.
        /// </summary>
        /// <param name="RDBIAddress">The RDBI identifier to read.</param>
        /// <returns></returns>
        public async Task<DiveComputerResponse<string>> RDBIStringAsync(int RDBIAddress)
        {
            // Generic read of any identifier; the result is the hex text of the reply bytes, as in
            // GetFWIDCodeAsync, with the transport's error fields copied through.
            var rd =
                await DiveCANTransport.SendRDBIAsync(this._targetAddress, RDBIAddress, this._deviceConnection);
            if (!rd.Success) return new DiveComputerResponse<string>().PropagateErrorFrom(rd);

            if (rd.NegativeResponse != null)
            {
                return new DiveComputerResponse<string> { Success = false, ErrorCode = RDBI_NOT_SUPPORTED, ErrorMessage = "RDBI not supported" };
            }

            return new DiveComputerResponse<string>() { Success = rd.Success, Data = BitConverter.ToString(rd.Response.DataRecords), ErrorCode = rd.ErrorCode, ErrorMessage = rd.ErrorMessage};
        }
        public async Task<DiveComputerResponse<string>> GetModelNameAsync()
        {
            // The identifier read is 0x8100 plus the target address; with the default target 0x80
            // that is 0x8180.
            var offset = 0x8100;
            var rd =
                await DiveCANTransport.SendRDBIAsync(this._targetAddress, offset + _targetAddress, this._deviceConnection);
            if (!rd.Success) return new DiveComputerResponse<string>().PropagateErrorFrom(rd);

            if (rd.NegativeResponse != null)
            {
                return new DiveComputerResponse<string> { Success = false, ErrorCode = RDBI_NOT_SUPPORTED, ErrorMessage = "RDBI not supported" };
            }

            return new DiveComputerResponse<string>() { Success = rd.Success, Data = "DeviceNameHere", ErrorCode = rd.ErrorCode, ErrorMessage = rd.ErrorMessage };
        }


        /// <summary>
        /// Gets the current version of the firmware on the DC.
        /// </summary>
        /// <returns>An int representing the version.</returns>
        public async Task<DiveComputerResponse<int>> GetCurrentFirmwareVersionAsync()
        {
            // Identifier 0x8011 holds an ASCII version text; this method turns its first
            // space-separated word into an int.
            LogManager.Trace($"Asking for firmware version", LogManager.LOGLEVEL.TERIC);

            var rd =
                await DiveCANTransport.SendRDBIAsync(_targetAddress, 0x8011, this._deviceConnection);
            if (!rd.Success) return new DiveComputerResponse<int>().PropagateErrorFrom(rd);

            if (rd.NegativeResponse != null)
            {
                return new DiveComputerResponse<int> { Success = false, ErrorCode = RDBI_NOT_SUPPORTED, ErrorMessage = "RDBI not supported" };;
            }

            // Replies shorter than three bytes are rejected with error code 5 before any parsing.
            if (rd.Response.DataRecords.Length < 3)
            {
                LogManager.Trace($"Can't extract version from this call: not enough data records.", LogManager.LOGLEVEL.TERIC);
                return new DiveComputerResponse<int>() { Success = false, ErrorCode = 5, ErrorMessage = "Message not long enough to extract version"};
            }

            int version = ExtractVersionNumberFromByte(rd.Response.DataRecords);

            return new DiveComputerResponse<int>() { Success = rd.Success, Data = version, ErrorCode = rd.ErrorCode, ErrorMessage = rd.ErrorMessage };

        }

        /// <summary>
        /// Gets the current version of the firmware on the DC.
        /// </summary>
        /// <returns>A string containing the version string as shown on DC. Ex: "1.0.0.1 Final"</returns>
        public async Task<DiveComputerResponse<string>> GetCurrentFirmwareVersionStringAsync()
        {
            // Same identifier as GetCurrentFirmwareVersionAsync, but the whole ASCII text, suffix
            // included, is returned untouched.
            LogManager.Trace($"Asking for firmware version", LogManager.LOGLEVEL.TERIC);

            var rd =
                await DiveCANTransport.SendRDBIAsync(_targetAddress, 0x8011, this._deviceConnection);

            if (!rd.Success) return new DiveComputerResponse<string>().PropagateErrorFrom(rd);

            if (rd.NegativeResponse != null)
            {
                return new DiveComputerResponse<string> { Success = false, ErrorCode = RDBI_NOT_SUPPORTED, ErrorMessage = "RDBI not supported"};
            }

            if (rd.Response.DataRecords.Length < 3)
            {
                LogManager.Trace($"Can't extract version from this call: not enough data records.", LogManager.LOGLEVEL.TERIC);
                return new DiveComputerResponse<string>() { Success = false, ErrorCode = 5, ErrorMessage = "Message not long enough to extract version" };
            }
            
            return new DiveComputerResponse<string>() { Success = true, Data = Encoding.ASCII.GetString(rd.Response.DataRecords) };
        }

        private int ExtractVersionNumberFromByte(byte[] bytes)
        {
            // Split(' ')[0] always exists, even for text without spaces, so the whole text is
            // passed to the helper in that case.
            return FirmwareHelper.DCFirmwareVersionStringFormatToInt(
                Encoding.ASCII.GetString(bytes)
                .Split(' ')[0]);
        }

        public string ExtractVersionType(byte[] bytes)
        {
            var versionStringList = Encoding.ASCII.GetString(bytes).Split(' ');
            if (versionStringList.Length < 2)
                return "";
            else
                return versionStringList[1];
        }

        /// <summary>
        /// Gets the current language on the DC.
        /// </summary>
        /// <returns>An int representing the language.</returns>
        public async Task<DiveComputerResponse<int>> GetCurrentFirmwareLanguageAsync()
        {
            // The language is the first byte of identifier 0x8012, widened to int.
            var rd =
                await DiveCANTransport.SendRDBIAsync(_targetAddress, 0x8012, this._deviceConnection);
            if (!rd.Success) return new DiveComputerResponse<int>().PropagateErrorFrom(rd);

            if (rd.NegativeResponse != null)
            {
                return new DiveComputerResponse<int> { Success = false, ErrorCode = RDBI_NOT_SUPPORTED, ErrorMessage = "RDBI not supported" };;
            }
            return new DiveComputerResponse<int>() { Success = rd.Success, Data = (int)rd.Response.DataRecords[0], ErrorCode = rd.ErrorCode, ErrorMessage = rd.ErrorMessage };
        }

        /// <summary>
        /// The OEM value is the first byte of the identifier 0x8061 reply.
        /// </summary>
        private static int ProcessOEMType(byte[] bytes)
        {
            return bytes[0];
        }

        public async Task<DiveComputerResponse<int>> GetOEMAsync()
        {
            return await GetDataByRDBI<int>(0x8061, _deviceConnection, ProcessOEMType);
        }

        /// <summary>
        /// Same byte-to-char mapping as the serial number read, so each byte becomes the char of
        /// the same code.
        /// </summary>
        private static string ByteArrayToString(byte[] bytes)
        {
            return string.Join("", bytes.Select(
                x => (char)x));
        }
        
        /// <summary>
        /// The model number is split across two identifiers read one after the other; both reads
        /// are always made, even when the first fails.
        /// </summary>
        public async Task<DiveComputerResponse<string>> GetModelNumberAsciiAsync()
        {
            var part1Address = 0xA15E;
            var part2Address = 0xA15F;
            var part1 = await GetDataByRDBI<string>(part1Address, _deviceConnection, ByteArrayToString);
            var part2 = await GetDataByRDBI<string>(part2Address, _deviceConnection, ByteArrayToString);

            // When both fail, part1's error is the one returned.
            if (!part1.Success || !part2.Success)
                return (!part1.Success) ? part1 : part2;

            // The joined text is returned inside part2's response object, so its success and error
            // fields carry over unchanged.
            part2.Data = part1.Data + part2.Data;
            return part2;
        }

        /// <summary>
        /// The format is taken from the second reply byte, cast to LogSupportedFormat, except that
        /// 0x90 is forced to PredatorLike.
        /// </summary>
        public async Task<DiveComputerResponse<LogSupportedFormat>> GetLogFormatTypeAsync()
        {
            return await GetDataByRDBI(0x8021, _deviceConnection,
                bytes =>
                {
                    var logFormat = (LogSupportedFormat)bytes[1];

                    logFormat = (bytes[1] == 0x90) ? LogSupportedFormat.PredatorLike : logFormat;
                    return logFormat;
                });
        }


        /// <summary>
        /// Shared read-by-identifier helper: the processor runs only when the transfer succeeded
        /// and no negative reply came back, and any exception it throws reaches the caller. The
        /// _deviceConnection parameter hides the field of the same name.
        /// </summary>
        private async Task<DiveComputerResponse<T>> GetDataByRDBI<T>(int rdbiNumber, IDiveComputerDataLink _deviceConnection, Func<byte[], T> dataProcessor)
        {
            var rd =
                await DiveCANTransport.SendRDBIAsync(_targetAddress, rdbiNumber, _deviceConnection);
            if (!rd.Success) return new DiveComputerResponse<T>().PropagateErrorFrom(rd);

            if (rd.NegativeResponse != null)
            {
                return new DiveComputerResponse<T> { Success = false, ErrorCode = RDBI_NOT_SUPPORTED, ErrorMessage = "RDBI not supported" };
            }
            return new DiveComputerResponse<T>() { Success = rd.Success, Data = dataProcessor(rd.Response.DataRecords), ErrorCode = rd.ErrorCode, ErrorMessage = rd.ErrorMessage };
        }


        #endregion

        #region PrivateMethods

        /// <summary>
        /// Common path for the three selective log reads: uploads size bytes from baseAddress +
        /// address using data format 0x10, the value GetPredatorLogsAsync uses when compressed
        /// output is requested.
        /// </summary>
        private async Task<DiveComputerResponse<byte[]>> GetSelectiveLogAsync(uint baseAddress, uint address, uint size)
        {
            var x = await DiveCANTransport.UploadAsync(_targetAddress, 0x10, baseAddress + address,
                size, this._deviceConnection, OnProgress);

            var uploadFailed = !x.Success;
            var nr = x?.NegativeResponse;
            // A missing negative reply counts as code 0, so only a positive reply code takes the
            // failure branch below.
            var negativeReplyCode = nr?.ResponseCode ?? 0; 

            if (uploadFailed) return new DiveComputerResponse<byte[]>().PropagateErrorFrom(x);
            
            if (negativeReplyCode > 0)
            {
                // The device's reply code becomes the ErrorCode, e.g. 0x31 gives ErrorCode 49 and
                // "NEGATIVE_RESPONSE_CODE_49".
                return new DiveComputerResponse<byte[]> { Success = false, ErrorCode = negativeReplyCode, ErrorMessage = $"NEGATIVE_RESPONSE_CODE_{negativeReplyCode}" };
            }

            var resp = new DiveComputerResponse<byte[]>()
            {
                Success = x.Success,
                ErrorCode = x.ErrorCode,
                ErrorMessage = x.ErrorMessage,
                Data = x.Response
            };

            return resp;
        }

        /// <summary>
        /// Retrieves the flash start address of the dive computer.
        /// </summary>
        /// <returns></returns>
        public async Task<DiveComputerResponse<uint>> GetDCFlashStartAddress()
        {
            // BitConverter reads the first four reply bytes in the host's byte order and throws if
            // fewer than four arrive.
            var readAddress = await Get(RDBI_GET_FLASH_ADDRESS_START, _deviceConnection,
                bytes =>
                {
                    return BitConverter.ToUInt32(bytes, 0);
                });

            if (!readAddress.Success)
                return new DiveComputerResponse<uint>().PropagateErrorFrom(readAddress);
            
            // This copies the read's fields into a new response of the same type.
            return new DiveComputerResponse<uint>() { Success = readAddress.Success, Data = readAddress.Data, ErrorCode = readAddress.ErrorCode, ErrorMessage = readAddress.ErrorMessage };
        }

        /// <summary>
        /// Retrieves the flash end address of the dive computer.
        /// </summary>
        /// <returns></returns>
        public async Task<DiveComputerResponse<uint>> GetDCFlashEndAddress()
        {
            // Same four-byte decoding as the start address, using the end-address identifier.
            var readAddress = await Get(RDBI_GET_FLASH_ADDRESS_END, _deviceConnection,
                bytes =>
                {
                    return BitConverter.ToUInt32(bytes, 0);
                });

            if (!readAddress.Success)
                return new DiveComputerResponse<uint>().PropagateErrorFrom(readAddress);
            
            return new DiveComputerResponse<uint>() { Success = readAddress.Success, Data = readAddress.Data, ErrorCode = readAddress.ErrorCode, ErrorMessage = readAddress.ErrorMessage };
        }
        
        /// <summary>
        /// Reads a byte section from DC flash memory.
        /// </summary>
        /// <returns></returns>
        public async Task<DiveComputerResponse<byte[]>> GetDCRawDataHexRangeAsync(uint startAddress, uint endAddress, int dataFormat)
        {
            // The device address is READ_RAW_HEX_ADDRESS plus the start offset, and the length is
            // end minus start, so the byte at endAddress is not counted before rounding.
            uint command = READ_RAW_HEX_ADDRESS + startAddress;
            var totalReadSize = endAddress - startAddress;

            // Round the total read up to 128 byte chunks
            if ((totalReadSize % 128) != 0)
                totalReadSize = totalReadSize + (128 - (totalReadSize % 128));

            var logResult = await DiveCANTransport.UploadAsync(_targetAddress, dataFormat, command, totalReadSize, this._deviceConnection, OnProgress);

            // The message carries the command, start, end and size in hex and decimal, and is used
            // only when the device sends a negative reply.
            var errorMessage = $"FAILED: Command[{command:X2}({command})] Start[{startAddress:X2}({startAddress})] End[{endAddress:X2}({endAddress})] Size[{totalReadSize:X2}({totalReadSize})]";
            
            return HandleResponse(logResult, errorMessage);
        }

        /// <summary>
        /// Reads a single specified dive log from DC flash memory.
        /// </summary>
        /// <returns></returns>
        public async Task<DiveComputerResponse<byte[]>> GetSelectiveDiveLogRawDataHexAsync(uint address, uint size, int dataFormat)
        {
            // The flash start address is read first; if that read fails, nothing is uploaded and
            // its error is returned.
            uint readAddress = 0;

            var start = await Get(RDBI_GET_FLASH_ADDRESS_START, this._deviceConnection, bytes => BitConverter.ToUInt32(bytes, 0));
            // If we can't get the start address, exit
            if (!start.Success)
                return new DiveComputerResponse<byte[]>().PropagateErrorFrom(start);
            
            readAddress = start.Data;

            return await GetSelectiveDiveLogRawDataHexAsyncOneRun(address, readAddress, size, dataFormat);
        }

        /// <summary>
        /// Reads a single specified dive log from DC flash memory.
        /// </summary>
        /// <returns></returns>
        public async Task<DiveComputerResponse<byte[]>> GetSelectiveDiveLogRawDataHexAsyncOneRun(uint address, uint baseAddress, uint size, int dataFormat)
        {
            //if distance divides properly we are good, else, one more...
            var numberOfBlocksWeActuallyNeedToDownload = ((size % 128) == 0) ? size : size + (128 - (size % 128));
            
            // Continuing the example, 384 + 128 + 384 = 896 bytes are requested in one upload.
            var totalReadSize = numberOfBlocksWeActuallyNeedToDownload +
                                //plus 1 header
                                128 +
                                // plus 384 bytes for the Manifest 
                                (384)
                                ;

            baseAddress = 0;
            var startAddress = baseAddress + address;

            var command = READ_RAW_HEX_ADDRESS + startAddress;

            var logResult = await DiveCANTransport.UploadAsync(_targetAddress, dataFormat, command, totalReadSize, this._deviceConnection, OnProgress);

            // Used only for a negative reply; the hex format shows the command and size without
            // padding beyond two digits.
            var errorMessage = $"COMMAND DID NOT WORK. CHECK PARAMS. COMMAND: {command:X2} SIZE: {totalReadSize:X2}";
            return HandleResponse(logResult, errorMessage);
        }

        /// <summary>
        /// Each line is sent as a fixed 22-byte field: shorter text is zero-padded and characters
        /// after the 22nd are dropped.
        /// </summary>
        public async Task<DiveComputerResponse<bool>> SendUpdateStartupTextAsync(string line1, string line2)
        {
            var maxLengthOfStartupText = 22;
            byte[] dataLine1 = new byte[maxLengthOfStartupText];
            byte[] dataLine2 = new byte[maxLengthOfStartupText];    

            for (int i = 0; i < maxLengthOfStartupText; ++i)
            {
                if (i < line1.Length)
                    dataLine1[i] = Convert.ToByte(line1[i]);

                if (i < line2.Length)
                    dataLine2[i] = Convert.ToByte(line2[i]);
            }

            LogManager.Trace($"Sending startup text.", LogManager.LOGLEVEL.TERIC);

            return await SendWDBIAsync(0x9010, dataLine1.Concat(dataLine2).ToArray());
        }

        public async Task<DiveComputerResponse<bool>> SendRevertStartupImageAsync()
        {
            // A single 0x00 byte written to identifier 0x9012.
            return await SendWDBIAsync(0x9012, new byte[] { 0x00 });
        }

        public async Task<DiveComputerResponse<bool>> SendStartupImageAsync(byte[] imageBytes)
        {
            // The image is downloaded to device address 0x10000000 with data format 0x00, and no
            // progress-bar callback is given.
            var x = await DiveCANTransport.DownloadAsync(_targetAddress, 0x00, 0x10000000, imageBytes, this._deviceConnection, OnProgress, null);
            if (!x.Success) return new DiveComputerResponse<bool>().PropagateErrorFrom(x);
            if (x.NegativeResponse != null)
            {
                // 0x18B distinguishes this negative reply from the firmware paths, which use 0x181
                // and 0x186.
                return new DiveComputerResponse<bool> { Success = false, ErrorCode = 0x18B, ErrorMessage = NEGATIVE_RESPONSE_RETURNED_FROM_DC};
            }
            return new DiveComputerResponse<bool> { Success = true, Data = true };
        }

        public void SendFirmwareUpdate(byte[] firmwareBytes, Action<DiveComputerResponse<bool>> callback)
        {
            // Callback-based firmware download to address 0x08000000, the same target as
            // SendFirmwareUpdateAsync; the result arrives through callback, not a return value.
            DiveCANTransporterNonAsyncDCUploader.DownloadToDC(_targetAddress, 0x00, 0x08000000, firmwareBytes,
                this._deviceConnection, OnProgress, response =>
                {
                    SendFirmwareDiveCanResponseCallback(response, callback);
                });
        }

        private static void SendFirmwareDiveCanResponseCallback(DiveCANResponse<bool> response, Action<DiveComputerResponse<bool>> callback)
        {
            // The whole transport response is logged as indented JSON before it is mapped.
            Debug.Log("SendFirmwareDiveCanResponseCallback\n" + response.ToJson(Formatting.Indented));
            // The callback is invoked exactly once per response, by whichever branch applies.
            if (!response.Success)
            {
                callback.Invoke(new DiveComputerResponse<bool>().PropagateErrorFrom(response));
                return;
            }

            if (response.NegativeResponse != null)
            {
                callback.Invoke(new DiveComputerResponse<bool>() { Success = false, ErrorCode = 0x181, ErrorMessage = NEGATIVE_RESPONSE_RETURNED_FROM_DC });
                return;
            }
            
            callback.Invoke(new DiveComputerResponse<bool>() { Success = true, Data = true });
        }

        public async Task<DiveComputerResponse<bool>> IsFirmwareFileIdSupported(byte[] fileFirmwareId)
        {
            // Only a two-byte id is accepted; any other length fails with code 0x01 without
            // contacting the device.
            if (fileFirmwareId.Length != 2)
                return new DiveComputerResponse<bool> { Success = false, ErrorCode = 0x01, ErrorMessage = "WDBI_INVALID_PARAMETERS" };

            // A true result means the device accepted the id written to identifier 0x8051 without
            // a negative reply.
            return await SendWDBIAsync(0x8051, fileFirmwareId);
        }

        /// <summary>
        /// This method will send firmware data to the dive computer.
        /// </summary>
        /// <param name="firmwareBytes">byte[] Firmware Bytes.</param>
        public async Task<UploadFirmwareResult> SendFirmwareUpdateAsync(byte[] firmwareBytes, Action<int, int> progressBar = null)
        {
            // The optional progressBar is handed to the transport alongside the OnProgress event
            // delegate.
            var x = await DiveCANTransport.DownloadAsync(_targetAddress, 0x00, 0x08000000, firmwareBytes, this._deviceConnection, OnProgress, progressBar);
            if (!x.Success) return new UploadFirmwareResult().PropagateErrorFrom(x);
            if (x.NegativeResponse != null)
            {
                return new UploadFirmwareResult
                    { Success = false, ErrorCode = 0x186, ErrorMessage = NEGATIVE_RESPONSE_RETURNED_FROM_DC };
            }
            return new UploadFirmwareResult() { Success = true, Data = true };
        }

        /// <summary>
        /// Sends the speed boost command (likely the same as zip).
        /// </summary>
        /// <returns>A bool indicating if successful.</returns>
        public async Task<DiveComputerResponse<bool>> SendSpeedBoostAsync()
        {
            // The trace is written at WARNING level, above the TERIC level used by the other
            // traces here.
            LogManager.Trace($"Sending SpeedBoost", LogManager.LOGLEVEL.WARNING);
            return await SendWDBIAsync(0x9100, new byte[] { 0x01 });
        }

        /// <summary>
        /// Sets the time on the given divecomputer. Overrides the default connected device method.
        /// </summary>
        /// <param name="dateTime">DateTime object to be wrote to the dc as the new time.</param>
        /// <returns>Bool indicating success.</returns>
        public async Task<DiveComputerResponse<bool>> SendSetTimeAsync(DateTime dateTime)
        {
            // Selects the clock-writing method from the style chosen at construction. The V6 and
            // V7 styles use the UTC path only when the local offset on dateTime is in that
            // version's supported list, and fall back to the legacy write otherwise.
            switch (SetTimeStyle)
            {
                case SetTimeStyle.NOT_SUPPORTED:
                    // Error 402 marks an explicit "not supported" style; 401 is kept for style
                    // values this switch does not know.
                    return new DiveComputerResponse<bool>() { Data = false, Success = false, ErrorCode = 402, ErrorMessage = "Time update unsupported." };
                case SetTimeStyle.NO_TIMEZONE:
                    return await SetTimeLegacy(dateTime);
                case SetTimeStyle.TERIC_V6:
                    if (TericSupportedTimezone.IsThisTimeZoneSupportedv6(TimeZoneInfo.Local.GetUtcOffset(dateTime)))
                        return await SetUTCTime(dateTime);
                    return await SetTimeLegacy(dateTime);
                case SetTimeStyle.TERIC_V7:
                    if (TericSupportedTimezone.IsThisTimeZoneSupportedv7(TimeZoneInfo.Local.GetUtcOffset(dateTime)))
                        return await SetUTCTime(dateTime);
                    return await SetTimeLegacy(dateTime);
                default:
                    return new DiveComputerResponse<bool>() { Data = false, Success = false, ErrorCode = 401, ErrorMessage = "No way to set time."};
            }
        }

        private async Task<DiveComputerResponse<bool>> SetUTCTime(DateTime dateTime)
        {
            // Three writes in a fixed order: UTC seconds to 0x9031, the standard offset to 0x9032,
            // then the daylight-saving flag to 0x9033. The method's result is the response to the
            // last write.
            uint utc = dateTime.ToUnixTimeStamp();
            //Send the sync device time command (this sends the current system time to the DC)
            await SendWDBIAsync(0x9031, getBigEndianBytes(utc));

            //Send the SpecialWindowsTimeZoneInfo (this is the difference between GMT and local time).
            int timeOffset = TimeZoneInfo.Local.BaseUtcOffset.Hours * 60 + TimeZoneInfo.Local.BaseUtcOffset.Minutes;

            // BaseUtcOffset leaves out daylight saving, so it is sent as a separate flag below.
            // For UTC-03:30 both TimeSpan parts are negative, giving -210 minutes, which is sent
            // as FF FF FF 2E.
            await SendWDBIAsync(0x9032, getBigEndianBytes(timeOffset));

            //Send DST if we are not offsetting the time!
            uint dstEnabled = (dateTime.IsDaylightSavingTime()) ? (uint)1 : 0;
            // The flag is 1 when dateTime falls in daylight saving time and 0 otherwise, sent as
            // four big-endian bytes.
            return await SendWDBIAsync(0x9033, getBigEndianBytes(dstEnabled));
        }

        /// <summary>
        /// Produces most-significant-byte-first order whatever the host's order, e.g. 0x12345678
        /// becomes 12 34 56 78.
        /// </summary>
        private byte[] getBigEndianBytes(uint number)
        {
            byte[] numberBytes = BitConverter.GetBytes(number);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(numberBytes);
            return numberBytes;
        }

        /// <summary>
        /// Signed version of the helper above; negative values keep their two's-complement bytes.
        /// </summary>
        private byte[] getBigEndianBytes(int number)
        {
            byte[] numberBytes = BitConverter.GetBytes(number);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(numberBytes);
            return numberBytes;
        }

        /// <summary>
        /// Sends a single local-time seconds value to identifier 0x9030 as four big-endian bytes,
        /// with no separate offset or daylight-saving flag.
        /// </summary>
        private async Task<DiveComputerResponse<bool>> SetTimeLegacy(DateTime dateTime)
        {
            uint numberTimeSeconds = dateTime.ToLocalUnixTimeStamp();
            byte[] numberTimeBytes = BitConverter.GetBytes(numberTimeSeconds);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(numberTimeBytes);

            return await SendWDBIAsync(0x9030, numberTimeBytes);
        }

        /// <summary>
        /// Enables advanced tissue model on the DC.
        /// </summary>
        /// <returns>A bool indicating success.</returns>
        public async Task<DiveComputerResponse<bool>> SendEnableAiAsync()
        {
            // Writing 0x00 makes GetAIEnabledAsync read true afterwards.
            return await SendWDBIAsync(0x9076, new byte[] { 0x00 });
        }

        /// <summary>
        /// Disables advanced tissue model on the DC.
        /// </summary>
        /// <returns>A bool indicating success.</returns>
        public async Task<DiveComputerResponse<bool>> SendDisableAiAsync()
        {
            // 0x5A is the one first byte that GetAIEnabledAsync reads as disabled.
            return await SendWDBIAsync(0x9076, new byte[] { 0x5A });
        }

        public async Task<DiveComputerResponse<bool>> SendUnlockCodeToDiveComputerAsync(byte[] unlockCode)
        {
            // Every failure, a negative reply included, is reported with ErrorCode 0x258, whatever
            // code SendWDBIAsync set.
            var rv = await SendWDBIAsync(UNLOCK_CODE_COMMAND, unlockCode);
            rv.ErrorCode = (!rv.Success) ? 0x258 : rv.ErrorCode;
            return rv;
        }

        public async Task<DiveComputerResponse<uint>> GetUnlockedFeatures()
        {
            // The reply is turned into a uint by ParsingUtil.ParseQuad from byte 0.
            return await GetDataByRDBI(GET_UNLOCKED_FEATURES, _deviceConnection, ProcessBytesToUInt);
        }

        private uint ProcessBytesToUInt(byte[] byteData)
        {
            return ParsingUtil.ParseQuad(byteData, 0);
        }

        public async Task<DiveComputerResponse<bool>> SendClearUnlockCodeToDiveComputerAsync(byte[] clearCode)
        {
            return await SendWDBIAsync(CLEAR_LOCK_COMMAND, clearCode);
        }

        #endregion

        #region UDS Response Handling Extra Methods

        /// <summary>
        /// Shared write helper used by every write that waits for a reply; a negative reply is
        /// reported as code 0x01 with the request service id and reply code in hex in the message.
        /// </summary>
        private async Task<DiveComputerResponse<bool>> SendWDBIAsync(int wdbiId, byte[] data)
        {
            var x = await DiveCANTransport.SendWDBIAsync(_targetAddress, wdbiId, data, this._deviceConnection);
            
            if (!x.Success) return new DiveComputerResponse<bool>().PropagateErrorFrom(x);

            if(x.NegativeResponse != null)
            {
                return new DiveComputerResponse<bool> { Success = false, ErrorCode = 0x01, ErrorMessage = $"Negative Response from dive computer. {x.NegativeResponse.RequestServiceId:X}:{x.NegativeResponse.ResponseCode:X}" };
            }
            
            // Data is always true here, since a negative reply has already returned above.
            return new DiveComputerResponse<bool>() { Success = x.Success, ErrorCode = x.ErrorCode, ErrorMessage = x.ErrorMessage, Data = x.NegativeResponse == null };
        }

        /// <summary>
        /// This method sends the command to download the predator logs from the connected divecomputer connection.
        /// </summary>
        /// <returns>byte[] Downloaded predator data as binary.</returns>
        public async Task<DiveComputerResponse<byte[]>> GetPredatorLogsAsync(bool compressed = true)
        {
            // The compressed flag picks data format 0x10 or 0x00; the start address 0xDD000000 and
            // length are fixed.
            var x = await DiveCANTransport.UploadAsync(_targetAddress, compressed ? 0x10 : 0x00, 0xDD000000,
                PREDATOR_LOG_SIZE, this._deviceConnection, OnProgress);

            if (!x.Success) return new DiveComputerResponse<byte[]>().PropagateErrorFrom(x);

            if(x.NegativeResponse != null)
            {
                // A negative reply is reported with RDBI_NOT_SUPPORTED, value 1, even though this
                // is an upload.
                return new DiveComputerResponse<byte[]> { Success = false, ErrorCode = RDBI_NOT_SUPPORTED, ErrorMessage = "Negative Response from dive computer. Check Upload parameters." };
            }

            var resp = new DiveComputerResponse<byte[]>()
            {
                Success = x.Success,
                ErrorCode = x.ErrorCode,
                ErrorMessage = x.ErrorMessage,
                Data = x.Response
            };

            return resp;
        }

        /// <summary>
        /// Shared response handling for GetDCRawDataHexRangeAsync and GetSelectiveDiveLogRawDataHexAsyncOneRun.
        /// </summary>
        /// <returns></returns>
        private DiveComputerResponse<byte[]> HandleResponse(DiveCANResponse<byte[]> response, string negateveResponseErrorMessage)
        {
            // Same mapping as GetSelectiveLogAsync, except that the caller supplies the text for a
            // negative reply.
            var uploadFailed = !response.Success;
            var nr = response?.NegativeResponse;
            var negativeReplyCode = nr?.ResponseCode ?? 0;

            if (uploadFailed) return new DiveComputerResponse<byte[]>().PropagateErrorFrom(response);
            
            if(negativeReplyCode > 0)
            {
                // The device's reply code becomes the ErrorCode, as in GetSelectiveLogAsync.
                return new DiveComputerResponse<byte[]> { Success = false, ErrorCode = negativeReplyCode, ErrorMessage = negateveResponseErrorMessage };
            }
            
            var resp = new DiveComputerResponse<byte[]>()
            {
                Success = response.Success,
                ErrorCode = response.ErrorCode,
                ErrorMessage = response.ErrorMessage,
                Data = response.Response
            };
            return resp;
        }

        /// <summary>
        /// Behaves the same as GetDataByRDBI: the processor sees only replies that were transferred
        /// and not refused, and its exceptions reach the caller.
        /// </summary>
        private async Task<DiveComputerResponse<T>> Get<T>(int rdbiNumber, IDiveComputerDataLink _deviceConnection, Func<byte[], T> dataProcessor)
        {
            var rd =
                await DiveCANTransport.SendRDBIAsync(_targetAddress, rdbiNumber, _deviceConnection);
            if (!rd.Success) return new DiveComputerResponse<T>().PropagateErrorFrom(rd);

            if (rd.NegativeResponse != null)
            {
                return new DiveComputerResponse<T>
                    { Success = false, ErrorCode = RDBI_NOT_SUPPORTED, ErrorMessage = "RDBI not supported" };
            }
            
            return new DiveComputerResponse<T>() { Success = rd.Success, Data = dataProcessor(rd.Response.DataRecords), ErrorCode = rd.ErrorCode, ErrorMessage = rd.ErrorMessage };
        }
        #endregion

        #region Events
        public event EventHandler<DisconnectResult> OnDisconnected;

        /// <summary>
        /// Passed as a delegate to every upload and download, so only handlers attached before a
        /// transfer starts receive its progress.
        /// </summary>
        public event EventHandler<TransferProgressEventArgs> OnProgress;

        #endregion
        private List<string> _supportedCommands;
        /// <summary>
        /// In hex these identifiers are 0x9095, 0x9096 and 0x9200.
        /// </summary>
        private const int UNLOCK_CODE_COMMAND = 37013;
        private const int GET_UNLOCKED_FEATURES = 37014;
        private const int CLEAR_LOCK_COMMAND = 37376;

        /// <summary>
        /// The check is an exact, case-sensitive match against the list given to the constructor.
        /// </summary>
        public bool SupportsCommand(string nameOfCommand)
        {
            if (_supportedCommands == null)
                return true;
            return _supportedCommands.Contains(nameOfCommand);
        }
    }
}
