/*
 * Plain value holder for one DiveCAN device, with identity and version strings plus flags,
 * addresses and sizes for firmware download and log upload; ToString renders them as a one-line
 * summary.
 */
using System;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    public class DiveCANDeviceVO
    {
        public int Id { get; set; }
        public int ManufacturerId { get; set; }
        public String Description { get; set; }
        public String SerialNumber { get; set; }
        public String SoftwareVersion { get; set; }
        public String HardwareType { get; set; }
        public String FirmwareLanguage { get; set; }

        public Boolean FirmwareDownloadSupported { get; set; }
        public uint FirmwareMemAddress { get; set; }
        public uint FirmwareMemMaxSize { get; set; }
        public Boolean LogUploadSupported { get; set; }
        public uint LogMemAddress { get; set; }
        public uint LogMemSize { get; set; }

        public override string ToString()
        {
            // Id, ManufacturerId and the four address and size fields print as uppercase hex with
            // no prefix, and the two flags print as 1 or 0. For example, Id 26 gives "Id: 1A".
            // Null strings print as empty.
            return string.Format("Id: {0}, {1}, {2} {3}, {4}, DF={5} {6} {7}, UL={8} {9} {10} HT={11} LANG={12}",
                Id.ToString("X"), SerialNumber, ManufacturerId.ToString("X"), Description, SoftwareVersion,
                FirmwareDownloadSupported ? "1" : "0", FirmwareMemAddress.ToString("X"), FirmwareMemMaxSize.ToString("X"),
                LogUploadSupported ? "1" : "0", LogMemAddress.ToString("X"), LogMemSize.ToString("X"), HardwareType,
                FirmwareLanguage);
        }
    }
}
