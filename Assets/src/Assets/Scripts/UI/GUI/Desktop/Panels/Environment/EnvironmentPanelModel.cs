/*
 * Values one dive shows in the environment panel; the three temperature fields arrive already
 * converted into the user's temperature unit and rounded by the controller.
 */
namespace Assets.Scripts.UI.GUI.Desktop.Panels.Environment
{
    public class EnvironmentPanelModel
    {
        public string Weather;
        public string Platform;
        public string Environment;
        public string Conditions;
        public string AirTemperature;
        public string Visibility;
        public string EnvironmentNotes;
        public float SurfacePressuremBar;
        public float MaxTempInSettingsUnits;
        public float AverageTempInSettingsUnits;
        public float MinTempInSettingsUnits;
    }
}
