/*
 * Runs a dive computer session over an injected connector and transfer state machine: connecting,
 * identifying the device, initializing it, reading manifests, downloading logs, and sending
 * settings, images or firmware. Connecting is a chain of events. DeviceConnected sends a
 * device-list request, and its reply triggers an AI check, an optional clock sync and an OEM read
 * before OnConnectionFinalized fires. Multi-step exchanges on CommandComplete work because each
 * handler unsubscribes itself and subscribes the next step before sending. That way a reply
 * reaches only the step waiting for it. Manifest pages are read into a cache until a short page
 * arrives, and the records then become a queue of compressed log uploads. A static timer sends a
 * periodic serial-number read on links that need it, and many commands pause it around their
 * sends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud.Users;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Persistence;
using Assets.Scripts.Utility;
using Castle.Core;
using ezobjectpools;
using ICSharpCode.SharpZipLib.Zip;
using ManifestRecordParsers;
using MaterialUI;
using Newtonsoft.Json;
using QuabeRix.Modules.DiveComputer.Bluetooth.Permissions;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.Legacy.DeviceConnector;
using Assets.Scripts.Communication.Legacy.DeviceConnector.Commands;
using Assets.Scripts.Communication.Legacy.DeviceConnector.pc;
using QuabeRix.Modules.DiveComputer.Legacy.DivingComputer;
using QuabeRix.Modules.DiveComputer.Persistence;
using CalraTo;
using UnityEngine;
using Timer = System.Threading.Timer;

namespace QuabeRix.Modules.DiveComputer.Legacy.CommandManager
{
    using DiveComputer = QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveComputer;
using Assets.Scripts.DataManagers;

    /// <summary>
    /// The Unity component and the injectable object share one code path. Both constructors route
    /// through Initialize and then setupEventHandlers, so the connector events are wired the same
    /// way in either case.
    /// </summary>
    public class CommandManager : MonoBehaviour, ICommandManager, IDisposable
    {

        public const string FORMAT_X_STRING = "X";
        public const string HEX_FORMAT_STRING = "{0:X}";

        public const string UPLOAD_COMMAND_STRING = "upload";
        public const string UPLOAD_COMPRESSED_COMMAND_STRING = "uploadcompressed";
        public const string DEVICELIST_COMMAND_STRING = "devicelist";
        public const string WDBI_COMMAND_STRING = "wdbi";
        public const string DOWNLOAD_COMMAND_STRING = "download";
        public static string FIRMWARE_FILE_EXTENTION = ".aes";
        public static string TEST_FIRMWARE_FILE_NAME = "Perdix_AI.aes";
        public static string MANIFEST_FILE_NAME = @"/manifest.swman";
        /// <summary>
        /// Holds the local paths of the logs queued by the latest DownloadAllDiveLogs.
        /// OnAllDivesDownloaded reports its count, so the reported figure is the number of logs
        /// queued, not the number confirmed written.
        /// </summary>
        public List<string> FilePaths { get; set; }
        public static bool finishedDownloadingAllManifests = false;
        public const int DEVICE_INFORMATION_DELAY_SECONDS = 2;
        public const uint DIAGNOSTICS_ADDRESS = 0xB0000000;
        private bool m_deviceConnected = false;
        private IDiveComputerConnector _diveComputerConnector;
        private ITransferStateMachine _transferStateMachine;
        public const float DISONNECT_DELAY = 0.5f;
        public Action OnFailedInitialization;
        /// <summary>
        /// This is static, so every CommandManager instance and the static keep-alive check read
        /// and replace the same device. Initialize, Init and OnDeviceListRecieved all overwrite it.
        /// </summary>
        public static DiveComputer CurrentDiveComputer;
        public static List<DiveComputer> DiveComputerDevices { get; set; }
        /// <summary>
        /// Caches manifest records across manifest pages and reuses them later. StartDiveLogFlow
        /// skips the device query while this list is non-empty. DeviceInformation and Disconnect
        /// are the only places that empty it.
        /// </summary>
        private List<ManifestRecord> downloadedManifestRecords;
        private static CommandManager m_Instance;
        public Action<DiveComputer> OnConnectionFinalized;
        public Action OnDeviceConnecting;
        /// <summary>
        /// A single static timer shared by all instances, firing every KEEP_ALIVE_TIME milliseconds
        /// (4000, so every 4 s). Its Enabled flag is the only record of whether keep-alive is
        /// running.
        /// </summary>
        private static readonly System.Timers.Timer KeepAliveTimer = new System.Timers.Timer {Interval = KEEP_ALIVE_TIME};
        private const double KEEP_ALIVE_TIME = 4000.0;
        public Action<ManifestRecord[]> OnManifestDownloadComplete;
        public Action<int> OnDivesDownloaded;
        public Action OnFirmwareUpdated;
        public Action OnDisconnect;

        public delegate string[] DelegateImportDiveLogFunction(string filePath);

        public DelegateImportDiveLogFunction ImportDiveLogFunction;
        /// <summary>
        /// Holds the single pending reply for ReadCommandAsync, so overlapping ReadCommandAsync
        /// calls would write to the same slot.
        /// </summary>
        private CommandCompleteEventArgs _readEventArgs;

        private static string _removeInfoPatternRegex = @"[\[\]Info#]";
        /// <summary>
        /// Replaceable parser applied to successful read replies in ReadCommandAsync. It defaults
        /// to the desktop format parser below.
        /// </summary>
        public static Func<string, string> ProcessInfoCommandArgumentResponse = ProcessCommandArgResponseDesktop;
        
        public static CommandManager instance
        {
            get
            {
                // Looked up lazily from the scene on first access. This getter is the only place
                // m_Instance is assigned.
                if (m_Instance == null)
                {
                    m_Instance = FindObjectOfType<CommandManager>();
                }
                return m_Instance;
            }
        }

        public CommandManager(IDiveComputerConnector idc, ITransferStateMachine idt, DiveComputer cdc = null,
            DelegateImportDiveLogFunction importFunction = null)
        {
            // Subscriptions are added here, so calling Initialize again later keeps the old
            // handlers attached to the old connector.
            Initialize(idc, idt, cdc, importFunction);
            setupEventHandlers();
        }
        
        public void Initialize(IDiveComputerConnector idc, ITransferStateMachine idt, DiveComputer cdc = null,
            DelegateImportDiveLogFunction importFunction = null)
        {
            FilePaths = new List<string>();
            // A null device is replaced with an empty DiveComputer so later property reads such as
            // Id and BluetoothProtocol have an object to read from.
            CurrentDiveComputer = cdc == null ? new DiveComputer() : cdc;
            DiveComputerDevices = new List<DiveComputer>();
            downloadedManifestRecords = new List<ManifestRecord>();
            
            _diveComputerConnector = idc;
            _transferStateMachine = idt;
            ImportDiveLogFunction = importFunction;
        }

        void Start()
        {
            // Destroys a second component once another one has been resolved as the singleton. The
            // first one found keeps running.
            if (m_Instance != null && m_Instance != this)
            {
                Destroy(gameObject);
            }
        }

        public void Init(DelegateImportDiveLogFunction importFunction)
        {
            IDiveComputerConnector idc;
            ITransferStateMachine idt;
            // The same PCConnector singleton fills both roles, as connector and as transfer state
            // machine.
            idc = PCConnector.instance;
            idt = PCConnector.instance;
            Initialize(idc, idt, new DiveComputer(), importFunction);
            setupEventHandlers();
        }

        private void setupEventHandlers()
        {
            // Event subscriptions accumulate. Running this twice against the same connector would
            // deliver each event to these handlers twice.
            _diveComputerConnector.OnBluetoothFailedInitialization += FailedBluetoothInitialization;
			_diveComputerConnector.DeviceDisconnected += BluetoothDisconnected;
			_diveComputerConnector.DeviceConnected += DeviceInformation;

            _diveComputerConnector.DeviceConnecting += StopAlternatingConnector;
            
            _transferStateMachine.OnBuildingManifest += SendNextManifest;
            _transferStateMachine.OnDeviceListReceived += OnDeviceListRecieved;
            _transferStateMachine.OnDiveLogDownloadComplete += OnDiveDownloaded;
            _transferStateMachine.OnDiveLogsDownloadComplete += OnAllDivesDownloaded;
            // The keep-alive is left off after a firmware upload. Nothing here re-enables it.
            _transferStateMachine.OnFirmwareUploadComplete += (obj, eventargs) =>
            {
                DisableKeepAlive();
                OnFirmwareUpdated?.Invoke();
            };
        }

        public void Dispose()
        {
            _diveComputerConnector.Dispose();
            _transferStateMachine.Dispose();
        }

        private void SendCommand(ConnectorCommand commandLine)
        {
            _diveComputerConnector.SendCommand(commandLine);
        }

        private void BluetoothDisconnected(object sender, System.EventArgs eventArgs)
        {
            // Clearing the flag makes a later DisconnectCoroutine skip the graceful-exit command,
            // because the link is already gone.
            m_deviceConnected = false;
            DisableKeepAlive();
            OnDisconnect?.Invoke();
        }

        public void Disconnect()
        {
            DisableKeepAlive();
            StartCoroutine(DisconnectCoroutine());
            // Clears the manifest cache so the next StartDiveLogFlow queries the device again
            // instead of reusing old records.
            this.downloadedManifestRecords = new List<ManifestRecord>();
        }

        private IEnumerator DisconnectCoroutine()
        {
            // Graceful exit is only sent while connected. The DISONNECT_DELAY wait (0.5 s) gives
            // the command time to go out before the transport is closed.
            if (this.m_deviceConnected)
            {
                Debug.Log("@()@()@()@ Disconnect in CommandManager.cs @()@()@()@");
                SendCommand( ConnectorCommand.GracefulExit(0x80));
                yield return new WaitForSeconds(DISONNECT_DELAY);
            }
            _diveComputerConnector.Disconnect();
        }
        private void StopAlternatingConnector(object sender, EventArgs eventArgs)
        {
            Debug.Log("Stopping alternating connectors!!! ");
            // This always stops the PCConnector scan, even when a different connector was
            // injected.
            PCConnector.instance.StopScan();
            OnDeviceConnecting?.Invoke();
        }

        private void FailedBluetoothInitialization(object sender, EventArgs eventArgs)
        {
            // Invoked without a null check, so a listener must be attached before a failure can
            // occur.
            OnFailedInitialization.Invoke();
        }

        private void SendNextManifest(object sender, EventArgs eventArgs)
        {
            // Reads the manifest page that UploadManifest or UploadDiagnosticsManifest wrote to
            // this path. Each page overwrites the same file.
            var filePath = AccountManager.Instance.GetCurrentDataPath();
            Debug.Log("Gots to SendNextManifest start: "+ filePath+ MANIFEST_FILE_NAME);
            var data = File.ReadAllBytes(filePath + MANIFEST_FILE_NAME);
            Debug.Log("Gots to SendNextManifest after file before parse");
            var manifestParser = new ManifestParser(data);
            ManifestParser.ManifestParserResult result = manifestParser.GetManifestRecords();
            
            switch (result.ResultCode)
            {
                // Result codes 1 to 3 show an update alert and then finish with the records cached
                // so far. The records from this page are not added.
                case 1:
                case 2:
                case 3:
                    DialogManager.ShowAlert(I2.Loc.ScriptLocalization.updates.please_update_cloud, null,
                        I2.Loc.ScriptLocalization.common.ok,
                        I2.Loc.ScriptLocalization.version_unrecognized);
                    if (_transferStateMachine.State == ConnectorTransferState.DiagnosticsManifestTransfer)
                    {
                        OnParseDiagnosticManifestComplete();
                    }
                    else
                    {
                        OnParseManifestComplete();
                    }
                    return;
    
            }
            
            ManifestRecord[] manifest = result.ManifestRecords;
            downloadedManifestRecords.AddRange(manifest);
            
            Debug.Log("Gots to SendNextManifest after parse::");
            
            // A page with at least 48 records triggers another request, and a shorter page ends
            // the loop. For example, pages of 48 and then 10 records give 58 cached records and
            // then completion. An empty first page also ends the loop.
            if (this.downloadedManifestRecords.Count == 0 || manifest.Length < 48)
            {
                if (_transferStateMachine.State == ConnectorTransferState.DiagnosticsManifestTransfer)
                {
                    OnParseDiagnosticManifestComplete();
                }
                else
                {
                    Debug.Log("Gots to SendNextManifest before complete.");
                    OnParseManifestComplete();
                }
            }
            else
            {
                Debug.Log("Gots to SendNextManifest Aking for another");
                // The transfer state picks the request path. Only UploadDiagnosticsManifest sets
                // DiagnosticsManifestTransfer, so a diagnostics session keeps requesting
                // diagnostics pages.
                if (_transferStateMachine.State == ConnectorTransferState.DiagnosticsManifestTransfer)
                {
                    UploadDiagnosticsManifest();
                }
                else
                {
                    UploadManifest();
                }
            }
        }

        private void OnParseManifestComplete(object sender = null, EventArgs eventArgs = null)
        {
            // Switching to DiveLogTransfer here is what makes DownloadAllDiveLogs queue normal log
            // uploads rather than diagnostic ones.
            _transferStateMachine.State = ConnectorTransferState.DiveLogTransfer;
            EnableKeepAliveTimerIfNeeded();
            // Invoked without a null check, and it passes every cached record, not just the last
            // page.
            OnManifestDownloadComplete.Invoke(downloadedManifestRecords.ToArray());
        }

        private void OnParseDiagnosticManifestComplete(object sender = null, EventArgs eventArgs = null)
        {
            Debug.Log("OnParseDiagnosticManifestComplete");
            // DiagnosticLogTransfer makes DownloadAllDiveLogs use the diagnostic address, size and
            // folder for every record.
            _transferStateMachine.State = ConnectorTransferState.DiagnosticLogTransfer;
            EnableKeepAliveTimerIfNeeded();
            OnManifestDownloadComplete.Invoke(downloadedManifestRecords.ToArray());
        }

        /**
         * Queue download commands for all dive logs in the manifest records
         */
        public void DownloadAllDiveLogs(ManifestRecord[] manifestRecords)
        {       
            // Reset before queuing so FilePaths lists only this batch's targets.
            FilePaths = new List<string>();
            
            foreach (var manifestRecord in manifestRecords)
            {
                // The state does not change during the loop, so every record in the batch takes
                // the same branch.
                if (_transferStateMachine.State.Equals(ConnectorTransferState.DiagnosticLogTransfer))
                {
                    AddUploadDiagnosticsLogsCommandQueue(manifestRecord);
                }
                else
                {
                    AddUploadLogsCommandQueue(manifestRecord);
                }
            }
            // Keep-alive is paused for the whole queue. OnAllDivesDownloaded re-enables it when
            // the state machine reports the batch done.
            DisableKeepAlive();
            _transferStateMachine.BeginUploadCommandQueue();
        }

        private void OnAllDivesDownloaded(object sender, EventArgs eventArgs)
        {
            EnableKeepAliveTimerIfNeeded();
            // Reports FilePaths.Count, which is the number of queued files. Invoked without a null
            // check.
            OnDivesDownloaded.Invoke(FilePaths.Count);
            var ourDevice = CurrentDiveComputer.ToCachedLinkedDevice();
            Assets.QuabeRix.Modules.Analytics.AppBehaviour.AppBehaviourAnalyticsTracker.RegisterBluetoothEvent(Assets.QuabeRix.Modules.Analytics.AppBehaviour.BluetoothEvents.BT_DiveDownload, ourDevice, true,  FilePaths.Count);
        }

        public void OnDiveDownloaded(object sender, DiveLogDownloadedEventArgs eventArgs)
        {
            Debug.Log("Processing dive: " + eventArgs.filename);
            // Diagnostic logs are only decompressed in place. Every other format is handed to
            // ImportDiveLogFunction, which must be set by then.
            switch (eventArgs.LogFormat)
            {
                case LogFormats.DiagnosticLog:
                    ExportDiagnosticLog(eventArgs);
                    break;
                default:
                    ImportDiveLogFunction.Invoke(eventArgs.filename);
                    break;
            }
        }

        private static void ExportDiagnosticLog(DiveLogDownloadedEventArgs eventArgs)
        {
            Debug.Log("This is a diagnostic log. Don't import it. " + eventArgs.filename);
            try
            {
                // The whole file is decompressed in memory before Delete runs, so a decompression
                // exception leaves the downloaded file as it was.
                byte[] bytes = ExtendedCoreParserUtilities.DiveLogByteDecompression.DecompressLog(
                    File.ReadAllBytes(eventArgs.filename), 48);
                File.Delete(eventArgs.filename);
                File.WriteAllBytes(eventArgs.filename, bytes);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Debug.LogError("Diagnostic decompression failed! " + e);
            }
        }

        private void AddUploadDiagnosticsLogsCommandQueue(ManifestRecord manifestRecord)
        {
            string tempFileName = DiveLogFileNameUtilLegacy.GetDiagnosticLogFileName(CurrentDiveComputer,
                Convert.ToInt32(manifestRecord.DiveNumber),
                DateTimeExtensions.FromUnixTime(manifestRecord.StartTime));
            
            // Diagnostic logs go to a DiagnosticLog subfolder of the account data path, unlike
            // normal logs, which sit directly in it.
            string filePath = $"{AccountManager.Instance.GetCurrentDataPath()}{Path.DirectorySeparatorChar}DiagnosticLog{Path.DirectorySeparatorChar}{tempFileName}";
            FilePaths.Add(filePath);
            // Address and size are passed as uppercase hex strings without a prefix. Here the
            // address comes from the record and the size is a fixed hex string.
            UploadCompressedCommand uploadCompressedCommand = ConnectorCommand.UploadCompressed(
                (manifestRecord.GetDiagnosticMemoryAddress()).ToString(FORMAT_X_STRING),
                "186A00", 
                filePath, 
                "10", 
                CurrentDiveComputer.Id);
            _transferStateMachine.QueueCommand(uploadCompressedCommand);
        }

        private void AddUploadLogsCommandQueue(ManifestRecord manifestRecord)
        {
            string tempFileName = DiveLogFileNameUtilLegacy.GetDiveLogFileName(CurrentDiveComputer,
                Convert.ToInt32(manifestRecord.DiveNumber),
                DateTimeExtensions.FromUnixTime(manifestRecord.StartTime));

            string filePath = AccountManager.Instance.GetCurrentDataPath() + Path.DirectorySeparatorChar + tempFileName;
            FilePaths.Add(filePath);
            
            
            
            // The device address is the device's base address plus the record's offset, written in
            // uppercase hex. For example, 0x100000 + 0x2A0 gives "1002A0", and a MemorySize of
            // 4096 gives "1000".
            UploadCompressedCommand uploadCompressedCommand = ConnectorCommand.UploadCompressed(
                (CurrentDiveComputer.PnfAddressOrSelectiveAddress() + manifestRecord.OpeningRecordAddress).ToString(FORMAT_X_STRING),
                manifestRecord.MemorySize.ToString(FORMAT_X_STRING), 
                filePath, 
                "10", 
                CurrentDiveComputer.Id);
            Debug.Log(" " + uploadCompressedCommand + " is stm null? " + (_transferStateMachine == null) +" is commandQ null? " + (_transferStateMachine != null && _transferStateMachine.GetQueuedCommands() == null));
            
            _transferStateMachine.QueueCommand(uploadCompressedCommand);
        }

        public void InitializeBluetooth(DiveComputer dc = null)
        {
            // Returns without any callback if either the permission or the service request reports
            // false, so callers get no failure event on this path.
            if (!BluetoothPermissionPlatformRequest.RequestPermissions() ||
                !BluetoothPermissionPlatformRequest.RequestBluetoothService())
            {
                return;
            }
            
            Debug.Log($"is _dive computer connector null {_diveComputerConnector == null}");
            
            // Without a known device the connector scans. A known device connects directly.
            if (dc == null)
            {
                _diveComputerConnector.ScanAndConnect();
                return;
            }

            // The protocol string is compared case-insensitively with "classic", and any other
            // value, including an empty one, selects Bluetooth Low Energy.
            _diveComputerConnector.ConnectTo(dc.BluetoothID, dc.BluetoothProtocol.ToLower() == "classic" ? CONNECTION_PROTOCOL.BLUETOOTH_CLASSIC : CONNECTION_PROTOCOL.BLUETOOTH_LOW_ENERGY);
        }

        public void ConnectTo(string deviceID, CONNECTION_PROTOCOL protocol = CONNECTION_PROTOCOL.DONT_CARE)
        {
            _diveComputerConnector.ConnectTo(deviceID, protocol);
        }
		
        public void StartDiveLogFlow()
        {
            
            // Selective-capable devices work from the manifest, reusing cached records when
            // present. Other devices dump their whole log memory into one file.
            if (CurrentDiveComputer.IsSelectiveDiveLogSupported())
            {
                Debug.Log("SELECTIVE LOG SUPPORTED");
                if (downloadedManifestRecords.Count > 0)
                {
                    // Cached records are delivered straight to listeners without contacting the
                    // device. This is invoked without a null check.
                    OnManifestDownloadComplete(downloadedManifestRecords.ToArray());
                }
                else
                {
                    UploadManifest();
                }
            }
            else
            {
                Debug.Log("LEGACY LOG SUPPORTED");
                // The legacy dump has no manifest, so the file name uses dive number 0 and the
                // current time.
                string tempFileName = DiveLogFileNameUtilLegacy.GetDiveLogFileName(CurrentDiveComputer, 0, DateTime.Now);
                string filePath = AccountManager.Instance.GetCurrentDataPath() + Path.DirectorySeparatorChar + tempFileName;
                var uploadCompressedCommand = ConnectorCommand.UploadCompressed(
                    CurrentDiveComputer.LogMemAddress.ToString(FORMAT_X_STRING),
                    CurrentDiveComputer.LogMemSize.ToString(FORMAT_X_STRING), 
                    filePath, 
                    "10", 
                    CurrentDiveComputer.Id);
                // LegacyLogTransfer is set before sending so the state machine treats the reply as
                // a whole-memory log.
                _transferStateMachine.State = ConnectorTransferState.LegacyLogTransfer;
                DisableKeepAlive();
                SendCommand(uploadCompressedCommand);
            }
        }
		

        public void StartUpdateStartUpTextFlow(string line1, string line2)
        {
            // Pauses the periodic serial-number read around the send, then resumes it if the link
            // needs keep-alive.
            DisableKeepAlive();
            SendCommand(ConnectorCommand.UpdateStartupText(line1, line2, 0x80));
            EnableKeepAliveTimerIfNeeded();
        }

        public void CheckIfUpdateImageSupported()
        {
            SendCommand(ConnectorCommand.CheckStartupImageSupported(0x80));
        }

        private void UploadManifest()
        {
            // Both handlers are removed before one is added. This keeps exactly one
            // manifest-complete subscriber, whichever flow ran last.
            _transferStateMachine.OnManifestDownloadComplete -= OnParseManifestComplete;
            _transferStateMachine.OnManifestDownloadComplete -= OnParseDiagnosticManifestComplete;
            _transferStateMachine.OnManifestDownloadComplete += OnParseManifestComplete;
            string filePath = AccountManager.Instance.GetCurrentDataPath() + MANIFEST_FILE_NAME;
            // The same command and the same target file are used for every page request.
            var uploadCommand = ConnectorCommand.Upload("e0000000", "600", filePath, 0x80);
            // BuildManifest is set before sending, and SendNextManifest relies on this state to
            // choose the normal rather than the diagnostics path.
            _transferStateMachine.State = ConnectorTransferState.BuildManifest;
            DisableKeepAlive();
            SendCommand(uploadCommand);
        }
        
        public void UploadDiagnosticsManifest()
        {
            Debug.Log("UploadDiagnosticsManifest");
            _transferStateMachine.OnManifestDownloadComplete -= OnParseManifestComplete;
            _transferStateMachine.OnManifestDownloadComplete -= OnParseDiagnosticManifestComplete;
            // Mirrors UploadManifest, but routes completion to the diagnostics handler and sets
            // the diagnostics transfer state.
            _transferStateMachine.OnManifestDownloadComplete += OnParseDiagnosticManifestComplete;
            string filePath = AccountManager.Instance.GetCurrentDataPath() + MANIFEST_FILE_NAME;
            var uploadCommand = ConnectorCommand.Upload("e0000000", "600", filePath, 0x80);
            _transferStateMachine.State = ConnectorTransferState.DiagnosticsManifestTransfer;
            DisableKeepAlive();
            SendCommand(uploadCommand);
        }

        private void DeviceInformation(object sender, EventArgs eventArgs)
        {
            // A fresh connection starts with no cached manifest, so records from a previous device
            // are not reused.
            downloadedManifestRecords.Clear();
            m_deviceConnected = true;
            // First step of the connection chain. The reply arrives as OnDeviceListReceived from
            // the state machine.
            SendCommand(ConnectorCommand.DeviceList(0x80));
        }

        private void OnCheckAiEnabledComplete(object sender, CommandCompleteEventArgs e)
        {
            // One-shot handler: it removes itself before starting the next step, so later
            // CommandComplete events do not reach it.
            _diveComputerConnector.CommandComplete -= OnCheckAiEnabledComplete;
            // The check is case-insensitive. It is only true for a successful reply whose text
            // contains "5a".
            CurrentDiveComputer.AINeedsToBeEnabled = e.Succeeded && e.Response.ToLower().Contains("5a");
            if (Settings.AutoUpdateTimeEnabled)
            {
                AutoUpdateTime();
            }
            else
            {
                InitializationComplete();
            }
        }

        private async void InitializationComplete()
        {
            // Awaits an OEM read, which can take up to ReadCommandAsync's 10 s timeout.
            // OnConnectionFinalized therefore fires only after that read ends. A failed or
            // timed-out read stores 0.
            CurrentDiveComputer.Oem = await GetOemAsync();
            OnConnectionFinalized.InvokeIfNotNull(CurrentDiveComputer);
            var ourDevice = CurrentDiveComputer.ToCachedLinkedDevice();
            Assets.QuabeRix.Modules.Analytics.AppBehaviour.AppBehaviourAnalyticsTracker.RegisterBluetoothEvent(Assets.QuabeRix.Modules.Analytics.AppBehaviour.BluetoothEvents.BT_Connected, ourDevice, true);
        }
        

        private void AutoUpdateTime()
        {
            // There are three paths. A device with clock read-back compares clocks. A UTC-capable
            // device in a supported timezone gets UTC, zone and daylight saving in sequence. Any
            // other UTC-capable device falls back to the clock comparison. Devices with neither
            // finish immediately.
            if (CurrentDiveComputer.IsAutoUpdateTimeSupported())
            {
                LogManager.Trace("Auto Update Time is supported!", LogManager.LOGLEVEL.TRACE);
                // Subscribe before sending, so a reply that arrives quickly still reaches the
                // handler.
                _diveComputerConnector.CommandComplete += OnGetComputerTimeResponse;
                instance.GetDiveComputerTimestamp();
            }
            else
            {
                if (CurrentDiveComputer.IsUpdateUTCSupported())
                {
                    LogManager.Trace("Auto Update UTC is supported!", LogManager.LOGLEVEL.TRACE);
                    if (TericSupportedTimezone.IsThisTimeZoneSupported(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now),
                            CurrentDiveComputer.SoftwareVersion))
                    {
                        // Starts the chain UTC, then timezone, then daylight saving, then
                        // InitializationComplete. Each step runs on the previous CommandComplete,
                        // whether or not that command succeeded.
                        _diveComputerConnector.CommandComplete += OnSendSystemUTCToWdbi;
                        SendSystemUTCToWdbi(DateTime.Now);
                    }
                    else
                    {
                        LogManager.Trace(
                            "But the timezone isn't compatible with Teric. Falling back to regulat time update!",
                            LogManager.LOGLEVEL.TRACE);
                        _diveComputerConnector.CommandComplete += OnGetComputerTimeResponse;
                        instance.GetDiveComputerTimestamp();
                    }
                }
                else
                {
                    LogManager.Trace("Auto update time is not supported!", LogManager.LOGLEVEL.TRACE);
                    InitializationComplete();
                }
            }
        }

        private void OnSendSystemUTCToWdbi(object sender, CommandCompleteEventArgs e)
        {
            _diveComputerConnector.CommandComplete -= OnSendSystemUTCToWdbi;
            _diveComputerConnector.CommandComplete += OnSendTimeZoneToWdbi;
            // The handler is already swapped before this send, so the timezone reply goes to
            // OnSendTimeZoneToWdbi.
            instance.SendSystemTimeZoneToWdbi();
        }

        private void OnSendTimeZoneToWdbi(object sender, CommandCompleteEventArgs e)
        {
            _diveComputerConnector.CommandComplete -= OnSendTimeZoneToWdbi;
            _diveComputerConnector.CommandComplete += OnFinishedLastInitCommand;
            // This is the last write in the UTC chain. Its reply goes to
            // OnFinishedLastInitCommand, which ends initialization.
            instance.SendSystemDaylightSavingsToWdbi();
        }

        private void OnFinishedLastInitCommand(object sender, CommandCompleteEventArgs e)
        {
            // Shared final step for both the UTC chain and the clock-correction path.
            _diveComputerConnector.CommandComplete -= OnFinishedLastInitCommand;
            InitializationComplete();
        }

        public void OnGetComputerTimeResponse(object sender, CommandCompleteEventArgs args)
        {
            // An empty reply ends initialization without a time check. This handler is
            // unsubscribed in that case before returning.
            if (string.IsNullOrEmpty(args.Response))
            {
                _diveComputerConnector.CommandComplete -= OnGetComputerTimeResponse;
                InitializationComplete();
                return;
            }
            
            LogManager.Trace("ImportWindowUI.OnGetComputerTimeResponse [" + args.ToJson(Formatting.Indented) + "]");
            // Unsubscribed before parsing, so both the parse-failure return and the success path
            // leave this handler detached.
            _diveComputerConnector.CommandComplete -= OnGetComputerTimeResponse;

            var clockString = args.Response.ReturnStringAfterChar(']');
            clockString = clockString.RemoveAllDashesAndBlankSpace();
            var appTime = DateTime.Now.ToLocalUnixTimeStamp();
            
            long diveTime = 0;
            try
            {
                // The cleaned clock string is read as hexadecimal. For example, "5F5E100" parses
                // to 100000000. A malformed string ends initialization without a clock write.
                diveTime = long.Parse(clockString, NumberStyles.HexNumber);
            }
            catch (SystemException e)
            {
                LogManager.Trace($"ImportWindowUI.OnGetComputerTimeResponse: cmd[{clockString}] Response[{args.Response}]\nError[{e}]", LogManager.LOGLEVEL.ERROR);
                InitializationComplete();
                return;
            }
            // Clocks are corrected only when they differ by more than 300 in timestamp units. For
            // example, 1000 against 1400 differs by 400 and triggers a write, while 1000 against
            // 1200 does not.
            if (Math.Abs(diveTime - appTime) > 300) 
            {
                // Subscribed before sending, so the write's reply finishes initialization.
                _diveComputerConnector.CommandComplete += OnFinishedLastInitCommand;
                instance.SendSystemTimestampToWdbi(DateTime.Now);
            }
            else
            {
                InitializationComplete();
            }
        }

        private void EnableKeepAliveTimerIfNeeded()
        {
            LogManager.Trace($"CommandManager.EnableKeepAliveTimerIfNeeded [{IsKeepAliveNeeded()}]");
            // BTLE links and devices that report no keep-alive need never start the timer.
            if (!IsKeepAliveNeeded())
            {
                return;
            }

            // Each enable adds the handler again. DisableKeepAlive removes one subscription, and
            // only when the timer is running.
            KeepAliveTimer.Elapsed += OnKeepAliveRaiseEvent;
            KeepAliveTimer.Start();
            KeepAliveTimer.Enabled = true;
        }

        private async void OnKeepAliveRaiseEvent(object o, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            try
            {
                // The timer raises Elapsed off Unity's update loop. The send waits for an
                // end-of-frame first, and Enabled is re-checked after the wait so a disable in
                // between cancels the send.
                await new WaitForEndOfFrame();
                if (!KeepAliveTimer.Enabled)
                {
                    return;
                }
                SendCommand(ConnectorCommand.ReadSerialNumber(0x80));
            }
            catch (Exception)
            {
                // Any failure while sending stops the timer. It is not re-enabled here.
                KeepAliveTimer.Stop();
            }
        }

        private static bool IsKeepAliveNeeded()
        {
            return !(CurrentDiveComputer.BluetoothProtocol == "BTLE") && CurrentDiveComputer.RequiresKeepAlive();
        }

        private void DisableKeepAlive()
        {
            // Returns early when the timer is already off, so a second disable has no effect.
            if (!KeepAliveTimer.Enabled)
            {
                return;
            }

            LogManager.Trace("CommandManager.DisableKeepAlive");
            KeepAliveTimer.Elapsed -= OnKeepAliveRaiseEvent;
            KeepAliveTimer.Stop();
            KeepAliveTimer.Enabled = false;
        }

        private void OnDeviceListRecieved(object sender, DeviceListEventArgs deviceListEventArgs)
        {
            try
            {                
                Debug.Log("-=-=-=- OnDeviceListReceived in CommandManager.cs called deviceListEventArgs.diveComputer:   " + deviceListEventArgs.diveComputer?.ToString());
                Debug.Log("-=-=-=- Description:   " + deviceListEventArgs.diveComputer.Description);
                // The reported device becomes current even when it is not added to the device list
                // below.
                CurrentDiveComputer = deviceListEventArgs.diveComputer;
                // Devices whose description contains "SOLO" or "OBOE" are neither added to
                // DiveComputerDevices nor stored in PairedDiveComputers.
                if (!deviceListEventArgs.diveComputer.Description.Contains("SOLO") && 
                    !deviceListEventArgs.diveComputer.Description.Contains("OBOE"))
                {
                    DiveComputerDevices.Add(deviceListEventArgs.diveComputer);
                    CurrentDiveComputer = deviceListEventArgs.diveComputer; // change device description on CommandManager.
                    PairedDiveComputers.instance.AddOrUpdate(CurrentDiveComputer);
                }
                
                // Subscribe before sending so the AI-check reply reaches the next step of the
                // connection chain.
                _diveComputerConnector.CommandComplete += OnCheckAiEnabledComplete;
                SendCommand(ConnectorCommand.CheckIfAiNeedsToBeEnabled(CurrentDiveComputer.Id));
            }
            catch(Exception ee)
            {
                // An exception here only logs. The AI check and the rest of the connection chain
                // do not run, so OnConnectionFinalized never fires for this connection.
                Debug.LogError("There was an exception in OnDeviceListRecieved in CommandManager.cs with message " + ee.Message);
            }
        }

        public void DownloadFirmware(string path)
        {
            DisableKeepAlive();
            // Keep-alive stays off. The firmware-upload-complete handler also leaves it off.
            SendCommand(ConnectorCommand.Download("8000000", path, CurrentDiveComputer.Id));
        }
        
        public void DownloadImage()
        {
            DisableKeepAlive();
            SendCommand(ConnectorCommand.UpdateStartupImage(PasswordHashing.DiveComputerImageProcessor.IMAGE_DATA_PATH, 0x80));
        }

        public void RevertToDefaultImage()
        {
            DisableKeepAlive();
            SendCommand(ConnectorCommand.RevertStartupImage(0x80));
            EnableKeepAliveTimerIfNeeded();
        }

        public void SendSystemTimestampToWdbi(DateTime time)
        {
            DisableKeepAlive();
            SendCommand(ConnectorCommand.SetTime(time, 0x80));
            EnableKeepAliveTimerIfNeeded();
        }

        public void SendSystemUTCToWdbi(DateTime time)
        {
            DisableKeepAlive();
            // Keep-alive is not resumed here or by the timezone and daylight-saving sends. It
            // stays off until ReadCommandAsync, in the OEM read, receives a reply.
            SendCommand(ConnectorCommand.SetUniversalTimeCoordinated(time, 0x80));
        }
        
        public void SendSystemTimeZoneToWdbi()
        {
            SendCommand(ConnectorCommand.SetTimeZone(TimeZoneInfo.Local, 0x80));
        }

        public void SendSystemDaylightSavingsToWdbi()
        {
            SendCommand(ConnectorCommand.SetDaylightSavings(DateTime.Now.IsDaylightSavingTime(), 0x80));
        }

        public void GetDiveComputerTimestamp()
        {
            DisableKeepAlive();
            SendCommand(ConnectorCommand.ReadTime(0x80));
            EnableKeepAliveTimerIfNeeded(); 
        }

        public void CheckIfSpeedBoostIsSupported()
        {
            DisableKeepAlive();
            SendCommand(ConnectorCommand.CheckSpeedBoostSupported(0x80));
            EnableKeepAliveTimerIfNeeded();
        }

        public void EnableAi()
        {
            DisableKeepAlive();
            SendCommand(ConnectorCommand.EnableAi(0x80));
            EnableKeepAliveTimerIfNeeded();
        }

        public async Task<ushort> GetOemAsync()
        {
            // Any failure, timeout or unparsable reply yields 0. The reply is parsed as a decimal
            // ushort, so "12" gives 12 and "70000" gives 0.
            CommandCompleteEventArgs args = await ReadCommandAsync(ConnectorCommand.ReadOemCommand(0x80));
            if (!args.Succeeded)
            {
                return 0;
            }
            return ushort.TryParse(args.Response, out var response) ? response : (ushort) 0;
        }

        public static string ProcessCommandArgResponseDesktop(string message)
        {
            return Regex.Replace(
                    message,
                    _removeInfoPatternRegex, "")
                .Trim().Split(' ')[1];
        }

        public async Task<CommandCompleteEventArgs> ReadCommandAsync(RDBICommand command)
        {
            // Cleared first so the polling loop waits for a new reply rather than an earlier one.
            _readEventArgs = null;
            DisableKeepAlive();
            // The first CommandComplete after this subscription is taken as the reply, whichever
            // command raised it.
            _diveComputerConnector.CommandComplete += OnReadCommandAsync;
            await Task.Run(async () =>
            {
                await new WaitForUpdate();
                DateTime time = DateTime.Now;
                time = time.AddSeconds(10);
                SendCommand(command);
                // Polls every 10 ms for up to 10 seconds after the send.
                while(_readEventArgs == null && DateTime.Now < time)
                {
                    await Task.Delay(10);
                }
            });
            
            if (_readEventArgs == null)
            {
                // A timeout returns a failed result whose response text is the marker string, with
                // no command line.
                return new CommandCompleteEventArgs(null, false, "READCOMMANDASYNC_TIMEOUT");
            }
            
            string response = _readEventArgs.Response;
            if (_readEventArgs.Succeeded)
            {
                // Only successful replies go through the response parser. Failed replies pass
                // their raw text through unchanged.
                response = ProcessInfoCommandArgumentResponse.Invoke(_readEventArgs.Response);
            }
            return new CommandCompleteEventArgs(_readEventArgs.CommandLine, _readEventArgs.Succeeded, response);
        }

        private void OnReadCommandAsync(object sender, CommandCompleteEventArgs args)
        {
            _readEventArgs = args;
            // One-shot: it detaches after capturing the reply, then resumes the keep-alive that
            // ReadCommandAsync paused.
            _diveComputerConnector.CommandComplete -= OnReadCommandAsync;
            
            EnableKeepAliveTimerIfNeeded();
        }
    }
}
