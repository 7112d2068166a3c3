/*
 * Carries the numeric outcome of a firmware install: 0 means success, and 1 or 2 mean the list or
 * file could not be fetched.
 */
namespace QuabeRix.Modules.DiveComputer.Legacy.Firmware
{
    public class InstallFirmwareResult
    {
        public int ErrorCode;

        public static class ErrorCodes
        {
            public static int SUCCESS = 0;
            public static int UNABLE_TO_RETRIEVE_FIRMWARE_LIST = 1;
            public static int UNABLE_TO_DOWNLOAD_FIRMWARE_FILE = 2;
        }
    }
}
