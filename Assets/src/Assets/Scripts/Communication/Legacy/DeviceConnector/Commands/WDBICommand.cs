/*
 * Write command that pairs a data ID, printed in hex, with a byte-list string printed unchanged.
 */
namespace Assets.Scripts.Communication.Legacy.DeviceConnector.Commands
{
    public class WDBICommand : ConnectorCommand
    {
        public int DataID { get; set; }
        public string ByteList { get; set; }
        public override string ToString() { return Command + " " + DeviceId.ToString("X") + " " + DataID.ToString("X") + " " + ByteList; }
    }
}
