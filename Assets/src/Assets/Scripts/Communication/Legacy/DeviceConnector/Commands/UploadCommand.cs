/*
 * Upload variant with a memory address, size and file path; ToString prints the address and size
 * in hex, then the path as given.
 */
namespace Assets.Scripts.Communication.Legacy.DeviceConnector.Commands
{
    public class UploadCommand : ConnectorCommand
    {
        public uint MemAddress { get; set; }
        public uint MemSize { get; set; }
        public string FilePath { get; set; }
        
        public override string ToString()
        {
            return Command + " " + DeviceId.ToString("X") + " " + MemAddress.ToString("X") + " " + MemSize.ToString("X") + " " + FilePath;
        }
    }
}
