/*
 * Reads a whole firmware file and returns two of its bytes as hyphen-separated hex such as
 * "0A-1B".
 */
using System;
using System.IO;
using System.Linq;

namespace QuabeRix.Modules.DiveComputer.Firmware.Util
{
    public static class FirmwareAESUtil
    {
        public static string GetTargetIdFromFirmwareFile(string firmwareFile)
        {
            var bytes = File.ReadAllBytes(firmwareFile);
            // For files of 24 bytes or more this picks the 7th and 6th bytes from the end; shorter
            // files are read from offset 17 instead, giving one byte or an empty string when the
            // file is too short.
            string hash = BitConverter.ToString(bytes
                .ToArray()
                .Skip(bytes.Length - 24)
                .Take(24)
                .ToArray()
                .Skip(12)
                .Take(12)
                .ToArray()
                .Skip(5)
                .Take(2)
                .ToArray());
            return hash;
        }
    }
}
