/*
 * Result of a firmware file download: an error code from ErrorCodes, where zero means success, and
 * the file name.
 */
namespace Assets.Scripts.Communication.Firmware
{
    public class DownloadFirmwareResult
    {
        public static class ErrorCodes
        {
            public static int SUCCESS = 0;
            public static int UNABLE_TO_DOWNLOAD_FIRMWARE_FILE = 1;
        }
        
        public int ErrorCode;
        public string Filename;
    }
}
