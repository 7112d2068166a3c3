/*
 * Decides from the dive log header's display mode whether a dive can contain gas switches: true
 * for every display mode except the two excluded ones.
 */
using Assets.Scripts.DiveLog.DataModel;

namespace Assets.Scripts.Graph.Extensions
{
    public static class DiveLogExtensions
    {
        public static bool ContainsGasSwitches(this Assets.Scripts.DiveLog.DataModel.DiveLog divelog)
        {
            return divelog.DiveLogHeader.DisplayMode != (int)SWC_CONSOLE_SCHEMA.DiveLogHeaderEnums.SpecDiveMode.DisplayModeEnum.DISPLAY_MODE_ERDDEMO
                && divelog.DiveLogHeader.DisplayMode != (int)SWC_CONSOLE_SCHEMA.DiveLogHeaderEnums.SpecDiveMode.DisplayModeEnum.DISPLAY_MODE_BAILOUT;
        }
    }
}
