/*
 * Flags a dive log whose header Mode is 12; a null log or a null header gives false.
 */
using Assets.Scripts.DiveLog.DataModel;

namespace Assets.Scripts.AlbeviaTemp
{
    public static class AlbeviaDiveLogUtil
    {
        public static bool IsAlbeviaDive(DiveLog.DataModel.DiveLog diveLog)
        {
            return diveLog?.DiveLogHeader?.Mode == 12;
        }
    }
}
