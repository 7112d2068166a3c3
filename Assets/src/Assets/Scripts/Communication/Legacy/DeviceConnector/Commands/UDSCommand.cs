/*
 * UDS command whose payload is the byte-list string, printed unchanged after the device ID.
 */
namespace Assets.Scripts.Communication.Legacy.DeviceConnector.Commands
{
    public class UDSCommand : ConnectorCommand
    {
        public string ByteList { get; set; }

        public override string ToString() { return Command + " " + DeviceId.ToString("X") + " " + ByteList; }
    }
}
