using DiveLogModels;
using System.Collections.Generic;

namespace Assets.Scripts.DiveLogs.Utils.DiveLogUtils
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>
    /// Decodes the GTR mode bit mask into tank indexes.
    /// </summary>
    public static class DiveLogGtrUtil
    {
        /// <summary>
        /// Reads GTR_Mode from the footer, while the checks below read it from the header.
        /// </summary>
        public static List<int> GetGTRTanks(DiveLog diveLog)
        {
            int gtrMode = diveLog.DiveLogFooter.GTR_Mode;
            var selectedGtrTanks = new List<int>();
            // Bits 1, 2, 4 and 8 select tanks 0 to 3, so mode 5 gives [0, 2].
            if ((gtrMode & 1) > 0)
            {
                selectedGtrTanks.Add(0);
            }

            if ((gtrMode & 2) > 0)
            {
                selectedGtrTanks.Add(1);
            }

            if ((gtrMode & 4) > 0)
            {
                selectedGtrTanks.Add(2);
            }

            if ((gtrMode & 8) > 0)
            {
                selectedGtrTanks.Add(3);
            }

            return selectedGtrTanks;
        }

        /// <summary>
        /// Indicates whether the Gas Time Remaining feature is enabled for the dive log.
        /// </summary>
        public static bool GtrEnabled(DiveLog diveLog)
        {
            return diveLog.DiveLogHeader.GTR_Mode > 0;
        }

        /// <summary>
        /// Indicates whether the dive log was a sidemount dive.
        /// </summary>
        public static bool IsSidemountDive(DiveLog diveLog)
        {
            // This is a numeric threshold, not a bit test. Mode 3 or more counts as sidemount,
            // including mode 4, which sets only one tank bit.
            return diveLog.DiveLogHeader.GTR_Mode >= 3;
        }
    }
}
