/*
 * Connects to dive computers through a desktop Bluetooth daemon by sending commands and awaiting
 * replies matched by command id. ConnectToDevice sends a connect command and waits up to
 * CONNECT_TIMEOUT_MS for the result. On success it builds a communicator over a data link that
 * also routes through the daemon, and it raises every outcome through DiveComputerConnectResult.
 * GetAvailableConnectionProtocols sends a protocols query with the same timeout and maps the
 * reply. PairIfAobt chains that query with a pair command when type 2 is requested and protocol 2
 * is offered.
 */
using System;
using System.Threading.Tasks;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Android;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using CalraTo;
using SWC_CONSOLE_SCHEMA.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Windows;
using Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10;
using SWC_CONSOLE_SCHEMA.Commands;
using Assets.Scripts.Communication.DeviceCommunication.Connection;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Daemon
{
    public class ConsoleDaemonDeviceConnectorAdaptor : IDeviceConnector
    {
        /// <summary>
        /// 20,000 ms, used for both the connect and the protocols query; pairing waits 60,000 ms
        /// instead.
        /// </summary>
        public const int CONNECT_TIMEOUT_MS = 20 * 1000;
        private Action<string> _logAction;
        /// <summary>
        /// Shared with every data link this adaptor creates, so connection commands and later data
        /// traffic go through one daemon instance.
        /// </summary>
        private BTDesktopDaemon _daemon;
        private Assets.Scripts.Persistence.LocalCache.ILocalCache _localCache;

        public event EventHandler<ConnectToDiveComputerResult> DiveComputerConnectResult;


        public ConsoleDaemonDeviceConnectorAdaptor(BTDesktopDaemon daemon, Assets.Scripts.Persistence.LocalCache.ILocalCache localCache, Action<string> logAction)
        {
            _logAction = logAction;
            _logAction($"Windows10DeviceConnectorAdaptor({daemon.ToJson()},{localCache.ToJson()},logAction)");
            _daemon = daemon;
            _localCache = localCache;
        }

        /// <summary>
        /// Being async void, outcomes arrive only through DiveComputerConnectResult.
        /// </summary>
        public async void ConnectToDevice(string deviceId, int connectionType, string broadcastName)
        {
            await new WaitForUpdate();

            DateTime start = DateTime.Now;
            // SendCommand returns an id that ExpectResponse uses to pair this request with its
            // reply.
            var resultCommandId = _daemon.SendCommand(new ConnectCommand()
            {
                CommandName = "connect",
                ConnectionType = connectionType,
                DeviceID = deviceId
            });
            ConnectionResultResponse connectionResult = await _daemon.ExpectResponse<ConnectionResultResponse>(CONNECT_TIMEOUT_MS, resultCommandId);

            // Keeps the caller's deviceId, while ConnectedDevice below takes DeviceId,
            // ConnectionType and ConnectionProtocol from the daemon's reply.
            ConnectToDiveComputerResult result = new ConnectToDiveComputerResult()
            {
                Success = connectionResult.Success,
                ErrorCode = connectionResult.ErrorCode,
                ErrorMessage = connectionResult.ErrorMessage,
                DeviceId = deviceId
            };

            if (!connectionResult.Success)
            {
                DiveComputerConnectResult?.Invoke(this, result);
                return;
            }

            Assets.Scripts.Communication.DeviceCommunication.Application.IDiveComputerCommunicator communicator = null;
            try
            {
                // The data link uses the connection type from the reply rather than the requested
                // one, and protocol 1 is passed to the factory.
                communicator = await QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveComputerCommunicatorFactory.Construct(1, broadcastName, new ConsoleDaemonDiveComputerDataLinkAdaptor(deviceId, connectionResult.ConnectionType, _daemon), _logAction);
            }
            catch(Exception ex)
            {
                // A communicator build failure turns the successful connect result into a failure
                // with code -1 and the inner message, wrapping the exception under
                // COMMUNICATOR_ERROR.
                Exception e = new Exception("COMMUNICATOR_ERROR", ex);
                result.Success = false;
                result.ErrorCode = -1;
                result.ErrorMessage = ex.Message;
                result.Exception = e;
                DiveComputerConnectResult?.Invoke(this, result);
                return;
            }

            result.ConnectedDevice = new QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.ConnectedOneTimeDevice()
            {
                ConnectionType = connectionResult.ConnectionType,
                ConnectionProtocol = connectionResult.ConnectionProtocol,
                DeviceId = connectionResult.DeviceId,
                Communicator = communicator,
                BroadcastName = broadcastName
            };

            // Covers the daemon round trip and communicator construction, and is logged before the
            // success event is raised.
            LogManager.Trace($"Connect took this long: {DateTime.Now - start}");
            DiveComputerConnectResult?.Invoke(this, result);

        }

        /// <summary>
        /// Pairs only when the type is 2, the protocols query succeeds, and protocol 2 is listed;
        /// otherwise it returns without pairing. The pairing reply is only logged, not returned.
        /// </summary>
        private async Task PairIfAobt(string deviceId, int connectionType)
        {
            _logAction($"PairIfAobt({deviceId},{connectionType})");
            if (connectionType != 2) //if not aobt 
            {
                return;
            }

            ConnectionProtocolResult result = await GetAvailableConnectionProtocols(deviceId, connectionType);
            if (!result.Success)
            {
                return;
            }

            if (result.ConnectionProtocols.Contains(2))
            {
                var pairingCommandId = _daemon.SendCommand(new PairCommand()
                {
                    CommandName = "pair",
                    DeviceID = deviceId,
                    ConnectionType = connectionType
                });
                // Allows up to 60,000 ms, three times the connect timeout.
                PairingResultResponse pairingResult = await _daemon.ExpectResponse<PairingResultResponse>(60*1000, pairingCommandId); //long running
                CalraTo.LogManager.Trace($"paiing result: {pairingResult.ToJson()}");
            }
        }

        /// <summary>
        /// Follows the same request pattern as ConnectToDevice: send a protocols command, await its
        /// reply by id, and copy the status fields and protocol list into the result.
        /// </summary>
        public async Task<ConnectionProtocolResult> GetAvailableConnectionProtocols(string deviceId, int connectionType)
        {
            _logAction($"GetAvailableConnectionProtocols({deviceId},{connectionType})");

            var resultCommandId = _daemon.SendCommand(new GetProtocolsCommand()
            {
                CommandName = "protocols",
                ConnectionType = connectionType,
                DeviceID = deviceId
            });
            QueryConnectionProtocolResultResponse queryResult = await _daemon.ExpectResponse<QueryConnectionProtocolResultResponse>(CONNECT_TIMEOUT_MS, resultCommandId);

            ConnectionProtocolResult connectionRresult = new ConnectionProtocolResult()
            {
                Success = queryResult.Success,
                ErrorCode = queryResult.ErrorCode,
                ErrorMessage = queryResult.ErrorMessage,
                ConnectionProtocols = queryResult.ConnectionProtocols
            };

            return connectionRresult;

        }
    }

}
