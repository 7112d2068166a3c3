/*
 * Maps raw OEM sample values either to a not-applicable abbreviation or to an empty string; the
 * buoyancy and RMV ranges are decided by AlbeviaUtil.
 */
using I2.Loc;

namespace Assets.QuabeRix.Modules.OEMs.Albevia
{
    /// <summary>Text for OEM sample values that are status codes rather than readings; empty for a reading.</summary>
    public static class AlbeviaTempSampleMessages
    {
        public static string ParseAlbeviaBuoyancyMessage(int buoyancyInGrams)
        {
            return AlbeviaUtil.BuoyancyValueIsInMessageRange(buoyancyInGrams) ? ScriptLocalization.dive_computer.not_applicable_abbreviation : "";
        }

        public static string ParseAlbeviaRMVMessage(int recordedRMV)
        {
            return AlbeviaUtil.RMVValueIsInMessageRange(recordedRMV) ? ScriptLocalization.dive_computer.not_applicable_abbreviation : "";
        }

        public static string ParseAlbeviaGasPercentMessage(int gasPercentRemaining)
        {
            // A percent above 100 is treated as a code, e.g. 101 gives the abbreviation and 100
            // gives an empty string.
            return gasPercentRemaining > 100 ? ScriptLocalization.dive_computer.not_applicable_abbreviation : "";
        }
    }
}
