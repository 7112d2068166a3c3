using System.Xml.Linq;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;

namespace Assets.Scripts.Communication.Firmware
{
    /// <summary>
    /// Holds the last firmware fetch response (an unsuccessful one with no firmware until the first fetch
    /// ends), its manifest and the time the next fetch is due.
    /// </summary>
    public class FirmwareCacheModel
    {
        public FirmwareInformationResponse LastFetchResponse = new FirmwareInformationResponse();
        public long NextFetchTime;
        public XDocument FirmwareManifestDocument;
    }
}
