/*
 * Maps a dive log's mode into UDDF. It resolves a mode name from the header's mode, its OC rec
 * submode and the log version, then converts that name to a UDDF divemode for waypoints. It can
 * also turn a waypoint divemode back into a pair of integers. Separately, it stores the raw header
 * mode and submode as observation notes, so the device's own values can be recovered beyond the
 * coarser UDDF categories.
 */
using CoreParserUtilities;
using DiveLogModels;
using ExtendedCoreParserUtilities;

namespace Assets.QuabeRix.Modules.UDDF.UDDFExport
{
    public static class UDDFDiveModeExporter
    {
        /// <summary>
        /// typeSpecified is set so the serializer writes the type element for every mode, open
        /// circuit included.
        /// </summary>
        public static uddf_3_2_3.waypointTypeDivemode GetDiveModeAsWayPointDiveMode(DiveLog diveLog)
        {
            return new uddf_3_2_3.waypointTypeDivemode()
            {
                typeSpecified = true,
                type = ConvertTordefenDiveModeToUDDF(diveLog)
            };
        }
        
        private static uddf_3_2_3.divemodeType ConvertTordefenDiveModeToUDDF(DiveLog diveLog)
        {
            var modeName = DiveLogModeUtils.GetModeName(
                diveLog.DiveLogHeader.Mode,
                diveLog.DiveLogHeader.OCRecSubMode,
                DiveLogMetaDataResolver.GetLogVersion(diveLog));
            
            // The names are matched exactly and case-sensitively. Any name not listed, including
            // an unrecognised one, falls to the default and exports as open circuit, the same as
            // the listed open-circuit modes.
            switch (modeName)
            {
                case "OC Rec":
                case "OC Tec":
                case "Gauge":
                case "PPO2 Display":
                    return uddf_3_2_3.divemodeType.opencircuit;
                
                case "CC/BO":
                    return uddf_3_2_3.divemodeType.closedcircuit;
                
                case "SC/BO":
                    return uddf_3_2_3.divemodeType.semiclosedcircuit;
                
                case "Free Dive":
                    return uddf_3_2_3.divemodeType.apnea;

                default:
                    return uddf_3_2_3.divemodeType.opencircuit;
            }
        }

        /// <summary>
        /// Only closed and semi-closed circuit get their own pairs: (0,0) and (0,1). Open circuit,
        /// apnea and any other type all give (1,0).
        /// </summary>
        public static (int,int) GetDiveModeAsCircuitModeValues(uddf_3_2_3.waypointTypeDivemode wayPointDiveMode)
        {
            switch (wayPointDiveMode.type)
            {
                case uddf_3_2_3.divemodeType.closedcircuit:
                    return (0, 0);
                
                case uddf_3_2_3.divemodeType.semiclosedcircuit:
                    return (0, 1);
                
                default:
                    return (1, 0);
            }
        }
        
        /// <summary>
        /// Each note is the key followed by the raw value and wrapped in dashes. For example, a
        /// header mode of 3 is written as "-" + the mode key + "3-".
        /// </summary>
        public static uddf_3_2_3.observationsType GetDiveModeAsObservation(DiveLog diveLog)
        {
            return new uddf_3_2_3.observationsType()
            {
                notes = new object[]
                {
                    $"-{UDDFNoteKeys.UDDFTordefenDiveModeKey}{diveLog.DiveLogHeader.Mode}-",
                    $"-{UDDFNoteKeys.UDDFTordefenOCRecSubModeKey}{diveLog.DiveLogHeader.OCRecSubMode}-"
                }
            };
        }
    }
}
