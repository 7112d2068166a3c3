/*
 * Compressed upload that adds a one-byte format to the upload fields; ToString puts the format in
 * hex between size and path, so the default 16 prints as "10".
 */
namespace Assets.Scripts.Communication.Legacy.DeviceConnector.Commands
{
    public class UploadCompressedCommand : ConnectorCommand
    {
        public uint MemAddress { get; set; }
        public uint MemSize { get; set; }
        public string FilePath { get; set; }
        public byte Format { get; set; }
        
        public override string ToString()
        {
            return Command + " " + DeviceId.ToString("X") + " " + MemAddress.ToString("X") + " " + MemSize.ToString("X") + " " + Format.ToString("X") + " " + FilePath;
        }
    }
}
