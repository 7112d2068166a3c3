/*
 * Download variant that carries a memory address and a file path; ToString prints the address in
 * hex and the path unchanged.
 */
namespace Assets.Scripts.Communication.Legacy.DeviceConnector.Commands
{
    public class DownloadCommand : ConnectorCommand
    {
        public uint MemAddress { get; set; }
        public string FilePath { get; set; }
        
        public override string ToString() { return Command + " " + DeviceId.ToString("X") + " " + MemAddress.ToString("X") + " " + FilePath; }
    }
}
