/*
 * Gear text values of one dive, passed from GearPanelController to GearPanelView.
 */
namespace Assets.Scripts.UI.GUI.Desktop.Panels.Gear
{
    public class GearPanelModel
    {
        public string Dress;
        public string Apparatus;
        public string TankSize;
        public string Weight;
        public string GearNotes;
    }
}
