/*
 * A plain holder with public fields only. When it is serialized with Newtonsoft.Json, every field
 * is written under its own name, so renaming a field changes the JSON keys.
 */
namespace Assets.QuabeRix.Modules.Analytics.AppUse
{
    /// <summary>
    /// One flat snapshot of settings for analytics, filled by SettingsAnalysisAssembler: flags as
    /// 1 or 0, -1 where a value is not collected.
    /// </summary>
    public class SettingsAnalysis
    {
        public int GraphGridTileLine;
        public int GraphClamp;
        public int DepthToggle;
        public int DecoToggle;
        public int TemperatureToggle;
        public int GF99Toggle;
        public int O2H2N2Toggle;
        public int PressureToggle;
        public int O2SensorToggle;
        public int SacToggle;
        public int AscentToggle;
        public int GasSwitchesToggle;
        public int CNSToggle;
        public int EventsToggle;
        public int CCRToggle;
        public int GasDensityToggle;
        public int CO2Toggle;
        public int NDLToggle;
        public int PressureRateToggle;
        public int MilestonesToggle;
        public int AlbeviaBuoyancy;
        public int AlbeviaPercentAir;
        public int AlbeviaPumpingStatus;
        public int AlbeviaRMV;
        public int NewBluetoothUiMode;
        public int AutoDivelogDownloadDefault;
        public int AutoSync;
        public int DiveFeedSortSetting;
        /// <summary>
        /// One of three fields outside the int scheme: this one is a float, ThirdPartyCollection is
        /// a bool and zDeviceId is a string.
        /// </summary>
        public float TextSize;
        public int MobileDeviceOrientation;
        public int ProfileCount;
        public bool ThirdPartyCollection;
        public string zDeviceId;
    }
}
