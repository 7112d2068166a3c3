/*
 * Forwards Bluetooth Classic and Bluetooth LE operations from C# to a single Java connector object
 * created through Unity's JNI bridge. A lazily created singleton owns that object and hands it a
 * BroadcastReceiverCallback at construction. Each method calls a Java method by name, and most
 * first attach the current thread to the JVM. Java result objects are turned into C# DTOs with
 * ToCSharpDto, and outgoing byte arrays are passed as sbyte arrays. Methods marked async without
 * an await make the Java call on the caller's thread before returning; only ConnectBTClassicAsync,
 * WriteCharacteristicAsync and SendRFCommAsync move work to another thread.
 */
using System;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.QuabeRix.Modules.Bluetooth;
using Assets.Scripts.Communication.DeviceCommunication.DataLink;
using System.Threading.Tasks;
using System.Threading;
using UnityEngine;

namespace Assets.Scripts.Communication.DeviceCommunication.Connection.Android
{
  public class NativeConnectorWrapper
  {
    /// <summary>
    /// Shared instance, created on the first read of Instance and returned unchanged afterwards.
    /// </summary>
    private static NativeConnectorWrapper _instance;

    /// <summary>
    /// Set in GetDeviceConnector and passed to the Java constructor, so it exists whenever an
    /// instance exists.
    /// </summary>
    public BroadcastReceiverCallback BroadcastReceiverCallback;
    /// <summary>
    /// Static Java connector that every forwarding method calls into; it stays null if the Java
    /// constructor threw.
    /// </summary>
    private static AndroidJavaObject _connector;

    /// <summary>
    /// Private so the only way to obtain an instance is the Instance property.
    /// </summary>
    private NativeConnectorWrapper()
    {
      _connector = GetDeviceConnector();
    }

    public static NativeConnectorWrapper Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new NativeConnectorWrapper();
        }

