/*
 * Turns dive computer log files into parsed dive logs, and supplies the helpers used along that
 * path. A file's extension picks how it is decompressed. Compressed formats go through
 * expandByteRuns, which rebuilds zero runs from a bit stream, and then decompressLog, which cuts
 * the bytes into fixed-length rows and undoes a row-to-row XOR; the result is also written to
 * recent.swlogdata. The bytes then pick a parser, and ParseDecompresssedRawDiveLogs attaches a
 * DiveLogDetails summary to each dive. The 128-byte final record at the end of an uncompressed log
 * gives the log version and product id, file names are both built and parsed back through one
 * bracketed pattern, and a family of message methods map reserved sensor codes to localized text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Communication.Cloud.Users;
using static CalraTo.DateTimeExtensions;
using QuabeRix.Modules.DiveComputer.Legacy.DivingComputer;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using Assets.Scripts.DataModels;
using Assets.Scripts.DataModels.Extensions;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Extensions;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Decider;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Metadata;
using Assets.Scripts.Persistence.LocalCache;
using I2.Loc;
using UnityEngine;
using Assets.Scripts.Utility;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using ArrayList = System.Collections.ArrayList;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Utility
{
    /// <summary>
    /// Every member is static and the class keeps no mutable state; DecompressLog is the one method
    /// here that writes a file directly.
    /// </summary>
    public class DiveLogUtil
    {
        /// <summary>
        /// Rounds to _decPlaces digits after the point by scaling with 10^n, rounding to a whole
        /// number and scaling back. Math.Round sends midpoints to the even neighbour, so 0.125 with
        /// 2 places gives 12.5, then 12, then 0.12. A negative count returns the value unchanged.
        /// </summary>
        public static float Trim_Decimal(float _value, int _decPlaces)
        {
            if (_decPlaces >= 0)
            {
                float tmp = (float)Math.Pow(10, _decPlaces);
                return (float)Math.Round(_value * tmp) / tmp;
            }
            return _value;
        }

        /// <summary>
        ///     Gets the dive computer's log version
        /// </summary>
        /// <param name="logData"></param>
        /// <returns></returns>
        public static int GetLogVersion(byte[] logData)
        {
            // The final record fills the last FINAL_RECORD_LENGTH bytes and opens with a
            // big-endian 16-bit ID. A null array, or one whose ID is not FINAL_RECORD_ID, gives
            // -1. The array is expected to hold at least a whole final record, since the start
            // index would otherwise be negative.
            int fru1Pos = logData == null ? 0 : logData.Length - FINAL_RECORD_LENGTH;
            if (logData == null || Convert.ToUInt32((logData[(fru1Pos)] << 8)
                | (logData[(fru1Pos + 1)])) != FINAL_RECORD_ID)
            {
                return -1;
            }


            // The byte at offset 12 of the final record holds the raw version number.
            int logVer = logData[(fru1Pos + 12)];
            if(logVer == 3)
            {
                // Handle PNFv4 

                int infoevt = logData.Length - FINAL_RECORD_LENGTH - INFO_EVENTS_LENGTH;
                // The info events block sits just before the final record, so its big-endian ID is
                // read at Length - 128 - 2560; finding INFO_EVENT_ID there is what raises a raw
                // version 3 to 4.
                if (Convert.ToUInt32((logData[(infoevt)] << 8)
                    | (logData[(infoevt + 1)])) == INFO_EVENT_ID)
                {
                    logVer = 4;
                }
            }

            return logVer;
        }

        /// <summary>
        ///     Gets the dive computer product id
        /// </summary>
        /// <param name="logData">Uncompressed dive log</param>
        /// <returns>Computer product id</returns>
        public static int GetProduct(byte[] logData)
        {
            // Uses the same final-record check as GetLogVersion; a null or unrecognised array
            // gives -1.
            int fru1Pos = logData == null ? 0 : logData.Length - FINAL_RECORD_LENGTH;
            if (logData == null || Convert.ToUInt32((logData[(fru1Pos)] << 8)
                | (logData[(fru1Pos + 1)])) != FINAL_RECORD_ID)
            {
                return -1;
            }

            // Offset 10 of the final record holds a type byte and offset 13 a product id. A
            // non-zero product id wins outright. Failing that, version 4 or later means product 2,
            // and only after that do the type byte ranges pick 1 or 0. Example: product byte 0,
            // version 3 and type byte 0x45 return 1.
            int typeByte = logData[(fru1Pos + 10)];
            int productId = logData[(fru1Pos + 13)];
            int logVer = GetLogVersion(logData);

            if (productId > 0)
            {
                return productId;
            }

            if (logVer >= 4)
            {
                return 2;
            }

            if((0x40 <= typeByte) && (typeByte <= 0x69))
            {
                return 1; // predator
            }
            if((0x00 <= typeByte) && (typeByte <= 0x19))
            {
                return 0; // petrel
            }
            return -1; // unknown
        }

        /// <summary>
        /// returns a DateTime instance represented by the revieved unix timestamp
        /// </summary>
        /// <param name="unixTime"></param>
        /// <returns>DateTime corresponding to unixTime</returns>
        public static DateTime FromUnixTime(Int64 unixTime)
        {
            // The epoch is built with DateTimeKind.Utc, so every result is marked UTC.
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return epoch.AddSeconds(unixTime);
        }

        [Obsolete("Warning: Dive logs as of PNFv9 already accommodate for timezone, use caution")]
        public static DateTime FromUnixTimeAndTimezone(uint timestamp, int timeZoneOffsetInMinutes, bool dayLightSavings)
        {
            // The offset and the optional extra hour are added to the UTC time, but Add keeps the
            // Kind, so the result still reports DateTimeKind.Utc while holding a shifted
            // wall-clock time. Example: timestamp 0, offset 60 and daylight saving on give a time
            // two hours after the epoch.
            var result = FromUnixTime(timestamp);
            result= result.Add(TimeSpan.FromMinutes(timeZoneOffsetInMinutes));

            //! Daylight savings handling
            if (dayLightSavings)
            {
                result= result.Add(TimeSpan.FromHours(1));
            }

            return result;
        }

        /// <summary>
        /// Gets the standard dive log filename based on the connected device
        /// </summary>
        /// <param name="connectedDevice"></param>
        /// <param name="logNumber"></param>
        /// <param name="startDiveLogTime"></param>
        /// <returns></returns>
        public static string GetDiveLogFileName(DiveComputer connectedDevice, int logNumber, DateTime startDiveLogTime)
        {
            // The device Description serves as the model name, so the Predator check in the string
            // overload depends on that text after trimming.
            return DiveLogUtil.GetDiveLogFileName(connectedDevice.SerialNumber, connectedDevice.Description, logNumber, startDiveLogTime);
        }

        /// <summary>
        /// Gets the diagnostic log filename based on the connected device
        /// </summary>
        /// <param name="connectedDevice"></param>
        /// <param name="logNumber"></param>
        /// <param name="startDiveLogTime"></param>
        /// <returns></returns>
        public static string GetDiagnosticLogFileName(DiveComputer connectedDevice, int logNumber, DateTime startDiveLogTime)
        {
            // Date and time parts are not zero-padded, the same as in the standard name, so
            // filenameDataExtrator can read them back. Unlike that name, Description is not
            // trimmed and the extension is always .swlogzp.diag, which
            // DecompressLogBasedOnFileName classifies by its final diag part.
            string year = startDiveLogTime.Year.ToString();
            string month = startDiveLogTime.Month.ToString();
            string day = startDiveLogTime.Day.ToString();
            string hour = startDiveLogTime.Hour.ToString();
            string minute = startDiveLogTime.Minute.ToString();
            string second = startDiveLogTime.Second.ToString();
            string fileTimestamp = year + "-" + month + "-" + day + " " + hour + "-" + minute + "-" + second;

            // (example: filename = "Predator[44B72B2E]#1 2014-2-24 13-3-23.swlogzp.diag")
            return connectedDevice.Description + "[" + connectedDevice.SerialNumber + "]#" + logNumber + " " + fileTimestamp + ".swlogzp.diag";
        }

        /// <summary>
        /// Gets the standard dive log filename based on the connected device
        /// </summary>
        /// <param name="serialNum">Serial Number of the device. Should be unique</param>
        /// <param name="deviceModel">Name of the device</param>
        /// <param name="logNumber">The dive number. Should not repeat for every log in a device, but can do.</param>
        /// <param name="diveLogTime">The time this log occurred</param>
        /// <returns></returns>
        public static string GetDiveLogFileName(
            string serialNum, string deviceModel, int logNumber, DateTime diveLogTime)
        {
            // Trimming comes first, so trailing spaces in a device description neither break the
            // exact "Predator" comparison nor end up in the name.
            deviceModel = deviceModel.Trim();
            // Only a model named exactly Predator (case-sensitive) gets the legacy compressed
            // extension; every other model gets the selective one. DecompressLogBasedOnFileName
            // later relies on this extension to choose the row length.
            string extension = SELECTIVE_LOG_EXTENSION;
            if (deviceModel == "Predator")
            {
                extension = COMPRESSED_LEGACY_LOG_EXTENSION;
            }

            // Fields are not zero-padded, so a time of 13:03:23 becomes 13-3-23. The result must
            // keep the shape model[serial]#number date time.ext that filenameDataExtrator parses,
            // and serialNum must hold only hex digits for the serial and dive number to be read
            // back.
            string fileTimestamp = String.Format(
                "{0}-{1}-{2} {3}-{4}-{5}",
                diveLogTime.Year, diveLogTime.Month, diveLogTime.Day,
                diveLogTime.Hour, diveLogTime.Minute, diveLogTime.Second
            );

            // (example: filename =  "Predator[44B72B2E]#1 2014-2-24 13-3-23.swlogzp")
            string fileName =
                string.Format("{0}[{1}]#{2} {3}.{4}", deviceModel, serialNum, logNumber, fileTimestamp, extension);
            return fileName;
        }

        /// <summary>
        /// Gets the standard dive log filename based on the connected device
        /// </summary>
        /// <param name="diveLog">A standard dive log class</param>
        /// <returns>A dive log filename</returns>
        public static string GetDiveLogFileName(DiveLog.DataModel.DiveLog diveLog)
        {
            // The dive number arrives as a string and goes through int.Parse, which throws unless
            // it is a plain integer; the header timestamp is read as Unix seconds and becomes a
            // UTC time.
            string serialNum = diveLog.GetSerialString();
            string deviceModel = diveLog.FinalLog.ProductName;

            //! Dive Number
            int logNumber = int.Parse(diveLog.GetDiveNumber());
            DateTime diveLogTime = FromUnixTime(diveLog.DiveLogHeader.Timestamp);

            return GetDiveLogFileName(serialNum, deviceModel, logNumber, diveLogTime);
        }

        /// <summary>
        ///     Decompress predator log uncompressed
        /// </summary>
        /// <param name="compressedLog"></param>
        /// <param name="dataFormat"></param>
        /// <returns></returns>
        public static byte[] DecompressLog(byte[] compressedLog, uint dataFormat)
        {
            // Null and empty input both throw before the format is looked at.
            if (compressedLog == null || compressedLog.Length < 1)
            {
                throw new ArgumentNullException("DecompressLog read in an empty or corrupt file.");
            }

            byte[] decompressedBytes = null;
            // The format picks the row length for delta decoding: 16 bytes for
            // DATA_FORMAT_PREDATOR, 32 for DATA_FORMAT_SELECTIVE. Any other value leaves the
            // result null and writes no file.
            switch (dataFormat)
            {
                case DATA_FORMAT_PREDATOR:
                    decompressedBytes = decompressLog(compressedLog, LEGACY_LOG_DATA_ROW_LENGTH);
                    break;
                case DATA_FORMAT_SELECTIVE:
                    decompressedBytes = decompressLog(compressedLog, SELECTIVE_LOG_DATA_ROW_LENGTH);
                    break;
                default:
                    break;
            }

            if(decompressedBytes != null)
            {
                // Each successful call overwrites recent.swlogdata in the current account's data
                // path, so AccountManager.Instance must be ready before any decompression, and a
                // failed write surfaces as an exception from here.
                var filename = AccountManager.Instance.GetCurrentDataPath() + "/recent.swlogdata";
                File.WriteAllBytes(filename, decompressedBytes);
            }

            return decompressedBytes;
        }

        /// <summary>
        /// Rebuilds a byte stream from a bit stream of tokens. A set flag bit is followed by one
        /// literal byte. A clear flag is followed by a count byte, and that many zero bytes are
        /// appended. A count of 0 ends the stream. Example: tokens 1,0x41 then 0,3 then 0,0 yield
        /// 41 00 00 00.
        /// </summary>
        private static byte[] expandByteRuns(byte[] data)
        {
            List<byte> byteList = new List<byte>();

            BitArray bitData = new BitArray(data);
            bool writePattern;
            int patternLength;
            byte[] decompressedBytes;

            do
            {
                // Each pass reads one token, and its flag bit decides whether a literal or a run
                // follows.
                writePattern = bitData.ReadBit();
                if (writePattern)
                {
                    byteList.Add(bitData.ReadByte());
                }
                else
                {
                    // The mask keeps the count in 0..255, so one token adds at most 255 zeros.
                    patternLength = Convert.ToInt32(bitData.ReadByte() & 0xFF);
                    // A zero count is the end marker, not an empty run; the break leaves the loop
                    // with the bytes gathered so far.
                    if (patternLength == 0)
                    {
                        try {
                            decompressedBytes = byteList.ToArray();
                            break;
                        } catch(Exception e) {
                            LogManager.Trace("DiveLogUtil - expandByteRuns"+" - ERROR: "+e.Message);
                        }
                    }

                    for (int i = 0; i < patternLength; i++)
                    {
                        byteList.Add(0);
                    }
                }
            } while (true);

            return decompressedBytes;
        }

        /// <summary>
        /// Combines two rows byte by byte with XOR, and the output has a's length. A length
        /// mismatch is only logged; decompressLog always passes two rows of rowLength bytes.
        /// </summary>
        private static byte[] xorRows(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
            {
                LogManager.Trace("Illegal Argument to xorDiveRecords", LogManager.LOGLEVEL.ERROR);
            }
            ArrayList byteToReturn = new ArrayList();
            for (int i = 0; i < a.Length; i++)
            {
                // Values are widened to uint and masked, then narrowed back to byte; the XOR of
                // two bytes stays within 0..255, so Convert.ToByte cannot overflow.
                uint s1 = (Convert.ToUInt32(a[i]) & 0xff);
                uint s2 = (Convert.ToUInt32(b[i]) & 0xff);

                uint returnValue = (s1) ^ (s2);
                byteToReturn.Add(returnValue);
            }

            byte[] returnVal = new byte[byteToReturn.Count];
            for (int i = 0; i < byteToReturn.Count; i++)
            {
                returnVal[i] = System.Convert.ToByte(byteToReturn[i]);
            }
            return returnVal;
        }

        /// <summary>
        /// Expands zero runs, cuts the result into rows of rowLength bytes and undoes delta coding.
        /// Row 0 is stored as is, and every later row is stored as its XOR with the decoded row
        /// before it.
        /// </summary>
        private static byte[] decompressLog(byte[] logData, int rowLength)
        {
            LogManager.Trace("-= Decompress Selective =-", LogManager.LOGLEVEL.GENERAL);
            byte[] data = expandByteRuns(logData);
            if (data.Length == 0)
            {
                return new byte[0];
            }

            ArrayList logRows = new ArrayList();

            // Integer division counts only complete rows: 70 bytes with 32-byte rows give 2 rows,
            // and the last 6 bytes are dropped.
            for (int i = 0; i < Convert.ToInt32(data.Length / rowLength); i++) {
                ByteArray ba = new ByteArray (null);
                ba.WriteBytes (data, i * rowLength, rowLength);
                logRows.Add (ba.GetAllByteArrayData());
            }

            ArrayList decompressedRows = new ArrayList();

            if(logRows.Count > 0)
            {
                ByteArray previousRow = new ByteArray((byte[])logRows[0]);
                decompressedRows.Add(previousRow.GetAllByteArrayData());

                // previousRow holds the decoded row, not the stored one, so each output row is the
                // XOR of every stored row up to it. Example with one-byte rows stored as 05, 03,
                // 00: the outputs are 05, 06, 06, so an unchanged row is stored as all zeros.
                for (int i = 1; i < logRows.Count; i++)
                {
                    ByteArray currentRow = new ByteArray((byte[])logRows[i]);
                    byte[] logDataRow = xorRows(previousRow.GetAllByteArrayData(), currentRow.GetAllByteArrayData());

                    ByteArray logRowArray = new ByteArray(logDataRow);
                    decompressedRows.Add(logRowArray.GetAllByteArrayData());

                    previousRow = logRowArray;
                }
            }

            // Decoded rows are joined in order, so the output length is a whole multiple of
            // rowLength.
            ByteArray decompLog = new ByteArray(null);
            for (int i = 0; i < decompressedRows.Count; i++)
            {
                byte[] decompressedLogData = (byte[])decompressedRows[i];
                decompLog.WriteBytes(decompressedLogData);
            }

            return decompLog.GetAllByteArrayData();
        }

        /// <summary>
        /// Maps a SAC value into the integer code space the SAC message methods switch on, by
        /// multiplying by 100 and truncating toward zero: 1.239 becomes 123.
        /// </summary>
        protected static int ReverseEngineerSacMessageCodeInt(float sacValue)
        {
            return (int) (sacValue * 100);
        }

        /// <summary>
        /// Shifts the battery value above bit 11 before combining. Example: battery 15 and pressure
        /// 8190 give 61440 + 4095 = 65535, which is 0xFFFF.
        /// </summary>
        protected static int ReverseEngineerAiSensorMessageCodeInt(int sensorBattery, int sensorPressure)
        {
            return ReverseEngineerAISensorMessageCodeInt_legacy(sensorBattery << 12, sensorPressure);
        }
        /// <summary>
        /// Adds the battery value as given to half the pressure; integer division drops the last
        /// unit of an odd pressure.
        /// </summary>
        protected static int ReverseEngineerAISensorMessageCodeInt_legacy(int sensorBattery, int sensorPressure)
        {
            return (sensorBattery + sensorPressure / 2);
        }

        /// <summary>
        /// True when the combined code is below 65519 (0xFFEF), the lowest value the tank message
        /// methods reserve. The battery argument is added without the shift that
        /// ReverseEngineerAiSensorMessageCodeInt applies.
        /// </summary>
        public static bool AiPressureIsValid(int wAISensorBattery, int wAISensorPressure)
        {
            return ReverseEngineerAISensorMessageCodeInt_legacy(wAISensorBattery, wAISensorPressure) < 
                   65519;
        }

        /// <summary>
        /// Both overloads use the verbose texts; the two-argument form first combines its inputs
        /// with the unshifted legacy formula.
        /// </summary>
        public static string ParseTankMessage(int sensorData)
        {
            return ParseTankMessage_verbose(sensorData);
        }
        public static string ParseTankMessage(int wAISensorBattery, int wAISensorPressure)
        {
            return ParseTankMessage_verbose(wAISensorBattery, wAISensorPressure);
        }

        
        public static string ParseTankMessage_concise(int wAISensorBattery, int wAISensorPressure)
        {
            return ParseTankMessage_concise(ReverseEngineerAISensorMessageCodeInt_legacy(wAISensorBattery, wAISensorPressure));
        }
        /// <summary>
        /// Short texts for the reserved tank codes. 0xFFFE and 0xFFFD share one no-comms text here,
        /// while the verbose form tells them apart, and 0xFFEF to 0xFFFB give the not-applicable
        /// abbreviation. Any other value, 0 included, gives an empty string.
        /// </summary>
        public static string ParseTankMessage_concise(int sensorData)
        {
            switch(sensorData)
            {
                case 0xFFFF:
                    return ScriptLocalization.dive_computer.verbose_ai_is_off;
                case 0xFFFE:
                    return ScriptLocalization.dive_computer.concise_no_comms;
                case 0xFFFD:
                    return ScriptLocalization.dive_computer.concise_no_comms;
                case 0xFFFC:
                    return ScriptLocalization.dive_computer.concise_not_paired;

                case 0xFFEF: // 65519
                case 0xFFF0: // 65520
                case 0xFFF1: // 65521
                case 0xFFF2: // 65522
                case 0xFFF3: // 65523
                case 0xFFF4: // 65524
                case 0xFFF5: // 65525
                case 0xFFF6: // 65526
                case 0xFFF7: // 65527
                case 0xFFF8: // 65528
                case 0xFFF9: // 65529
                case 0xFFFA: // 65530
                case 0xFFFB: // 65531
                    return ScriptLocalization.dive_computer.not_applicable_abbreviation;

                default:
                    return "";
            }
        }

        // Sac Message Parsing
        public static string ParseSacMessage_verbose(float sac)
        {
            return ParseSacMessage_verbose(ReverseEngineerSacMessageCodeInt(sac));
        }
        public static string ParseSacMessage_concise(float sac)
        {
            return ParseSacMessage_concise(ReverseEngineerSacMessageCodeInt(sac));
        }

        // Verbose, Tanks on Home Screen and New Dive Summary 
        public static string ParseTankMessage_verbose(int wAISensorBattery, int wAISensorPressure)
        {
            return ParseTankMessage_verbose(ReverseEngineerAISensorMessageCodeInt_legacy(wAISensorBattery, wAISensorPressure));
        }
        /// <summary>
        /// Unlike the concise form, 0 has its own unavailable text. Apart from that, the reserved
        /// block 0xFFEF to 0xFFFF maps as in the concise form, and every other value gives an empty
        /// string.
        /// </summary>
        public static string ParseTankMessage_verbose(int sensorData)
        {
            if (sensorData == 0)
            {
                return ScriptLocalization.dive_computer.verbose_unavailable_sensor_data; // Not AI Equipped
            }
            if (sensorData == 0xFFFF)
            {
                return ScriptLocalization.dive_computer.verbose_ai_is_off;
            }
            else if (sensorData == 0xFFFE)
            {
                return ScriptLocalization.dive_computer.verbose_no_comms_seconds_90;
            }
            else if (sensorData == 0xFFFD)
            {
                return ScriptLocalization.dive_computer.verbose_no_comms_seconds_30;
            } 
            else if (sensorData == 0xFFFC)
            {
                return ScriptLocalization.dive_computer.verbose_transmitter_not_paired;
            }
            else if (sensorData == 0xFFEF) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            else if (sensorData == 0xFFF0) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            else if (sensorData == 0xFFF1) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            else if (sensorData == 0xFFF2) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            else if (sensorData == 0xFFF3) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            else if (sensorData == 0xFFF4) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            else if (sensorData == 0xFFF5) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            else if (sensorData == 0xFFF6) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            else if (sensorData == 0xFFF7) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            else if (sensorData == 0xFFF8) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            else if (sensorData == 0xFFF9) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            else if (sensorData == 0xFFFA) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            else if (sensorData == 0xFFFB) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; }
            return "";
        }
        public static string ParseGasTimeMessage(int sensorData)
        {
            return ParseGasTimeMessage_verbose(sensorData);
        }
        /// <summary>
        /// Gas time codes fit in one byte. 251 to 255 each have a specific short text, 239 to 250
        /// give the not-applicable abbreviation, and any other value gives an empty string.
        /// </summary>
        public static string ParseGasTimeMessage_concise(int sensorData)
        {
            switch(sensorData)
            {
                case 255:
                    return ScriptLocalization.dive_computer.concise_not_paired; // Orphan
                case 254:
                    return ScriptLocalization.dive_computer.concise_no_comms;
                case 253:
                    return ScriptLocalization.dive_computer.concise_na_in_mode;
                case 252:
                    return ScriptLocalization.dive_computer.concise_na_deco;
                case 251:
                    return ScriptLocalization.dive_computer.concise_no_tank_size;

                case 239: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 240: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 241: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 242: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 243: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 244: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 245: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 246: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 247: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 248: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 249: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 250: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                default:
                    return "";
            }
        }
        /// <summary>
        /// Uses the same code table as ParseGasTimeMessage_concise with longer texts;
        /// ParseGasTimeMessage routes here.
        /// </summary>
        public static string ParseGasTimeMessage_verbose(int sensorData)
        {
            switch (sensorData)
            {
                case 255:
                    return ScriptLocalization.dive_computer.verbose_not_paired;
                case 254:
                    return ScriptLocalization.dive_computer.verbose_no_communication;
                case 253:
                    return ScriptLocalization.dive_computer.verbose_na_in_current_mode;
                case 252:
                    return ScriptLocalization.dive_computer.verbose_na_because_of_deco;
                case 251:
                    return ScriptLocalization.dive_computer.verbose_tank_size_not_set_up;

                case 239: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 240: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 241: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 242: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 243: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 244: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 245: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 246: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 247: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 248: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 249: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                case 250: return ScriptLocalization.dive_computer.not_applicable_abbreviation;
                default:
                    return "";
            }
        }

        public static string PressureText(float psiPressure)
        {
            // The negated comparison also catches NaN, since any comparison with NaN is false; so
            // NaN, -1 and anything lower all give the abbreviation.
            if (!(psiPressure > -1))
                return ScriptLocalization.dive_computer.not_applicable_abbreviation;

            // The converted value is printed with the invariant culture, so the decimal separator
            // is a dot whatever the device locale.
            float ConvertedTankPressure = UnitConverter.ConvertTankUnits(psiPressure);
            return ConvertedTankPressure.ToString(CultureInfo.InvariantCulture);
        }
        
        public static string GetTankTitleText(string defaultTitle, string userTankName, bool tankIsDcSupplied)
        {
            // The user's name is shown only for a tank the dive computer supplies, and only when
            // the name is non-empty; otherwise the default title is used, and a null default
            // becomes an empty string.
            if (tankIsDcSupplied && !string.IsNullOrEmpty(userTankName))
            {
                return userTankName ?? "";
            }
            return defaultTitle ?? "";
        }

        public static string ParseSacMessage(int sensorData)
        {
            return ParseSacMessage_verbose(sensorData);
        }

        /// <summary>
        /// SAC codes use a different reserved block from tank codes. 0xFFF7 to 0xFFFF have specific
        /// texts and 0xFFF0 to 0xFFF6 the not-applicable abbreviation; 0xFFEF is not reserved here
        /// and gives an empty string like any other value.
        /// </summary>
        public static string ParseSacMessage_concise(int sensorData)
        {
            switch(sensorData)
            {
                case 0xFFFF: // 65535
                    return ScriptLocalization.dive_computer.verbose_ai_is_off;
                case 0xFFFE: // 65534
                    return ScriptLocalization.dive_computer.concise_no_comms;
                case 0xFFFD: // 65533
                    return ScriptLocalization.dive_computer.concise_na_in_mode;
                case 0xFFFC: // 65532
                    return ScriptLocalization.dive_computer.concise_not_paired;
                case 0xFFFB: // 65531
                    return ScriptLocalization.dive_computer.verbose_bad_setup;
                case 0xFFFA: // 65530
                    return ScriptLocalization.dive_computer.verbose_not_diving;
                case 0xFFF9: // 65529
                    return ScriptLocalization.dive_computer.concise_wait_for_init;
                case 0xFFF8: // 65528
                    return ScriptLocalization.dive_computer.verbose_sac_too_low;
                case 0xFFF7: // 65527
                    return ScriptLocalization.dive_computer.concise_gta_sac_off;

                case 0xFFF0: // 65520
                case 0xFFF1: // 65521
                case 0xFFF2: // 65522
                case 0xFFF3: // 65523
                case 0xFFF4: // 65524
                case 0xFFF5: // 65525
                case 0xFFF6: // 65526
                    return ScriptLocalization.dive_computer.not_applicable_abbreviation;

                default:
                    return "";
            }
        }
        // Verbose, Tanks at 0xF000 and higher, SAC
        public static string ParseSacMessage_verbose(int sensorData)
        {
            if (sensorData == 0xFFFF) { return ScriptLocalization.dive_computer.verbose_ai_is_off; } // 65535 == 0xFFFF
            if (sensorData == 0xFFFE) { return ScriptLocalization.dive_computer.verbose_no_comms_seconds_90; } // 65534 == 0xFFFE
            if (sensorData == 0xFFFD) { return ScriptLocalization.dive_computer.verbose_na_in_current_mode; } // 65533 == 0xFFFD
            if (sensorData == 0xFFFC) { return ScriptLocalization.dive_computer.verbose_transmitter_not_paired; } // 65532 == 0xFFFC
            if (sensorData == 0xFFFB) { return ScriptLocalization.dive_computer.verbose_bad_setup; } // 65531 == 0xFFFB
            if (sensorData == 0xFFFA) { return ScriptLocalization.dive_computer.verbose_not_diving; } // 65530 == 0xFFFA
            if (sensorData == 0xFFF9) { return ScriptLocalization.dive_computer.verbose_waiting_for_initial_data; } // 65529 == 0xFFF9
            if (sensorData == 0xFFF8) { return ScriptLocalization.dive_computer.verbose_sac_too_low; } // 65528 == 0xFFF8
            if (sensorData == 0xFFF7) { return ScriptLocalization.dive_computer.verbose_gtr_sac_off; } // 65527 == 0xFFF7
            if (sensorData >= 0xFFF0 && sensorData <= 0xFFF6) { return ScriptLocalization.dive_computer.not_applicable_abbreviation; } // 65520 - 65526

            return "";
        }

        // Surface Intervals
        public static string ParseGf99Message(int gf99)
        {
            // Only 255 is reserved; any other GF99 value returns an empty string.
            if (gf99 == 255)
            {
                return ScriptLocalization.dive_computer.on_gassing; // "On Gassing";
            }
            return "";
        }
        // end of Message Parsing

        public static bool[] getErrorCodes(byte[] logData, uint offset)
        {
            return new bool[0];
        }

        /// <summary>
        /// Determines whether [is selective dive] [the specified log data].
        /// </summary>
        /// <param name="logData">The log data.</param>
        /// <returns><c>true</c> if [is selective dive] [the specified log data]; otherwise, <c>false</c>.</returns>
        public static bool isSelectiveDive(byte[] logData)
        {
            // Product 2 is never treated as selective, whatever its size. Any other log is
            // selective unless its length equals TOTAL_LOG_DATA_LENGTH exactly, and that includes
            // one for which GetProduct gave -1.
            int product = GetProduct(logData);
            if(product == 2)
            {
                return false;
            }

            return logData.Length != TOTAL_LOG_DATA_LENGTH;
        }

        /// <summary>
        /// Has seven capture groups: the model with its opening bracket, the hex serial, the ]#
        /// separator, the dive number, the date, the time and the rest. Regex.Split with capture
        /// groups returns the text before the match, each group, then the text after. For a name
        /// that matches as a whole both ends are empty, which gives 9 elements: index 2 is the
        /// serial, 4 the dive number, 5 the date and 6 the time. A name that does not match comes
        /// back as a single element.
        /// </summary>
        private static readonly string filenameDataExtrator = @"(.*\[)([0123456789AaBbCcDdEeFf]*)(]#)([0-9]*) ([0-9]*-[0-9]*-[0-9]*) ([0-9]*-[0-9]*-[0-9]*)(.*)";

        /// <summary>
        /// Gets the dive number from a filename formated following:
        /// $"{ computerModel }[{ serialNumber }]#{ diveLogNumber } { UTC }.swlog"
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>The dive number if the filename is formatted correctly, or 0</returns>
        public static uint GetDiveNumberFromFilename(string filename)
        {
            // Null or empty names, and names that do not fit the pattern, give 0. The number group
            // may be empty or too large for uint, and then uint.Parse throws.
            if (string.IsNullOrEmpty(filename))
            {
                return 0;
            }

            string[] filenameSplit = Regex.Split(filename, filenameDataExtrator);
            if (filenameSplit.Length == 9)
            {
                string numberString = filenameSplit[4];
                return uint.Parse(numberString);
            }

            return 0;
        }

        /// <summary>
        /// SerialNumberFromFileName
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static uint GetSerialNumberFromFileName(string filename)
        {
            // The serial group is read as hexadecimal, so "1A2B" gives 6699. Either letter case is
            // accepted, and more than eight hex digits overflow uint and throw.
            if (string.IsNullOrEmpty(filename))
            {
                return 0;
            }

            string[] filenameSplit = Regex.Split(filename, filenameDataExtrator);
            if (filenameSplit.Length == 9)
            {
                return Convert.ToUInt32(filenameSplit[2], 16);
            }

            return 0;
        }

        /// <summary>
        /// DiveDateTimeFromFilename
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static DateTime GetDiveDateTimeFromFilename(string filename)
        {
            // A non-matching name gives DateTime.MinValue. The unpadded date and time groups are
            // split on '-' and read in year-month-day and hour-minute-second order, and
            // out-of-range fields make the DateTime constructor throw. The result is marked UTC to
            // match FromUnixTime, which GetDiveLogFileName(DiveLog) uses to build the name.
            string[] filenameSplit = Regex.Split(filename, filenameDataExtrator);
            if (filenameSplit.Length != 9)
            {
                return DateTime.MinValue;
            }

            string[] dateString = filenameSplit[5].Split('-');
            string[] timeString = filenameSplit[6].Split('-');
            int year = int.Parse(dateString[0]);
            int month = int.Parse(dateString[1]);
            int day = int.Parse(dateString[2]);
            int hour = int.Parse(timeString[0]);
            int min = int.Parse(timeString[1]);
            int sec = int.Parse(timeString[2]);
            return new DateTime(year, month, day, hour, min, sec, DateTimeKind.Utc);
        }

        /// <summary>
        /// DiveUnixTimestampFromFilename
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static uint GetDiveUnixTimestampFromFilename(string filename)
        {
            // Relies on GetDiveDateTimeFromFilename, so a non-matching name passes
            // DateTime.MinValue into the conversion instead of failing.
            DateTime diveDateTime = GetDiveDateTimeFromFilename(filename);
            return diveDateTime.ToUnixTimeStamp();
        }

        public static byte[] DecompressLogBasedOnFileName(string filename)
        {
            // The whole file is read into memory before the extension is checked. The extension is
            // compared without its dot and case-sensitively, so .SWLOGZ falls to the error branch.
            // swlogz and swlogzp are decompressed, and so also copied to recent.swlogdata, while
            // swlogdata and diag come back exactly as read.
            var fileContents = File.ReadAllBytes(filename);

            var extension = Path.GetExtension(filename).Substring(1);
            switch (extension)
            {
                case COMPRESSED_LEGACY_LOG_EXTENSION:
                    return DecompressLog(fileContents, DATA_FORMAT_PREDATOR);
                case SELECTIVE_LOG_EXTENSION:
                    return DecompressLog(fileContents, DATA_FORMAT_SELECTIVE);
                case UNCOMPRESSED_LEGACY_LOG_EXTENSION:
                case DIAGNOSTIC_LOG_EXTENSION:
                    return fileContents;
                default: throw new ArgumentException(
                    "Expected a file with an extension matching one of: " +
                    $"{COMPRESSED_LEGACY_LOG_EXTENSION} {SELECTIVE_LOG_EXTENSION} {UNCOMPRESSED_LEGACY_LOG_EXTENSION} " +
                    $"but got{extension}"
                );
            }
        }

        public static List<DiveLog.DataModel.DiveLog> ParseDecompresssedRawDiveLogs(
            RawDiveLog rawDiveLog,
            string relativeFileName,
            DateTime? currentTime = null
        ) {
            // The decider inspects the bytes to choose a parser, which may return several dives
            // from one raw log; each dive then gets the file name and a DiveLogDetails summary.
            var parser = RawDiveLogParserDecider.Decide(rawDiveLog.DiveLogBytes);
            var parsedDiveLogs = parser.GetDiveLogs(rawDiveLog);

            List<DiveLog.DataModel.DiveLog> decorated = new List<DiveLog.DataModel.DiveLog>();
            foreach (var diveLog in parsedDiveLogs) {
                var diveNumber = Convert.ToInt32 (diveLog.DiveLogHeader.DiveNumber);
                diveLog.FileName = relativeFileName;

                DiveLogDetails details = new DiveLogDetails(diveLog.DiveID)
                { FileName = relativeFileName };
                // A non-zero header unit system marks the footer depth as feet, and it is
                // converted to meters; with 0 it is stored as read.
                details.Depth = diveLog.DiveLogHeader.DepthUnitSystem != 0
                            ? UnitConverter.FeetToMeters(diveLog.DiveLogFooter.MaxDiveDepth).ToString()
                            : diveLog.DiveLogFooter.MaxDiveDepth.ToString();
                // A positive converted number is used; zero or negative falls back to the header
                // value's own ToString.
                details.DiveNumber = new XMLNode(
                                diveNumber > 0 ?
                                diveNumber.ToString() :
                                diveLog.DiveLogHeader.DiveNumber.ToString()
                    );
                // The serial is written in uppercase hex without padding, so 0x0A1B becomes "A1B".
                details.SerialNumber = string.Format(HEX_FORMAT_STRING, diveLog.GetSerialNumber());
                // currentTime lets a caller fix the main timestamp; without it, the current UTC
                // time with milliseconds removed is used.
                details.UpdateMainTimestamp(
                        currentTime ?? DateTime.UtcNow.RemoveMs()
                    );
                details.DiveDate = FromUnixTime(diveLog.DiveLogHeader.Timestamp);
                details.DiveLengthTime = diveLog.DiveLogFooter.DiveTimeInSeconds.ToString();

                // The parser's objects are updated in place, and the same instances are returned.
                diveLog.DiveLogDetails = details;
                decorated.Add(diveLog);
            }
            return decorated;
        }

        public static List<DiveLog.DataModel.DiveLog> ParseDiveLogFileBasedOnFilename(string filePath) {
            if(string.IsNullOrEmpty(filePath)) {
                throw new ArgumentNullException(
                    "filePath",
                    "I can't parse a log based on its file name if the filename is null or empty :/"
                );
            }

            // Only the last path segment, split on the platform separator, becomes the name stored
            // in metadata and on each dive; the full path is still used to read the file.
            var filename = filePath.Split(Path.DirectorySeparatorChar).Last();
            var decompressedBytes = DecompressLogBasedOnFileName(filePath);

            // The discriminator's verdict feeds the metadata, tagged with the current database
            // version and an empty ID. The parser is chosen again from the same bytes inside
            // ParseDecompresssedRawDiveLogs.
            var parserDecider = RawDiveLogDescriminator.WhatKindIsThis(decompressedBytes);
            var metaData = MetadataFactory.MakeMetaData(
                parserDecider,
                filename,
                DataService.CURRENT_DB_VERSION, // Now is now
                "" // Don't have the IDs :/
            );
            return ParseDecompresssedRawDiveLogs(
                new RawDiveLog () { MetaData = metaData, DiveLogBytes = decompressedBytes },
                filename
            );
        }

        public static List<DiveLogSample> GetDisplayableSamples(
            DiveLog.DataModel.DiveLog diveLog, List<DiveLogSample> samples) {
            // Only samples without raw bytes are kept. The expected count is computed from those
            // and capped at the full sample count, and Take also stops at the end of the filtered
            // list, so the result exceeds neither.
            var rowsWithoutRawBytes = samples.Where(record => record.RawBytes == null).ToList();
            int sampleCount = diveLog.GetExpectedNumberOfDiveSamples(rowsWithoutRawBytes);
            if (samples.Count() < sampleCount)
            {
                sampleCount = samples.Count();
            }

            return rowsWithoutRawBytes.Take(sampleCount).ToList();
        }

        public static int GetLastRecordWithDepth(List<DiveLogSample> samples) {
            // Walks back from the end and returns the index of the last sample deeper than zero.
            // Index 0 is never tested, so a list whose only depth is at index 0, or with no depth
            // at all, returns the last index; an empty list returns -1. Example: depths 0, 5, 3,
            // 0, 0 give 2.
            int lastRecord = samples.Count - 1;
            for (int e = lastRecord; e > 0; e--) {
                if (samples [e].Depth > 0.0f) {
                    return e;
                }
            }
            return lastRecord;
        }
        #region Constants
        // Log Data Format

        public const uint DATA_FORMAT_PREDATOR = 16;
        /// <summary>
        /// Format codes accepted by DecompressLog; DecompressLogBasedOnFileName picks one of them
        /// from the extension.
        /// </summary>
        public const uint DATA_FORMAT_SELECTIVE = 48;

        public const string HEX_FORMAT_STRING = "{0:X}";

        /// <summary>
        /// Extensions are stored without the leading dot, because they are compared against
        /// Path.GetExtension(...).Substring(1).
        /// </summary>
        public const string MANIFEST_EXTENSION = "swman";
        public const string SELECTIVE_LOG_EXTENSION = "swlogzp";
        public const string COMPRESSED_LEGACY_LOG_EXTENSION = "swlogz";
        public const string UNCOMPRESSED_LEGACY_LOG_EXTENSION = "swlogdata";
        public const string DIAGNOSTIC_LOG_EXTENSION = "diag";

        // Data Format
        private const int LEGACY_LOG_DATA_ROW_LENGTH = 16;
        /// <summary>
        /// Selective rows are twice the legacy row length and go with DATA_FORMAT_SELECTIVE in
        /// DecompressLog.
        /// </summary>
        private const int SELECTIVE_LOG_DATA_ROW_LENGTH = 32;

        /// <summary>
        /// expandByteRuns tests the flag bit directly rather than through these names.
        /// </summary>
        private const bool ZEROS = false;                 // False = DATA_ZERO_RUN;
        private const bool NORM = true;                   // True  = DATA_NORMAL;

        /// <summary>
        /// These describe the tail of an uncompressed log. The final record is its last 128 bytes;
        /// in version 4 logs the info events block sits just before it, and each of the two starts
        /// with one of the 16-bit IDs below.
        /// </summary>
        private const Int32 FINAL_RECORD_LENGTH = 128;
        private const Int32 INFO_EVENTS_LENGTH = 2560; // PNFv4 info logging
        private const UInt32 FINAL_RECORD_ID = 0xFFFD;
        private const UInt32 INFO_EVENT_ID = 0xFFFC;
        private const UInt32 ERROR_CODES_SIZE = 64;

        /// <summary>
        /// isSelectiveDive treats a log of exactly this length as non-selective.
        /// </summary>
        public const uint TOTAL_LOG_DATA_LENGTH = 131200;

        #endregion
    }
}
