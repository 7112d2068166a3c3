/*
 * Pairs a tank's start and end pressures as psi integers and as display text.
 */
namespace Assets.Scripts.UI.GUI.CommonUI.Details.Gases
{
    public class TankPressureModel
    {
        public int startPressurePsi;
        public string startPressureText;
        
        public int endPressurePsi;
        public string endPressureText;
    }
}