        return _instance;
      }
    }

    private AndroidJavaObject GetDeviceConnector()
    {
      // JNI calls need the calling thread attached to the JVM, so every path that creates or calls
      // Java objects attaches first.
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      AndroidJavaObject connector = null;
      try
      {
        BroadcastReceiverCallback = new BroadcastReceiverCallback();
        connector = new AndroidJavaObject("com.tordefen.swc.connection.DeviceConnector", BroadcastReceiverCallback);
      }
      catch(Exception ex)
      {
        LogManager.Trace("Exception when instantiating connector. " + ex.ToString(), LogManager.LOGLEVEL.ERROR);
      }
      return connector;
    }

    public void SetLogLevel(int level)
    {
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      _connector.Call("SetLogLevel", level);
    }

    public async Task<DisconnectFromDiveComputerResult> DisconnectFromLeDevice(string address)
    {
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      return _connector.Call<AndroidJavaObject>("DisconnectFromLeDevice", address).ToCSharpDto<DisconnectFromDiveComputerResult>();
    }

    public async Task<DisconnectFromDiveComputerResult> DisconnectFromClassicDeviceAsync(string address)
    {
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      return _connector.Call<AndroidJavaObject>("DisconnectFromClassicDevice", address).ToCSharpDto<DisconnectFromDiveComputerResult>();
    }

    public async Task<ConnectToDiveComputerResult> ConnectBTClassicAsync(string address)
    {
      AndroidJavaObject nativeResult = null;

      // Runs the blocking Java connect call on a thread-pool thread, which the lambda attaches
      // before calling.
      await System.Threading.Tasks.Task.Run(() =>
      {
        AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
        nativeResult = _connector.Call<AndroidJavaObject>("ConnectBTClassic", address);
      });

      // Waits through TaskEx.WaitWhile until the condition nativeResult == null no longer holds,
      // then converts the Java result.
      await TaskEx.WaitWhile(() => nativeResult == null, 25, -1);
      return nativeResult.ToCSharpDto<ConnectToDiveComputerResult>();
    }

    public async Task<ConnectToDiveComputerResult> ConnectBTLEAsync(string address, BluetoothGattCallback callback)
    {
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      // The Java side receives the C# callback object along with the address.
      return _connector.Call<AndroidJavaObject>("ConnectBTLE", address, callback).ToCSharpDto<ConnectToDiveComputerResult>();
    }

    public async Task discoverServicesAsync(string address)
    {
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      _connector.Call("discoverServices", address);
    }

    public async Task subscribeToCharacteristicAsync(string bluetoothAddress, string service, string characteristic)
    {
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      _connector.Call("subscribeToCharacteristic", bluetoothAddress, service, characteristic);
    }

    public int WriteCharacteristic(string bluetoothAddress, string service, string characteristic, byte[] data)
    {
      // Unity passes sbyte[] to Java as byte[], which is signed, so the data is converted; for
      // example 192 becomes -64.
      return _connector.Call<int>("writeCharacteristic", bluetoothAddress, service, characteristic, data.ToSbyteArray());
    }

    /// <summary>
    /// Runs the write on a thread-pool thread that is attached for the call and detached
    /// afterwards, then copies the Java status code into writeStatus through ContinueWith.
    /// </summary>
    public async Task<int> WriteCharacteristicAsync(string bluetoothAddress, string service, string characteristic, byte[] data)
    {
      var writeStatus = 0;

      await System.Threading.Tasks.Task.Run(() =>
      {
        AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
        var status = WriteCharacteristic(bluetoothAddress, service, characteristic, data);
        // Detaches so the pool thread is not left attached to the JVM once the write returns.
        AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.DetachCurrentThread());
        return status;
      }).ContinueWith(t => { writeStatus = t.Result; }).ConfigureAwait(false);

      return writeStatus;
    }

    public async Task<byte[]> readCharacteristicAsync(string bluetoothAddress, string service, string characteristic)
    {
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      // Unity's JNI bridge converts the Java byte array return value straight into a C# byte[].
      return _connector.Call<byte[]>("readCharacteristic", bluetoothAddress, service, characteristic);
    }

    public void ChangeLeMtu(string bluetoothAddress, int newMtu)
    {
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      _connector.Call("ChangeLeMtu", bluetoothAddress, newMtu);
    }

    public async Task ScanForServicesAsync(string address)
    {
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      _connector.Call("ScanForServices", address);
    }

    /// <summary>
    /// Builds a diagnostic line, for example "Read thread information: Background[True] Thread
    /// Pool[True] Thread ID[7]\n".
    /// </summary>
    public string ThreadMsg(string taskName)
    {
      var thread = Thread.CurrentThread;
      var msg = $"{taskName} thread information: " +
                $"Background[{thread.IsBackground}] " +
                $"Thread Pool[{thread.IsThreadPoolThread}] " +
                $"Thread ID[{thread.ManagedThreadId}]\n";
      return msg;
    }

    public DataLinkReadResult<byte[]> ReadRfComm(string address)
    {
      // Same conversion as ReadRFCommAsync, but with no thread attach and no null check on the
      // Java result.
      return _connector.Call<AndroidJavaObject>("readRFComm", address).ToCSharpDto<DataLinkReadResult<byte[]>>();
    }

    public DataLinkReadResult<byte[]> ReadFrameGuardClause(string address)
    {
      return _connector.Call<AndroidJavaObject>("readFrameGuardClause", address).ToCSharpDto<DataLinkReadResult<byte[]>>();
    }

    public async Task<DataLinkReadResult<byte[]>> ReadRFCommAsync(string address)
    {
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      // Task.FromResult wraps a Java call that has already finished, so the read happens
      // synchronously on the attached thread.
      var latestResult = await Task.FromResult(_connector.Call<AndroidJavaObject>("readRFComm", address)).ConfigureAwait(true);

      // A null Java result is turned into a failed DTO with ErrorCode -1 rather than being
      // converted.
      return latestResult == null ? new DataLinkReadResult<byte[]>(){ ErrorCode = -1, Success  = false, ErrorMessage = "Null result :("} 
        : latestResult.ToCSharpDto<DataLinkReadResult<byte[]>>();
    }

    public async Task<DataLinkSendResult> SendRFCommAsync(string address, byte[] bytes)
    {
      // The attach that follows the await applies to whatever thread the method resumes on, so the
      // order of these two lines matters.
      await new WaitForBackgroundThread();
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());

      return (await Task.FromResult(_connector.Call<AndroidJavaObject>("sendRFComm", address, bytes.ToSbyteArray()))).ToCSharpDto<DataLinkSendResult>();
    }

    public DataLinkSendResult SendRFComm(string address, byte[] bytes)
    {
      return _connector.Call<AndroidJavaObject>("sendRFComm", address, bytes.ToSbyteArray()).ToCSharpDto<DataLinkSendResult>();
    }

    /// <summary>
    /// These three codes select which Java priority method is called; SetConnectionPriorityAsync
    /// and SetConnectionPriority both switch on them.
    /// </summary>
    public const int CONNECTION_PRIORITY_BALANCED = 0;
    public const int CONNECTION_PRIORITY_HIGH = 1;
    public const int CONNECTION_PRIORITY_LOW_POWER = 2;
    /// <summary>
    /// Byte 0xC0; passed to Java as a signed byte it would be -64.
    /// </summary>
    public const byte SLIP_END = 192;

    public async Task<bool> SetConnectionPriorityAsync(string address, int connectionPriority)
    {
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      bool result = false;
      // Any code other than 0, 1 or 2 skips the Java call, and the method returns false.
      switch (connectionPriority)
      {
        case CONNECTION_PRIORITY_BALANCED:
          {
            result = _connector.Call<bool>("SetConnectionPriorityBalanced", address);
          }
          break;
        case CONNECTION_PRIORITY_HIGH:
          result = _connector.Call<bool>("SetConnectionPriorityHigh", address);
          break;
        case CONNECTION_PRIORITY_LOW_POWER:
          result = _connector.Call<bool>("SetConnectionPriorityLow", address);
          break;
        default:
          break;
      }

      return result;
    }

    /// <summary>
    /// Same mapping as SetConnectionPriorityAsync, but without attaching the thread first.
    /// </summary>
    public bool SetConnectionPriority(string address, int connectionPriority)
    {
      var result = false;
      switch (connectionPriority)
      {
        case CONNECTION_PRIORITY_BALANCED:
          {
            result = _connector.Call<bool>("SetConnectionPriorityBalanced", address);
          }
          break;
        case CONNECTION_PRIORITY_HIGH:
          result = _connector.Call<bool>("SetConnectionPriorityHigh", address);
          break;
        case CONNECTION_PRIORITY_LOW_POWER:
          result = _connector.Call<bool>("SetConnectionPriorityLow", address);
          break;
        default:
          break;
      }

      return result;
    }

    public bool IsBluetoothEnabled()
    {
      AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());
      // Returns the Java boolean directly, with no conversion through a DTO.
      return _connector.Call<bool>("IsBluetoothEnabled");
    }
  }
}
