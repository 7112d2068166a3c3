/*
 * Read command carrying one data ID, which ToString prints in hexadecimal after the device ID.
 */
namespace Assets.Scripts.Communication.Legacy.DeviceConnector.Commands
{
    public class RDBICommand : ConnectorCommand
    {
        public int DataID { get; set; }
        
        public override string ToString() { return Command + " " + DeviceId.ToString("X") + " " + DataID.ToString("X"); }
    }
}
