using DiveLogModels;

namespace Assets.Scripts.DiveLogs.Utils.Gases
{
    /// <summary>
    /// A sample's tank pressure, gas time and SAC texts (DiveLogSample's own messages), for callers
    /// that hand the sample in.
    /// </summary>
    public static class DiveLogGasMessageRetriever
    {
        public static string Get_Tank0_Message(DiveLogSample sample, bool applyUnitPref) => sample.Get_Tank0_Message(applyUnitPref);
        public static string Get_Tank1_Message(DiveLogSample sample, bool applyUnitPref) => sample.Get_Tank1_Message(applyUnitPref);
        public static string Get_Tank2_Message(DiveLogSample sample, bool applyUnitPref) => sample.Get_Tank2_Message(applyUnitPref);
        public static string Get_Tank3_Message(DiveLogSample sample, bool applyUnitPref) => sample.Get_Tank3_Message(applyUnitPref);
        public static string Get_GasTime_Message(DiveLogSample sample) => sample.Get_GasTime_Message();
        public static string Get_SAC_Message(DiveLogSample sample, bool applyUnitPref) => sample.Get_SAC_Message(applyUnitPref);
    }
}
