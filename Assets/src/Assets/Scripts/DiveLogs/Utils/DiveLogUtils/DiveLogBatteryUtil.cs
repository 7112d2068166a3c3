/*
 * Maps the numeric battery type code on a dive log header to a display name, as an extension
 * method on the header. Codes 1 through 5 each resolve to a fixed English name. Any other code,
 * including 0 or a negative value, yields the localized not-applicable abbreviation.
 */
using DiveLogModels;
using I2.Loc;
using System;

namespace Assets.Scripts.DiveLogs.Utils.DiveLogUtils
{
    public static class DiveLogBatteryUtil
    {
        /// <summary>
        /// Takes the battery type indicator from the DiveLogHeader and returns the appropriate string for the AI battery type at the time of this logs creation.
        /// </summary>
        /// <returns>The AI Battery Type</returns>
        public static string GetBatteryType(this DiveLogHeader header)
        {
            // Each case label is one of the private constants below, so a new battery type needs a
            // code constant, a name constant and a case here.
            switch (header.BatteryType)
            {
                case Battery_Type_Alkaline:
                    return Battery_Type_Name_Alkaline;

                case Battery_Type_Lithium:
                    return Battery_Type_Name_Lithium;

                case Battery_Type_NiMH:
                    return Battery_Type_Name_NiMH;

                case Battery_Type_Saft:
                    return Battery_Type_Name_Saft;

                case Battery_Type_Li_Ion:
                    return Battery_Type_Name_Li_Ion;

                // Example: a BatteryType of 6 matches no case and lands here.
                default:
                    return I2.Loc.ScriptLocalization.dive_computer.not_applicable_abbreviation;
            }
        }

        #region Constants

            private const int Battery_Type_Alkaline = 1;
            private const int Battery_Type_Lithium = 2;
            private const int Battery_Type_NiMH = 3;
            private const int Battery_Type_Saft = 4;
            private const int Battery_Type_Li_Ion = 5;

            private const string Battery_Type_Name_Alkaline = "Alkaline";
            private const string Battery_Type_Name_Lithium = "Lithium";
            private const string Battery_Type_Name_NiMH = "NiMH";
            private const string Battery_Type_Name_Saft = "Saft";
            private const string Battery_Type_Name_Li_Ion = "Li-Ion";

        #endregion
    }
}
