/*
 * Declares an empty class with only a parameterless constructor.
 */
using Assets.Scripts.Communication.DeviceCommunication.Discovery;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Mock
{
public class Windows10MockDeviceConnector
{
    public Windows10MockDeviceConnector(){}
}
}
