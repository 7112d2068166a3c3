/*
 * Connects to a dive computer on Android and reports the outcome only through the
 * DiveComputerConnectResult event, never through a return value. ConnectToDevice first checks
 * Bluetooth through the shared NativeConnectorWrapper, then branches on connectionType. Types 1
 * and 3 take a classic path that connects, builds a data link and communicator, and raises the
 * event once. Type 2 takes a low-energy path whose success is finished later in
 * CallbackOnOnSubscribedToCharacteristic, after the GATT callback reports a subscription; that
 * handler initializes the link, probes the device for its serial number, and only then raises
 * success. Any other type raises an error result.
 */
using CalraTo;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Discovery;
using System;
using UnityEngine;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers;
using Assets.Scripts.Persistence.LocalCache;
using System.Threading.Tasks;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveCAN;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Android
{
    /// <summary>
    /// Callers must subscribe to DiveComputerConnectResult before calling ConnectToDevice, because
    /// every outcome, failures included, arrives through that event.
    /// </summary>
    public class AndroidDeviceConnectorAdaptor : IDeviceConnector
    {
        /// <summary>
        /// Taken from NativeConnectorWrapper.Instance, so every adaptor shares one native
        /// connector; it is passed on to the data links and the GATT callback.
        /// </summary>
        private NativeConnectorWrapper _nativeConnectorWrapper;
        private Action<string> _logAction;
        private ILocalCache _localCache;

        /// <summary>
        /// On the low-energy path the result can come from several handlers, and for the GATT 133
        /// case the sender is whatever the callback passed, not this adaptor.
        /// </summary>
        public event EventHandler<ConnectToDiveComputerResult> DiveComputerConnectResult;

        public AndroidDeviceConnectorAdaptor(ILocalCache localCache, Action<string> logAction)
        {
            _logAction = logAction;
            _logAction($"AndroidDeviceConnectorAdaptor({localCache.ToJson()},logAction)");
            _localCache = localCache;
            _nativeConnectorWrapper = NativeConnectorWrapper.Instance;

            Debug.LogWarning("Instantiated deviceConnector");
        }

        /// <summary>
        /// Being async void, the caller cannot await completion or catch exceptions thrown after
        /// the first await.
        /// </summary>
        public async void ConnectToDevice(string deviceId, int connectionType, string broadcastName)
        {
            _logAction($"ConnectToDevice({deviceId},{connectionType})");

            // Fails with error code 4 before any connection work when Bluetooth is off.
            if (!_nativeConnectorWrapper.IsBluetoothEnabled())
            {
                DiveComputerConnectResult?.Invoke(this, new ConnectToDiveComputerResult()
                {
                    Success = false,
                    ErrorCode = 4,
                    ErrorMessage = "Bluetooth Not enabled"
                });
                return;
            }

            // Captured here and passed to the subscription handler so the low-energy path can log
            // the total connect duration.
            DateTime start = DateTime.Now;

            switch (connectionType)
            {
                // Types 1 and 3 share the classic path; the communicator is built with protocol 1
                // either way, while ConnectionType keeps the caller's value.
                case 1:
                case 3:
                    CalraTo.LogManager.Trace("Attempting to connect BT Classic");
                    ConnectToDiveComputerResult classicConnectionresult = await _nativeConnectorWrapper.ConnectBTClassicAsync(deviceId);
                    // DeviceId is set on the native result because this same object is raised
                    // whether or not Success is true.
                    classicConnectionresult.DeviceId = deviceId;
                    if (classicConnectionresult.Success)
                    {
                        // Construct is awaited inside the initializer, so the event is not raised
                        // until the data link and communicator exist; if Construct throws, this
                        // path raises no event.
                        classicConnectionresult.ConnectedDevice = new ConnectedOneTimeDevice()
                        {
                            ConnectionProtocol = 1,
                            DeviceId = deviceId,
                            ConnectionType = connectionType,
                            BroadcastName = broadcastName,
                            Communicator = await DiveComputerCommunicatorFactory.Construct(1, broadcastName, new QuabeRix.Modules.DiveComputer.DeviceCommunication.DataLink.Android.AndroidBTClassicDataLink(deviceId, _nativeConnectorWrapper, _logAction), _logAction)
                        };
                    }

                    DiveComputerConnectResult?.Invoke(this, classicConnectionresult);
                    break;
                case 2:
                    CalraTo.LogManager.Trace("Attempting to connect BTLE");


                    // Attaches the current thread to the JVM before the Java-backed
                    // BluetoothGattCallback is created; the helper receives the attach result
                    // code.
                    AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
                    BluetoothGattCallback callback = new BluetoothGattCallback(_nativeConnectorWrapper, deviceId);
                    CalraTo.LogManager.Trace("After callback instantiation");


                    // Handlers are attached before ConnectBTLEAsync is awaited so no event from
                    // the callback is missed; the lambda captures the arguments and the callback
                    // itself for the follow-up handler.
                    callback.OnSubscribedToCharacteristic += (object sender, OnSubscribedEventArgs args) => {
                        CallbackOnOnSubscribedToCharacteristic(sender, args, deviceId, connectionType, start, broadcastName, callback);
                    };

                    callback.OnGattErrorFromStateChange += (object sender, System.EventArgs args) => {
                        DiveComputerConnectResult?.Invoke(sender, new ConnectToDiveComputerResult()
                        {
                            ErrorCode = 133, //Gatt 133
                            ErrorMessage = BluetoothErrorStrings.ERROR_GATT133,
                            Success = false,
                            DeviceId = deviceId
                        });
                    };

                    // This await only covers starting the connection; a successful result raises
                    // nothing here, since success is reported later from the subscription handler.
                    ConnectToDiveComputerResult result = await _nativeConnectorWrapper.ConnectBTLEAsync(deviceId, callback);
                    CalraTo.LogManager.Trace("Initial connectionResult here:" + Newtonsoft.Json.JsonConvert.SerializeObject(result));

                    if (!result.Success)
                    {
                        DiveComputerConnectResult?.Invoke(this, new ConnectToDiveComputerResult()
                        {
                            ErrorMessage = result.ErrorMessage,
                            ErrorCode = result.ErrorCode,
                            DeviceId = deviceId
                        });
                    }

                    break;
                default:
                    // Any type other than 1, 2 or 3 gets error 275 without touching the native
                    // layer.
                    DiveComputerConnectResult?.Invoke(this, new ConnectToDiveComputerResult()
                    {
                        ErrorCode = 275,
                        ErrorMessage = $"Invalid connection type: {connectionType}",
                        Success = false,
                        DeviceId = deviceId
                    });
                    break;
            }
        }


        /// <summary>
        /// Finishes the low-energy connection in three checked stages: subscription success (error
        /// 162), link initialization (error 404), then a serial-number request (the device's own
        /// code). Each failure raises one result and returns; success is raised only after all
        /// three pass.
        /// </summary>
        private async void CallbackOnOnSubscribedToCharacteristic(object sender, OnSubscribedEventArgs onSubscribeArgs, string deviceId, int connectionType, DateTime start, string broadcastname, BluetoothGattCallback callback)
        {
            CalraTo.LogManager.Trace($"AndroidDeviceConnectorAdapter.CallbackOnOnSubscribedToCharacteristic({deviceId}) {onSubscribeArgs.Success}");
            if (!onSubscribeArgs.Success)
            {
                DiveComputerConnectResult?.Invoke(this, new ConnectToDiveComputerResult()
                {
                    ErrorMessage = "Could not connect to Tordefen Service",
                    ErrorCode = 162,
                    DeviceId = deviceId
                });
                return;
            }


            // The link reuses the callback that just subscribed, so data flows over that same GATT
            // connection.
            DataLink.Android.AndroidBTLEDataLink btleLink = new QuabeRix.Modules.DiveComputer.DeviceCommunication.DataLink.Android.AndroidBTLEDataLink(deviceId, _nativeConnectorWrapper, callback, _logAction);

            if (!(await btleLink.Initialize()))
            {
                DiveComputerConnectResult?.Invoke(this, new ConnectToDiveComputerResult()
                {
                    Success = false,
                    DeviceId = deviceId,
                    ConnectedDevice = null,
                    ErrorCode = 404,
                    ErrorMessage = "Could not finish connecting. MTU did not change."
                });
                return;
            }

            //make sure we can talk to DC? 30/08/2022
            DiveCANCommunicator controller = new DiveComputer.DeviceCommunication.Application.DiveCAN.DiveCANCommunicator(btleLink, SupportedCommandsByDC.FullCommandList, SetTimeStyle.NO_TIMEZONE, 128);
            DiveComputerResponse<string> serial = await controller.GetSerialNumberAsync();
            if (!serial.Success)
            {
                DiveComputerConnectResult?.Invoke(this, new ConnectToDiveComputerResult()
                {
                    ErrorMessage = "Could not communicate with dive computer",
                    ErrorCode = serial.ErrorCode,
                    DeviceId = deviceId
                });
                return;
            }

            // Raised only after Construct completes, because it is awaited inside the initializer.
            DiveComputerConnectResult?.Invoke(this, new ConnectToDiveComputerResult()
            {
                Success = true,
                DeviceId = deviceId,
                ConnectedDevice = new ConnectedOneTimeDevice()
                {
                    DeviceId = deviceId,
                    ConnectionProtocol = 1,
                    ConnectionType = connectionType,
                    BroadcastName = broadcastname,
                    Communicator = await DiveComputerCommunicatorFactory.Construct(1, broadcastname, btleLink, _logAction)
                }
            });

            // Logged after the event is invoked, so the duration includes the time synchronous
            // handlers take.
            CalraTo.LogManager.Trace($"Connect to[{deviceId}] took {DateTime.Now - start}");
        }

        /// <summary>
        /// Logs and then always throws NotSupportedException, so this adaptor offers no protocol
        /// query.
        /// </summary>
        Task<ConnectionProtocolResult> IDeviceConnector.GetAvailableConnectionProtocols(string deviceId, int connectionType)
        {
            _logAction($"GetAvailableConnectionProtocols({deviceId},{connectionType})");
            throw new NotSupportedException();
        }
    }
}
