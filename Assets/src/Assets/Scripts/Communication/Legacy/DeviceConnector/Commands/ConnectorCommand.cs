/*
 * Builds the command objects for the legacy device connector. Static factories on the base class
 * fill DeviceId, the CommandType tag and the fields of each subclass, and the named helpers fix a
 * data ID and payload on top of RDBI, WDBI or Download. Memory addresses, sizes and formats arrive
 * as hex text and are parsed to numbers here, while byte lists stay as strings. The subclasses
 * only add fields and a ToString that renders the command as space-separated hexadecimal text.
 */
using CalraTo;
using Assets.Scripts.Extensions;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Communication.Legacy.DeviceConnector.mobile;
using System;

namespace Assets.Scripts.Communication.Legacy.DeviceConnector.Commands
{
    public class ConnectorCommand
    {
        public enum CommandType
        {
            RDBI,
            WDBI,
            UPLOAD,
            UPLOADCOMPRESSED,
            DOWNLOAD,
            DEVICELIST,
            UDS
        }

        /// <summary>
        /// Every factory targets this device when no deviceId is passed; ToString prints it as
        /// "80".
        /// </summary>
        public const int GATEWAY_DEVICE_ID = 128;
        public const int HANDSET_DEVICE_ID = 1;
        public const string DEFAULT_COMPRESSION_FORMAT = "10";

        public int DeviceId { get; set; }
        /// <summary>
        /// Only this class and its subclasses can set the tag. The factories set it to match the
        /// subclass they create, while an object made directly with new keeps the enum default,
        /// RDBI.
        /// </summary>
        public CommandType Command { get; protected set; }

        /// <summary>
        /// memAddress and memSize are parsed as base-16 text, so "10000000" becomes 0x10000000. A
        /// non-hex string throws FormatException, and more than eight hex digits overflow uint.
        /// </summary>
        public static UploadCommand Upload(string memAddress, string memSize, string filepath, int deviceId = GATEWAY_DEVICE_ID)
        {
            return new UploadCommand
            {
                DeviceId = deviceId,
                Command = CommandType.UPLOAD,
                MemAddress = Convert.ToUInt32(memAddress, 16),
                MemSize = Convert.ToUInt32(memSize, 16),

                FilePath = filepath
            };
        }

        /// <summary>
        /// format is also parsed as hex, so the default "10" becomes 16 before the cast to byte for
        /// Format.
        /// </summary>
        public static UploadCompressedCommand UploadCompressed(string memAddress, string memSize, string filepath,
            string format = DEFAULT_COMPRESSION_FORMAT,
            int deviceId = GATEWAY_DEVICE_ID)
        {
            return new UploadCompressedCommand
            {
                DeviceId = deviceId,
                Command = CommandType.UPLOADCOMPRESSED,
                MemAddress = Convert.ToUInt32(memAddress, 16),
                MemSize = Convert.ToUInt32(memSize, 16),
                FilePath = filepath,
                Format = (byte)Convert.ToUInt32(format, 16)
            };
        }

        public static DownloadCommand Download(string memAddress, string filepath, int deviceId = GATEWAY_DEVICE_ID)
        {
            return new DownloadCommand
            {
                DeviceId = deviceId,
                Command = CommandType.DOWNLOAD,
                MemAddress = Convert.ToUInt32(memAddress, 16),
                FilePath = filepath
            };
        }

        public static RDBICommand RDBI(int dataID, int deviceId = GATEWAY_DEVICE_ID)
        {
            return new RDBICommand
            {
                DeviceId = deviceId,
                Command = CommandType.RDBI,
                DataID = dataID
            };
        }

        public static WDBICommand WDBI(int dataID, string byteList, int deviceId = GATEWAY_DEVICE_ID)
        {
            return new WDBICommand
            {
                DeviceId = deviceId,
                Command = CommandType.WDBI,
                DataID = dataID,
                ByteList = byteList
            };
        }

        public static UDSCommand UDS(string byteList, int deviceId = GATEWAY_DEVICE_ID)
        {
            return new UDSCommand()
            {
                DeviceId = deviceId,
                Command = CommandType.UDS,
                ByteList = byteList
            };
        }

        /// <summary>
        /// Uses the base class itself, since a device-list request carries no payload beyond its
        /// tag and target.
        /// </summary>
        public static ConnectorCommand DeviceList(int deviceId = GATEWAY_DEVICE_ID)
        {
            return new ConnectorCommand
            {
                DeviceId = deviceId,
                Command = CommandType.DEVICELIST
            };
        }

        /// <summary>
        /// Downloads the image file to the address parsed from "10000000", which is 0x10000000.
        /// </summary>
        public static DownloadCommand UpdateStartupImage(string imagePath, int deviceId = GATEWAY_DEVICE_ID)
        {
            return Download("10000000", imagePath, deviceId);
        }

