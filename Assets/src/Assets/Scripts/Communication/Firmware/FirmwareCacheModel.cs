using System.Xml.Linq;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;

namespace Assets.Scripts.Communication.Firmware
{
    /// <summary>
    /// Holds the last firmware fetch response, its manifest and the time the next fetch is due.
    /// </summary>
    public class FirmwareCacheModel
    {
        public FirmwareInformationResponse LastFetchResponse;
        public long NextFetchTime;
        public XDocument FirmwareManifestDocument;
    }
}
