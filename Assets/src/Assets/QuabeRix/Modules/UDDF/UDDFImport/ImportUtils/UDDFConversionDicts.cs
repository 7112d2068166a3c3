/*
 * Maps integer codes to display labels for UDDF dive fields: environment, platform, dress,
 * apparatus, thermal comfort, workload, problems and malfunctions. Each table is a public static
 * Dictionary read by key. A code without an entry throws KeyNotFoundException on the indexer and
 * returns false from TryGetValue.
 */
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils
{
    public static class UDDFConversionDicts
    {
        /// <summary>
        /// Code 0 maps to an empty label, as in the thermal comfort and workload tables, so code 0
        /// renders as blank text.
        /// </summary>
        public static Dictionary<int, string> UddfEnvironmentDict = new Dictionary<int, string>()
        {
            {0, ""},
            {1, "Ocean/Sea"},
            {2, "Lake/Quarry"},
            {3, "River/Spring"},
            {4, "Cave/Cavern"},
            {5, "Pool" },
            {6, "hyperbaricchamber" },
            {7, "Under Ice" },
            {8, "Other"}
        };

        /// <summary>
        /// Here code 0 is a real choice rather than a blank; keys run from 0 to 8 with "Other"
        /// last.
        /// </summary>
        public static Dictionary<int, string> UddfPlatformDict = new Dictionary<int, string>()
        {
            {0, "Beach/Shore"},
            {1, "Pier"},
            {2, "Small boat"},
            {3, "Charter boat"},
            {4, "Live-aboard"},
            {5, "Barge"},
            {6, "Landside"},
            {7, "Hyperbaric Facility"},
            {8, "Other"}
        };

        public static Dictionary<int, string> UddfDressDict = new Dictionary<int, string>()
        {
            {0, "Dive Skin"},
            {1, "Wet Suit"},
            {2, "Dry Suit"},
            {3, "Hot water suit"},
            {4, "Other"}
        };

        /// <summary>
        /// This table has no "Other" entry; codes run from 0 to 4.
        /// </summary>
        public static Dictionary<int, string> UddfApparatusDict = new Dictionary<int, string>()
        {
            {0, "Single Tank"},
            {1, "Rebreather"},
            {2, "Surface Supplied"},
            {3, "Chamber"},
            {4, "Experimental"}
        };

        public static Dictionary<int, string> UddfThermalComfortDict = new Dictionary<int, string>()
        {
            {0, ""},
            {1, "Warm/Neutral"},
            {2, "Cold"},
            {3, "Very Cold"},
            {4, "Hot"}
        };

        public static Dictionary<int, string> UddfWorkloadDict = new Dictionary<int, string>()
        {
            {0, ""},
            {1, "Resting"},
            {2, "Light"},
            {3, "Moderate"},
            {4, "Severe"},
            {5, "Exhausting"}
        };

        /// <summary>
        /// Keys 2 and 5 are absent, so codes run from 0 to 8 with gaps and a lookup of 2 or 5 finds
        /// nothing.
        /// </summary>
        public static Dictionary<int, string> UddfProblemsDict = new Dictionary<int, string>()
        {
            {0, "None"},
            {1, "Equalization"},
            {3, "Out of air"},
            {4, "Buoyancy"},
            {6, "Rapid ascent"},
            {7, "Sea sickness"},
            {8, "Other"},
        };

        /// <summary>
        /// Keys are contiguous from 0 to 11, with "None" at 0 and "Other" at 11.
        /// </summary>
        public static Dictionary<int, string> UddfMalfunctionsDict = new Dictionary<int, string>()
        {
            {0, "None"},
            {1, "Face mask"},
            {2, "Fins"},
            {3, "Weight belt"},
            {4, "BC"},
            {5, "Thermal protection"},
            {6, "Dive computer"},
            {7, "Depth gauge"},
            {8, "Pressure gauge"},
            {9, "Breathing apparatus"},
            {10, "Deco reel"},
            {11, "Other"}
        };
    }
}
