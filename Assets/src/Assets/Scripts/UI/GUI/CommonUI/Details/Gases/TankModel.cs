/*
 * Holds one tank row's display strings; a negative pressure change is shown as not applicable, and
 * DiveId reveals dive switches.
 */
namespace Assets.Scripts.UI.GUI.CommonUI.Details.Gases
{
    public class TankModel
    {
        public string Name;
        public string StartPressureInSettingsUnits;
        public string EndPressureInSettingsUnits;
        public string SerialNumberString;
        public float ChangeInPressureInSettingsUnits;
        public string DiveId;
    }
}
