/*
 * Stands in for a real device connector by matching connection requests against a supplied list of
 * mock dive computers. ConnectToDevice returns nothing, so callers must subscribe to
 * DiveComputerConnectResult before calling: the Bluetooth check, the no-match case and success are
 * each reported only by raising that event. On a match it builds a MockDataLink driven by that
 * mock's script. It then awaits a communicator from DiveComputerCommunicatorFactory before raising
 * success. GetAvailableConnectionProtocols reports failure for any input.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.Mock;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Mock;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using CalraTo;
using Assets.Scripts.Persistence.LocalCache;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.DeviceCommunication.Connection;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Mock
{
public class MockDeviceConnector : IDeviceConnector
{
    private Action<string> _logAction;
    private List<MockDiveComputer> _mockDiveComputers;
    private ILocalCache _localCache;

    public MockDeviceConnector(List<MockDiveComputer> mockComputers, ILocalCache localCache, Action<string> logAction)
    {
        _logAction = logAction;
        _logAction($"GetAvailableConnectionProtocols( {mockComputers.ToJson()}, {localCache.ToJson()}, logAction)");
        _mockDiveComputers = mockComputers;

        _localCache = localCache;
    }

    public event EventHandler<ConnectToDiveComputerResult> DiveComputerConnectResult;

    /// <summary>
    /// Being async void, control returns to the caller at the factory await, and the outcome
    /// reaches the caller only through the event.
    /// </summary>
    public async void ConnectToDevice(string deviceId, int connectionType, string broadcastName = "Tordefen Device")
    {
        _logAction($"ConnectToDevice( {deviceId}, {connectionType})");

        if (!IsBluetoothEnabled())
        {
            DiveComputerConnectResult?.Invoke(this, new ConnectToDiveComputerResult()
            {
                Success = false, ErrorCode = 4, ErrorMessage = "Bluetooth Not enabled"
            });
            return;
        }

        MockDiveComputer mockDiveComputer = null;
        // The first entry whose ConnectionId equals deviceId and whose stored type MockHelpers
        // accepts as compatible wins; later duplicates are never considered.
        foreach (var dc in _mockDiveComputers)
        {
            if (dc.ConnectionId == deviceId && MockHelpers.AreCompatibleBtProtocols(dc.ConnectionType, connectionType))
            {
                mockDiveComputer = dc;
                break;
            }
        }
        
        if (mockDiveComputer == null)
        {
            // ErrorCode -1 with the requested DeviceId echoed back signals that no mock matched.
            DiveComputerConnectResult?.Invoke(this, new ConnectToDiveComputerResult()
            {
                ErrorCode = -1, ErrorMessage = "No Mock Dive Computer of that type and id attached.", DeviceId = deviceId
            });
            return;
        }

        // The link gets the requested connectionType, not the matched mock's stored
        // ConnectionType, plus a script object built from the mock's DataLinkScript.
        MockDataLink link = new MockDataLink(connectionType, new MockDataLinkScript(mockDiveComputer.DataLinkScript));
        // The communicator is awaited inside the initializer, so the success event is raised only
        // after the factory finishes.
        DiveComputerConnectResult?.Invoke(this, new ConnectToDiveComputerResult()
        {
            Success = true, DeviceId = deviceId, ConnectedDevice = new ConnectedOneTimeDevice()
            {
                DeviceId = deviceId, ConnectionType = connectionType, ConnectionProtocol = mockDiveComputer.ConnectionProtocol,
                BroadcastName = broadcastName,
                Communicator = await DiveComputerCommunicatorFactory.Construct((int)mockDiveComputer.ConnectionProtocol,
                    broadcastName, link, _logAction),
            }
        });
    }

    /// <summary>
    /// Returns true unconditionally, so ConnectToDevice always proceeds past the Bluetooth check.
    /// </summary>
    private bool IsBluetoothEnabled()
    {
        //Not implementing
        return true;
    }

    public Task<ConnectionProtocolResult> GetAvailableConnectionProtocols(string deviceId, int connectionType)
    {
        _logAction($"GetAvailableConnectionProtocols( {deviceId}, {connectionType})");

        // A completed task with Success false and ErrorCode -1, whatever the arguments.
        return Task.FromResult(new ConnectionProtocolResult { Success = false, ErrorCode = -1 });
    }
}
}
