/*
 * Holds the error keys shown for UDDF import and export failures. It also turns raw XML parser
 * exceptions into exceptions whose message is one of those keys.
 */
using System;

namespace Assets.QuabeRix.Modules.UDDF.UDDFFormatting
{
    /// <summary>
    /// Centralised location of UDDF Format Import/Export errors to be displayed in the UI.
    /// </summary>
    public static class UDDFFormatErrors
    {
        public const string ERROR_UNSUPORTED_VERSION = "UDDF_UNSUPORTED_VERSION";
        public const string ERROR_UDDF_MULTIPLE_UDDF_ROOT_ELEMENTS = "UDDF_MULTIPLE_UDDF_ROOT_ELEMENTS";
        public const string ERROR_UDDF_XML_INVALID_END_TAG = "UDDF_XML_INVALID_END_TAG";
        public const string ERROR_UDDF_XML_UNEXPECTED_TOKEN = "UDDF_XML_UNEXPECTED_TOKEN";
        public const string ERROR_UDDF_XML_NO_DIVES_IDENTIFIED = "UDDF_XML_NO_DIVES_IDENTIFIED";
        public const string ERROR_UDDF_XML_GENERIC = "UDDF_XML_ERROR";
        /// <summary>
        /// Unlike the other keys, this value has no "UDDF_" prefix.
        /// </summary>
        public const string ERROR_UDDF_XML_INVALID_DIVE_INFO_MISSING_COMPULSORY_DATA = "XML_INVALID_DIVE_INFO_MISSING_COMPULSORY_DATA";

        /// <summary>
        /// Matches fixed fragments of the exception's message text, checked in the order written.
        /// Anything unmatched gets the generic key. The original exception is kept as the inner
        /// exception, so its details stay reachable. Because the match is on message wording, a
        /// parser that phrases its messages differently always falls through to the generic key.
        /// </summary>
        public static Exception WrapXmlError(Exception ex)
        {
            if (ex.Message.Contains("There are multiple root elements."))
            {
                return new Exception(ERROR_UDDF_MULTIPLE_UDDF_ROOT_ELEMENTS, ex);
            }
            if (ex.Message.Contains("start tag on line"))
            {
                return new Exception(ERROR_UDDF_XML_INVALID_END_TAG, ex);
            }
            if (ex.Message.Contains("unexpected token"))
            {
                return new Exception(ERROR_UDDF_XML_UNEXPECTED_TOKEN, ex);
            }

            return new Exception(ERROR_UDDF_XML_GENERIC, ex);
        }
    }
}
