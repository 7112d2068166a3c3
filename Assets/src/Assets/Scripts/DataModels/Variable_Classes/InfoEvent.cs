/*
 * Wraps a raw info-event record from a dive computer and exposes fields decoded from its bytes:
 * the event type from byte 1, a timestamp read when the bytes are set, and a CO2 reading decoded
 * elsewhere. A static table maps event-type codes to display names, and unknown codes fall back to
 * a localized abbreviation. The decoded timestamp is stored in a field, so it matches the bytes
 * only when they are changed through SetBytes.
 */
using CoreParserUtilities;
using System;
using System.Collections.Generic;
using Assets.Scripts.Utility;
namespace Assets.Scripts.DataModels.Variable_Classes
{
    public class InfoEvent
    {
        private byte[] _rawBytes;
        /// <summary>
        /// Shared by every instance made with the parameterless constructor; SetBytes keeps the
        /// reference rather than copying, so writing into one such instance's bytes would change
        /// the others.
        /// </summary>
        private static readonly byte[] EmptyBytes = new byte[16];
        public DateTime TimeStamp;

        public InfoEvent()
        {
            SetBytes(EmptyBytes);
        }

        public InfoEvent(byte[] bytes)
        {
            SetBytes(bytes);
        }

        /// <summary>
        /// Reads the 4-byte value at offset 4 as Unix seconds, so the array must hold at least 8
        /// bytes. The .DateTime of the offset has Kind Unspecified, though its clock value is UTC.
        /// </summary>
        public void SetBytes(byte[] bytes)
        {
            _rawBytes = bytes;

            uint unixSeconds = ParsingUtil.ParseQuad(_rawBytes, 4);
            TimeStamp = DateTimeOffset.FromUnixTimeSeconds(unixSeconds).DateTime;
        }

        /// <summary>
        /// The type is read live from byte 1, unlike TimeStamp, which is computed once in SetBytes.
        /// </summary>
        public uint EventType => _rawBytes[1];
        public uint C02ReadingPpMx10 => GasUtil.Co2Event29.ParseCo2ReadingPpMx10(_rawBytes);


        /// <summary>
        /// Keys run from 0x00 to 0x2C with no gaps; any higher code goes to the fallback in
        /// TypeToFriendlyName.
        /// </summary>
        static Dictionary<uint, string> FriendlyNameDictionary = new Dictionary<uint,string>
        {
            {0x00, "Error" },
            {0x01, "Error Ack" },
            {0x02, "Error Clear" },
            {0x03, "AnimalPP02 Calibration" },
            {0x04, "Reset to Defaults" },
            {0x05, "Begin Firmware Update" },
            {0x06, "End Firmware Update*" },
            {0x07, "Time Change" },
            {0x08, "Clear Dive Log*" },
            {0x09, "Set Static Error" },
            {0x0A, "Clear Static Error" },
            {0x0B, "Start Dive" },
            {0x0C, "Deco Conversion Change" },
            {0x0D, "Liability message skipped" },
            {0x0E, "Battery Changed" },
            {0x0F, "Tissues Cleared" },
            {0x10, "Tissues Restored" },
            {0x11, "Auto Turn On" },
            {0x12, "Solenoid Fired*" },
            {0x13, "Gas Edited" },
            {0x14, "Log Already Open" },
            {0x15, "Continuation Dive" },
            {0x16, "Compass Mark" },
            {0x17, "Manually Turn Off" },
            {0x18, "Automatic Turn Off" },
            {0x19, "Wireless AI sensor 0" },
            {0x1A, "Wireless AI sensor 1" },
            {0x1B, "Gas Time Remain(GTR)" },
            {0x1C, "rMS" },
            {0x1D, "CO2 Reading" },
            {0x1E, "O2 Temp Reading" },
            {0x1F, "USER INFO SET" },
            {0x20, "USER INFO ACK" },
            {0x21, "WARNING SET" },
            {0x22, "WARNING CLEAR" },
            {0x23, "WARNING ACK" },
            {0x24, "SYSERROR SET" },
            {0x25, "SYSERROR ACK" },
            {0x26, "Tag Log" },
            {0x27, "Time Zone Change" },
            {0x28, "Daylight Saving Change" },
            {0x29, "Freedive Alert" },
            {0x2A, "Device Mode Change" },
            {0x2B, "Display Fault" },
            {0x2C, "Internal Pressure" }
        };

        /// <summary>
        /// For example, 0x1D returns "CO2 Reading", while 0x2D is not in the table and returns the
        /// localized not-applicable abbreviation.
        /// </summary>
        public static string TypeToFriendlyName(uint eventType)
        {
            if (!FriendlyNameDictionary.ContainsKey(eventType))
                return I2.Loc.ScriptLocalization.dive_computer.not_applicable_abbreviation;
            return FriendlyNameDictionary[eventType];
        }
    }

}
