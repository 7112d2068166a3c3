/*
 * Finds which link status code a piece of text refers to by searching it for each code's decimal
 * number. The checks run in a fixed sequence, and the first code whose digits appear anywhere in
 * the text wins. The result is the code's int value rather than the enum, and 0 stands for no
 * match. The sequence goes through the success codes, then the general errors, then the
 * large-blob, device and loader errors.
 */
using QuabeRix.Modules.DiveComputer.DeviceCommunication;

namespace Assets.Scripts.Extensions
{
    public static class LinkStatusCodeExtensions
    {
        /// <summary>
        /// The receiver's own value is never read and only value decides the result, so any
        /// LinkStatusCode works as the receiver, e.g. default(LinkStatusCode).FromString(text).
        /// </summary>
        public static int FromString(this LinkStatusCode code, string value)
        {
            // Null and empty text return 0, the same value as text that matches no code, so
            // callers cannot tell the two cases apart.
            if (string.IsNullOrEmpty(value)) return 0;

            // Contains is a plain substring test, not a parse: digits embedded in a longer number
            // or surrounded by other text still match. That makes the order of these checks part
            // of the result. For instance, if an earlier code's value were 5, the text "error 505"
            // would return that code and never reach one whose value is 505.
            if (value.Contains(((int)LinkStatusCode.SUCCESS).ToString())) { return (int)LinkStatusCode.SUCCESS; }
            if (value.Contains(((int)LinkStatusCode.PARTIAL_SUCCESS).ToString())) { return (int)LinkStatusCode.PARTIAL_SUCCESS; }
            if (value.Contains(((int)LinkStatusCode.ADD_DELETE_SUCCESS).ToString())) { return (int)LinkStatusCode.ADD_DELETE_SUCCESS; }
            if (value.Contains(((int)LinkStatusCode.ADD_SUCCESS).ToString())) { return (int)LinkStatusCode.ADD_SUCCESS; }
            if (value.Contains(((int)LinkStatusCode.DELETE_SUCCESS).ToString())) { return (int)LinkStatusCode.DELETE_SUCCESS; }
            if (value.Contains(((int)LinkStatusCode.UPDATE_SUCCESS).ToString())) { return (int)LinkStatusCode.UPDATE_SUCCESS; }

            // A code added to this list only returns when no earlier check has already matched the
            // text.
            if (value.Contains(((int)LinkStatusCode.INVALID_ADD_DELETE).ToString())) { return (int)LinkStatusCode.INVALID_ADD_DELETE; }
            if (value.Contains(((int)LinkStatusCode.NEED_REMOVAL).ToString())) { return (int)LinkStatusCode.NEED_REMOVAL; }
            if (value.Contains(((int)LinkStatusCode.USER_ABORT).ToString())) { return (int)LinkStatusCode.USER_ABORT; }
            if (value.Contains(((int)LinkStatusCode.INVALID_NOTIFICATION).ToString())) { return (int)LinkStatusCode.INVALID_NOTIFICATION; }
            if (value.Contains(((int)LinkStatusCode.PACKET_CONSTRUCTION_FAILED).ToString())) { return (int)LinkStatusCode.PACKET_CONSTRUCTION_FAILED; }
            if (value.Contains(((int)LinkStatusCode.PACKET_PARSING_FAILED).ToString())) { return (int)LinkStatusCode.PACKET_PARSING_FAILED; }
            if (value.Contains(((int)LinkStatusCode.INVALID_PARAMETER).ToString())) { return (int)LinkStatusCode.INVALID_PARAMETER; }
            if (value.Contains(((int)LinkStatusCode.INVALID_COMMAND).ToString())) { return (int)LinkStatusCode.INVALID_COMMAND; }
            if (value.Contains(((int)LinkStatusCode.UNSUPPORTED_COMMAND).ToString())) { return (int)LinkStatusCode.UNSUPPORTED_COMMAND; }
            if (value.Contains(((int)LinkStatusCode.IO_ERROR).ToString())) { return (int)LinkStatusCode.IO_ERROR; }
            if (value.Contains(((int)LinkStatusCode.FLAGS_ERROR).ToString())) { return (int)LinkStatusCode.FLAGS_ERROR; }
            if (value.Contains(((int)LinkStatusCode.ADD_DELETE_ERROR).ToString())) { return (int)LinkStatusCode.ADD_DELETE_ERROR; }
            if (value.Contains(((int)LinkStatusCode.MORE_THAN_ONE_NODE_DETECTED).ToString())) { return (int)LinkStatusCode.MORE_THAN_ONE_NODE_DETECTED; }
            // Every line follows the same pattern of cast to int, print, search and return the
            // cast, so the returned int always equals the member's enum value exactly.
            if (value.Contains(((int)LinkStatusCode.SERIAL_NUMBER_MANTIS2_REGION_1_CONFIGS).ToString())) { return (int)LinkStatusCode.SERIAL_NUMBER_MANTIS2_REGION_1_CONFIGS; }
            if (value.Contains(((int)LinkStatusCode.SERIAL_NUMBER_MANTIS2_REGION_1_LOGS).ToString())) { return (int)LinkStatusCode.SERIAL_NUMBER_MANTIS2_REGION_1_LOGS; }

            // Negative enum values print with a leading minus sign, so such a code only matches
            // text that contains that sign.
            if (value.Contains(((int)LinkStatusCode.INVALID_BREAK).ToString())) { return (int)LinkStatusCode.INVALID_BREAK; }
            if (value.Contains(((int)LinkStatusCode.LARGE_BLOB_SEQUENCE).ToString())) { return (int)LinkStatusCode.LARGE_BLOB_SEQUENCE; }
            if (value.Contains(((int)LinkStatusCode.INVALID_LARGE_BLOB).ToString())) { return (int)LinkStatusCode.INVALID_LARGE_BLOB; }
            if (value.Contains(((int)LinkStatusCode.INVALID_LARGE_BLOB_HEADER).ToString())) { return (int)LinkStatusCode.INVALID_LARGE_BLOB_HEADER; }
            if (value.Contains(((int)LinkStatusCode.INVALID_LARGE_BLOB_FLAGS).ToString())) { return (int)LinkStatusCode.INVALID_LARGE_BLOB_FLAGS; }
            if (value.Contains(((int)LinkStatusCode.LARGE_BLOB_SEQUENCE_OVERFLOW).ToString())) { return (int)LinkStatusCode.LARGE_BLOB_SEQUENCE_OVERFLOW; }
            if (value.Contains(((int)LinkStatusCode.UNKNOWN_DEVICE).ToString())) { return (int)LinkStatusCode.UNKNOWN_DEVICE; }
            if (value.Contains(((int)LinkStatusCode.UNSUPPORTED_OPTION).ToString())) { return (int)LinkStatusCode.UNSUPPORTED_OPTION; }
            if (value.Contains(((int)LinkStatusCode.UNSUPPORTED_BOOTLOADER_VERSION).ToString())) { return (int)LinkStatusCode.UNSUPPORTED_BOOTLOADER_VERSION; }
            if (value.Contains(((int)LinkStatusCode.UNEXPECTED_STATE).ToString())) { return (int)LinkStatusCode.UNEXPECTED_STATE; }
            if (value.Contains(((int)LinkStatusCode.UNSUPPORTED_HARDWARE).ToString())) { return (int)LinkStatusCode.UNSUPPORTED_HARDWARE; }
            if (value.Contains(((int)LinkStatusCode.RELOADER_WITHOUT_APP_VERSION).ToString())) { return (int)LinkStatusCode.RELOADER_WITHOUT_APP_VERSION; }
            // The text is compared with each member's number as ToString prints it, never with the
            // member's name. A name inside the text counts only where its digits happen to contain
            // that number.
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_410).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_410; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_425).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_425; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_500).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_500; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_501).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_501; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_505).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_505; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_506).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_506; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_510).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_510; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_511).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_511; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_515).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_515; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_516).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_516; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_520).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_520; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_521).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_521; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_525).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_525; }
            if (value.Contains(((int)LinkStatusCode.LOADER_ERROR_526).ToString())) { return (int)LinkStatusCode.LOADER_ERROR_526; }
            
            // Reached only when none of the numbers occurs in the text.
            return 0;
        }
    }
}
