/*
 * Captures a snapshot of the user's settings as a SettingsAnalysis for usage analysis.
 * AssembleAnalysis creates the object, and four helpers fill it from graph preferences, Settings,
 * PlayerPrefs and user-account persistence. The helpers write disjoint fields, so their order does
 * not change the result. Boolean preferences are mostly stored as 1 or 0.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using RalbeVia;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Analytics.AppUse
{
    static class SettingsAnalysisAssembler
    {
        /// <summary>
        /// userAccount may be null; it only affects the third-party collection flag.
        /// </summary>
        public static SettingsAnalysis AssembleAnalysis(UserAccount userAccount)
        {
            var analysis = new SettingsAnalysis();

            AppendGraphSettingsAnalysis(analysis);
            AppendBluetoothSettingsAnalysis(analysis);
            AppendExtraSettingsAnalyses(analysis);
            AppendProfileStats(analysis, userAccount);

            return analysis;
        }

        private static void AppendGraphSettingsAnalysis(SettingsAnalysis analysis)
        {
            // True maps to 1 and false to 0. Each series type is queried separately, so a new
            // GraphSeriesType is only reported once it gets its own line here.
            analysis.GraphGridTileLine = GraphPreferences.GetGraphGridPreference() ? 1 : 0;
            analysis.GraphClamp = GraphPreferences.GetGraphClampPreference() ? 1 : 0;
            analysis.DepthToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.Depth) ? 1 : 0;
            analysis.DecoToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.Deco) ? 1 : 0;
            analysis.TemperatureToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.Temperature) ? 1 : 0;
            analysis.GF99Toggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.GF99) ? 1 : 0;
            analysis.O2H2N2Toggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.O2H2N2) ? 1 : 0;
            analysis.PressureToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.Pressure) ? 1 : 0;
            analysis.O2SensorToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.O2Sensor) ? 1 : 0;
            analysis.SacToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.Sac) ? 1 : 0;
            analysis.AscentToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.Ascent) ? 1 : 0;
            analysis.GasSwitchesToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.GasSwitches) ? 1 : 0;
            analysis.CNSToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.Cns) ? 1 : 0;
            analysis.EventsToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.Events) ? 1 : 0;
            analysis.CCRToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.CCR) ? 1 : 0;
            analysis.GasDensityToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.GasDensity) ? 1 : 0;
            analysis.CO2Toggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.CO2) ? 1 : 0;
            analysis.NDLToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.NDL) ? 1 : 0;
            analysis.PressureRateToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.PressureRate) ? 1 : 0;
            analysis.MilestonesToggle = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.Milestones) ? 1 : 0;
            analysis.AlbeviaBuoyancy = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.AlbeviaBuoyancy) ? 1 : 0;
            analysis.AlbeviaPercentAir = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.AlbeviaPercentAir) ? 1 : 0;
            analysis.AlbeviaPumpingStatus = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.AlbeviaPumpingStatus) ? 1 : 0;
            analysis.AlbeviaRMV = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.AlbeviaRMV) ? 1 : 0;
        }

        private static void AppendBluetoothSettingsAnalysis(SettingsAnalysis analysis)
        {
            // These two values are copied as Settings holds them, without the 1/0 mapping used
            // elsewhere.
            analysis.NewBluetoothUiMode = Settings.BluetoothUiMode;
            analysis.AutoDivelogDownloadDefault = Settings.DiveComputerAutoDownloadDefault;
        }

        private static void AppendExtraSettingsAnalyses(SettingsAnalysis analysis)
        {
            analysis.AutoSync = Settings.IsAutoSyncEnabled ? 1 : 0;
            // The sort setting is stored as an int through a cast.
            analysis.DiveFeedSortSetting = (int)Settings.sortSetting;
            analysis.TextSize = -1f;
            // The -1 above is always overwritten here. PlayerPrefs.GetFloat returns 0 when the key
            // has never been saved, so an unset size reports 0.
            analysis.TextSize = PlayerPrefs.GetFloat("UserTextSizePref");
            // Always -1, so this field carries no device information.
            analysis.MobileDeviceOrientation = -1; //Deprecated.
        }

        private static void AppendProfileStats(SettingsAnalysis analysis, UserAccount userAccount)
        {
            analysis.ProfileCount = UserAccountsPersistence.GetNumberOfUserAccountFiles(true);
            // A null userAccount or a null AnalyticsAgreement gives false; once userAccount
            // exists, Config itself is read without a null check.
            var fbData = userAccount?.Config.AnalyticsAgreement?.IsGranted() ?? false;
            analysis.ThirdPartyCollection = fbData;
            // The device id comes from Settings, not from SystemInfo as the client_id in
            // FirebaseAnalyticsAPI payloads does.
            analysis.zDeviceId = Settings.DeviceUniqueIdentifier;
        }
    }
}
