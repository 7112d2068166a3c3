using System.IO;
using System;
using System.Linq;

namespace Assets.Scripts.Communication.DeviceCommunication.Helpers
{
    public static class FirmwareAESUtil
    {

        public static string GetTargetIdFromFirmwareFile(string firmwareFile)
        {
            // For completion the file is encoded (little endian) as:
            //
            // @offset 0 
            // < AES 128 Encrypted firmware>
            //
            // @offset -24
            // <16 bytes of TargetId>
            // <8 bytes of random iv>
            // 
            // @ offset -8
            // <4 bytes of TargetId>
            // <4 bytes of check value>	
            // Byte 5,6 are the variant id two most significant digits

            byte[] bytes = File.ReadAllBytes(firmwareFile);

            // Takes bytes 17 and 18 of the 24-byte trailer (offset -24 plus 12, then plus 5) and
            // formats them as "XX-XX", the same form as the fwid keys in FirmwareFeatureSupport.
            string targetId = BitConverter.ToString(bytes.Skip(bytes.Length - 24).Take(24).ToArray().Skip(12).ToArray().Skip(5).ToArray().Take(2).ToArray());

            return targetId;
        }
    }
}
