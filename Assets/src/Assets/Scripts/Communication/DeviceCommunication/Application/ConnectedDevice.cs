/*
 * Pairs a dive-computer communicator with an integer connection type, both as plain settable
 * properties.
 */
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.QuabeRix;

namespace Assets.Scripts.Communication.DeviceCommunication.Application
{
  public class ConnectedDevice
  {
    public IDiveComputerCommunicator DiveComputerCommunicator { get; set; }

    public int ConnectionType { get; set; }
  }
}
