/*
 * Plain data carrier that ComputerPanelController fills from one dive log and hands to
 * ComputerPanelView; it holds no logic, and every field is set in a single object initializer.
 */
namespace Assets.Scripts.UI.GUI.Desktop.Panels.Computer
{
    public class ComputerPanelModel
    {
        public string ComputerModelName;
        public long SerialNumber;
        public int FirmwareVersion;
        public uint DbVersion;
        public int Logversion;
        public string BatteryType;
        public float BatteryStartVolts;
        public float BatteryEndVolts;
        public int TimezoneOffsetMinutes;
        public bool DaylightSavings;
        /// <summary>
        /// Set to -1 by the controller when the dive has no displayable records.
        /// </summary>
        public int EndSurfaceGf;
        public string DiveId;
        public int DiveMode;
        public string DiveModeName;
        public float SampleRateMs;
        public string Salinity;
        public int DecoModel;
        public int CNSStartPercent;
        public int CNSEndPercent;
        public string Conservatism;
        public int SurfacePressure;
        public string RecordedDepthUnits;
        public string Oem;
        public string Language;
        public string DataFormat;
    }
}
