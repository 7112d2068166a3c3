/*
 * Turns an integer code into a display name through one static switch; it keeps no state, so it
 * needs no setup and can be called from anywhere.
 */
namespace Assets.Scripts.Utility.UIMapping
{
    /// <summary>
    /// Maps rebreather maker codes to names; the cases are ordered by name, not by code.
    /// </summary>
    public class Oem
    {
        /// <summary>Code 0: the maker's own computers, not built for another maker.</summary>
        public const int TeKufaa = 0;

        /// <summary>
        /// Codes 0 through 19 each have exactly one case, so any negative code or one of 20 or more
        /// reaches the default.
        /// </summary>
        public static string FromInt(int oem)
        {
            // Matching is by value, so the order of the cases has no effect on the result; C#
            // rejects a duplicate case label at compile time, so a new code must be unused.
            switch (oem)
            {
                case 3:
                    return "Aurora";
                case 8:
                    return "Divex";
                case 11:
                    return "Dive Rite";
                case 12:
                    return "Halcyon";
                case 9:
                    return "Hollis";
                case 2:
                    return "ISC";
                case 5:
                    return "JJ";
                case 7:
                    return "KISS";
                case 6:
                    return "Narked";
                case 4:
                    return "rEvo";
                case 10:
                    return "SF2";
                // Code 0 equals the TeKufaa constant, so a caller passing that constant gets this
                // case.
                case 0:
                    return "QUARAREL";
                case 1:
                    return "Titan";
                case 14:
                    return "Triton";
                case 13:
                    return "iQSub";
                case 15:
                    return "SHARK";
                case 16:
                    return "JFD";
                case 17:
                    return "MSI";
                case 18:
                    return "MURO";
                case 19:
                    return "T-REB";
                // Unknown codes give "--".
                default:
                    return "--";
            }
        }
    }
}
