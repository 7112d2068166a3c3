/*
 * Holds one tank's SAC rate text and title, and whether the dive computer recorded it.
 */
namespace Assets.Scripts.UI.GUI.CommonUI.Details.Gases
{
    public class SacModel
    {
        public bool IsComputerRecorded;
        public string Title;
        public string AverageSacRateString;
        public bool TankIsOn;
    }
}
