/*
 * Implements IConnectedDevice as a settable holder for a device id, connection type and protocol
 * codes, and a communicator.
 */
using Assets.QuabeRix;
using QuabeRixXml;

namespace Assets.Scripts.Communication.DeviceCommunication.Application
{
  public class ConnectedOneTimeDevice : IConnectedDevice
  {
    public string DeviceId { get; set; }

    public int ConnectionType { get; set; }

    public int ConnectionProtocol { get; set; }

    public IDiveComputerCommunicator Communicator { get; set; }
  }
}
