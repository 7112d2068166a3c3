/*
 * Plain data holder; DisplayConnectedDiveComputer reads its AI flag and dive computer name.
 */
namespace Assets.Scripts.UI.DeviceCommunication
{
    public class ConnectedPanelModel
    {
        public bool EnableAiEnabled { get; set; }
        public string DiveComputerName { get; set; }
        public string FWID { get; set; }
        public string ConnectionMode { get; set; }
    }
}
