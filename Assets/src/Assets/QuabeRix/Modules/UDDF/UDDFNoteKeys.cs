/*
 * Prefixes, each ending in a colon, that label values inside UDDF note strings. Readers find a
 * prefix in a note and take the text after it, as BuildFinal does with UDDFFinalLogProductNumber.
 */
namespace Assets.QuabeRix.Modules.UDDF
{
    public static class UDDFNoteKeys
    {
        /// <summary>
        /// These two field names differ from the prefix text they hold, and matching uses the text.
        /// </summary>
        public static readonly string UDDFTordefenDiveModeKey = "ShearwaterDiveModeType:";
        public static readonly string UDDFTordefenOCRecSubModeKey = "ShearwaterOCRecSubModeType:";
        public static readonly string UDDFFirmwareVersionKey = "FirmV:";
        public static readonly string UDDFLogVersionKey = "LogV:";
        public static readonly string UDDFBatteryTypeKey = "BatType:";
        public static readonly string UDDFBatteryVoltageKey = "IBat:";
        public static readonly string UDDFDatabaseVersionKey = "DBV:";
        public static readonly string UDDFOemKey = "OEM:";
        public static readonly string UDDFLanguageKey = "Language:";
        /// <summary>
        /// The value after this prefix is parsed as the integer that runs up to the next colon.
        /// </summary>
        public static readonly string UDDFFinalLogProductNumber = "Product:";
        public static readonly string UDDFSummaryKey = "Summary:";
        public static readonly string UDDFEnvironmentKey = "Environment:";
        public static readonly string UDDFGasKey = "Gas:";
        public static readonly string UDDFGearKey = "Gear:";
        public static readonly string UDDFIssuesKey = "Issues:";
    }
}
