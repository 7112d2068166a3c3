using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;

namespace QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers
{
    /// <summary>
    /// The bytes of one downloaded log, with the handler kind that fetched them.
    /// </summary>
    public class DownloadResponse : DiveComputerResponse<byte[]>
    {
        public DiveComputerDownloadHandlerFactory.TypeOfHandler DownloadType { get; set; }
    }
}
