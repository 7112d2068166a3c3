/*
 * The result of a manifest refresh: the parsed document or an error code, with ErrorCodes holding
 * values such as the NO_INTERNET that FWXMLFetcher sets.
 */
using System.Xml.Linq;

namespace QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager
{
    public class RefreshFirmwareResponse
    {

        public XDocument FirmwareManifest = null;
        public int ErrorCode = 0;

        public static class ErrorCodes
        {
            public static int XML_PARSE_EXCEPTION = 10001;
            public static int NO_INTERNET = 10000;
            public static int FIRMWARE_DATA_NOT_FETCHED = 3;
        }
    }
}