        /// <summary>
        /// These helpers pass fixed decimal data IDs, and the subclass ToString prints them in hex,
        /// so 36882 appears as 9012.
        /// </summary>
        public static WDBICommand RevertStartupImage(int deviceId = GATEWAY_DEVICE_ID)
        {
            return WDBI(36882, "00", deviceId);
        }

        public static WDBICommand GracefulExit(int deviceId = GATEWAY_DEVICE_ID)
        {
            return WDBI(36896, "00", deviceId);
        }

        public static WDBICommand UpdateStartupText(string line1, string line2, int deviceId = GATEWAY_DEVICE_ID)
        {
            // Each line goes through StringToPaddedHexString with length 22, and the two results
            // are joined by one space to form the byte list for data ID 36880.
            var wdbi = DcMessageParser.StringToPaddedHexString(line1, 22) + " " + DcMessageParser.StringToPaddedHexString(line2, 22);
            return WDBI(36880, wdbi, deviceId);
        }

        public static RDBICommand ReadSerialNumber(int deviceId = GATEWAY_DEVICE_ID)
        {
            return RDBI(32784, deviceId);
        }

        public static RDBICommand ReadOemCommand(int deviceId = GATEWAY_DEVICE_ID)
        {
            return RDBI(32865, deviceId);
        }

        public static RDBICommand ReadTime(int deviceId = GATEWAY_DEVICE_ID)
        {
            // Reads the same data ID that SetTime writes.
            return RDBI(36912, deviceId);
        }

        /// <summary>
        /// Writes a local-time Unix timestamp from ToLocalUnixTimeStamp to data ID 36912, while
        /// SetUniversalTimeCoordinated writes the plain Unix timestamp to 36913.
        /// </summary>
        public static WDBICommand SetTime(DateTime dateTime, int deviceId = GATEWAY_DEVICE_ID)
        {
            LogManager.Trace($"ConnectorCommand.SetTime: ToLocalUnixTimeStamp[{dateTime.ToLocalUnixTimeStamp()}]");
            var wdbi = DcMessageParser.SystemTimestampToWdbi(dateTime.ToLocalUnixTimeStamp());
            return WDBI(36912, wdbi, deviceId);
        }

        public static WDBICommand SetUniversalTimeCoordinated(DateTime dateTime, int deviceId = GATEWAY_DEVICE_ID)
        {
            LogManager.Trace($"ConnectorCommand.SetUniversalTimeCoordinated: ToUnixTimeStamp[{dateTime.ToUnixTimeStamp()}]");
            var wdbi = DcMessageParser.SystemTimestampToWdbi(dateTime.ToUnixTimeStamp());
            return WDBI(36913, wdbi, deviceId);
        }

        /// <summary>
        /// Sends the offset in minutes taken from BaseUtcOffset, which leaves out daylight saving;
        /// that flag goes separately through SetDaylightSavings. For example, +05:30 gives 330 and
        /// −03:30 gives −3*60 + −30 = −210. The return type is the base class, so a caller that
        /// needs DataID must cast.
        /// </summary>
        public static ConnectorCommand SetTimeZone(TimeZoneInfo timeZoneInfo, int deviceId = GATEWAY_DEVICE_ID)
        {
            var wdbi = DcMessageParser.SystemTimeZoneToWdbi(timeZoneInfo.BaseUtcOffset.Hours * 60 + timeZoneInfo.BaseUtcOffset.Minutes);
            return WDBI(36914, wdbi, deviceId);
        }

        public static ConnectorCommand SetDaylightSavings(bool isDaylightSavingTime, int deviceId = GATEWAY_DEVICE_ID)
        {
            LogManager.Trace($"ConnectorCommand.SetUniversalTimeCoordinated: isDaylightSavingTime[{isDaylightSavingTime}]");
            // Encodes the flag as 1 or 0 with the same timestamp encoder the time setters use.
            var wdbi = DcMessageParser.SystemTimestampToWdbi(isDaylightSavingTime ? 1 : 0);
            return WDBI(36915, wdbi, deviceId);
        }

        public static RDBICommand CheckStartupImageSupported(int deviceId = GATEWAY_DEVICE_ID)
        {
            return RDBI(36881, deviceId);
        }

        public static RDBICommand CheckIfAiNeedsToBeEnabled(int deviceId = GATEWAY_DEVICE_ID)
        {
            // Reads the data ID that EnableAi writes "00" to.
            return RDBI(36982, deviceId);
        }

        public static WDBICommand EnableAi(int deviceId = GATEWAY_DEVICE_ID)
        {
            return WDBI(36982, "00", deviceId);
        }

        public static ConnectorCommand CheckSpeedBoostSupported(int deviceId = GATEWAY_DEVICE_ID)
        {
            // This is a WDBI write of "1" to data ID 37120, not an RDBI read.
            return WDBI(37120, "1", deviceId);
        }

        /// <summary>
        /// "X2" pads to at least two hex digits, so device 1 prints as "01"; the subclasses use "X"
        /// and print "1".
        /// </summary>
        public override string ToString() { return Command + " " + DeviceId.ToString("X2"); }
    }
}
