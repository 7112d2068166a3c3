/*
 * Runs request and reply exchanges in UDS style with DiveCAN devices over a Bluetooth link, one
 * command at a time. SendCommand stores the command, sets _transportState and sends the first
 * request. Each reply comes in through BluetoothConnectionDataReceived, which rebuilds SLIP
 * frames, parses a DiveCAN link message and hands it, by _transportState, to a handler for that
 * operation. The handlers move the transfer or device-list step forward, send the next request and
 * at last raise CommandComplete with success or failure. The transfer fields are shared, so a
 * second SendCommand before the first finishes overwrites the first command's progress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using DiveCANNetwork;
using DiveCANNetwork.DiveCAN;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Helpers.SLIP;
using DiveCANNetwork.UDS;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.Legacy.DeviceConnector.Commands;
using QuabeRix.Modules.DiveComputer.Legacy.DivingComputer;
using CalraTo;
using UnityEngine;

using Assets.Scripts.Utility;
using Assets.Scripts.Communication.Legacy.DeviceConnector.mobile;
using Assets.Scripts.Communication.Legacy.DeviceConnector;
using DiveCANDeviceVO = QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveCANDeviceVO;


namespace QuabeRix.Modules.DiveComputer.Legacy.CommandManager.DeviceConnector.mobile
{
    /// <summary>
    /// A scene singleton that implements IDiveComputerTransport. The instance property creates it
    /// on first use, and Unity's Awake then connects it to the shared Bluetooth connection.
    /// </summary>
    public class DiveCANTransport : MonoBehaviour, IDiveComputerTransport
    {
        /// <summary>
        /// Set only by the instance getter. A component added to a scene some other way is not what
        /// instance returns.
        /// </summary>
        private static DiveCANTransport m_Instance;

        private IBluetoothConnection _bluetoothConnection;

        /// <summary>
        /// Kept in a device entry when the HardwareType or FirmwareLanguage read gets a negative
        /// response, because DeviceListOnData then skips that step without writing anything.
        /// </summary>
        private const string MISSING_HARDWARE_TYPE = "xx-xx";
        private const string MISSING_LANGUAGE = "xx";

        /// <summary>
        /// Source address on every frame this class sends. nextUploadTransferData also uses it as
        /// the highest block counter before the counter wraps to 0.
        /// </summary>
        private const int CLIENT_CAN_ID = 0xFF;

        /// <summary>
        /// Chooses which handler gets each incoming message. Each begin or send method sets it for
        /// the current command, and nothing clears it on completion, so late replies still go to
        /// the handler of the last operation.
        /// </summary>
        private enum TransportState
        {
            DeviceList,
            DownloadTransfer,
            UploadTransfer,
            UploadCompressedTransfer,
            ManifestTransfer,
            ReadDataByIdentifier,
            WriteDataByIdentifier,
            RawUDSData
        }

        private TransportState _transportState;

        private const int RECEIVE_DATA_BUFFER_LENGTH = 1024; //Should be 2X the hex file transfer size

        private byte[] _receiveDataBuffer = new byte[RECEIVE_DATA_BUFFER_LENGTH];
        /// <summary>
        /// Number of bytes gathered in _receiveDataBuffer since the last decoded frame or reset; it
        /// is also the offset where the next chunk is copied.
        /// </summary>
        private int _receiveDataBufferPos;

        /// <summary>
        /// Steps of the device-list walk. GetNextDeviceListState fixes their order, which is not
        /// the declaration order: LogUploadSupported is read before HardwareType, and
        /// FirmwareDownloadSupported comes last for each device.
        /// </summary>
        private enum DeviceListState
        {
            QueryBusDevices,
            QueryDeviceInfo,
            SerialNumber,
            SoftwareVersion,
            FirmwareDownloadSupported,
            LogUploadSupported,
            HardwareType,
            FirmwareLanguage
        }

        private DeviceListState _deviceListState;

        /// <summary>
        /// Step of an upload transfer. The upload handler checks it on every reply, so a reply of
        /// the wrong kind fails the command instead of being stored. Download transfers set it but
        /// never check it.
        /// </summary>
        private enum TransferState
        {
            RequestTransfer,
            TransferData,
            RequestTransferExit
        }

        private TransferState _transferState;

        /// <summary>
        /// The command now running. Every completion event refers to it and SendCommand replaces
        /// it, which is why the 0x77 upload branch keeps its own copy before starting a queued
        /// command.
        /// </summary>
        private ConnectorCommand _currentCommand;

        private const int MANIFEST_SIZE = 1024 + 512;

        /// <summary>
        /// A data format equal to this selects UploadTransfer. Any other value selects
        /// UploadCompressedTransfer, where a block whose last byte is END_OF_COMPRESSED_DATA also
        /// ends the transfer.
        /// </summary>
        private const byte DATA_FORMAT_DEFAULT = 0x00;
        //No encryption or compression

        private const byte END_OF_COMPRESSED_DATA = 0x00;

        /// <summary>
        /// For downloads, the whole file read from disk. For uploads, a zeroed array of the
        /// requested memSize that is filled block by block and written to disk in full.
        /// </summary>
        private byte[] _transferData;
        private int _transferDataPos; //Which byte we are currently doing.
        private int _transferBlockCounter; //Once we count all the bytes we need to tell the other side we are done.
        /// <summary>
        /// Uploads use the device's MaxBlockLength unchanged. Downloads take it minus 2 in
        /// downloadTransfer_OnData before blocks are built.
        /// </summary>
        private uint _transferMaxBlockLength; //We go by increments of this length before packaging with a transfer block and starting up a new transfer block.

        /// <summary>
        /// Download blocks built in advance by ProcessDataTransferAheadOfTime.
        /// NextDownloadTransferData sends the first entry and removes it after each acknowledgment.
        /// </summary>
        private readonly List<TransferDataMessage> _transferDataMessages = new List<TransferDataMessage>();

        /// <summary>
        /// Where upload data is written on exit. It is cleared after completion in queued and
        /// legacy log modes, so later code reads the path from the command instead.
        /// </summary>
        private string _transferFilePath;

        /// <summary>
        /// Filled from the bus query and then completed field by field as each device is queried.
        /// </summary>
        private DiveCANDeviceVO[] _deviceList;
        /// <summary>
        /// Index of the device whose details are being read. It advances only after that device's
        /// last step, FirmwareDownloadSupported.
        /// </summary>
        private int _deviceListPos;
        /// <summary>
        /// Address that received the first bus query. Later queries go to each device's own ID
        /// instead.
        /// </summary>
        private int _deviceListGatewayAddress;

        public IBluetoothConnection BTConnection { get { return _bluetoothConnection; } }

        public DiveCANDeviceVO[] GetDeviceList
        {
            get { return _deviceList; }
            set { _deviceList = value; }
        }

        /// <summary>
        /// Creates a GameObject carrying this component if none is stored yet. Unity runs Awake on
        /// the new component during AddComponent, so the Bluetooth subscription exists before the
        /// getter returns.
        /// </summary>
        public static DiveCANTransport instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new GameObject("DiveCANTransport", typeof(DiveCANTransport)).GetComponent<DiveCANTransport>();
                }
                return m_Instance;
            }
        }

        public event EventHandler<CommandCompleteEventArgs> CommandComplete;
        public event EventHandler<LinkStatusInfoEventArgs> LinkStatusInfo;
        public event EventHandler<LinkStatusErrorEventArgs> LinkStatusError;
        public event EventHandler<TransferProgressEventArgs> TransferProgress;
        public event EventHandler<DeviceListEventArgs> DeviceListReceived;
        /// <summary>
        /// Higher-level transfer mode set by callers. When an upload finishes, the 0x77 branch uses
        /// it to pick which manifest or log event to raise, and for manifest modes it moves it on
        /// to the matching log mode.
        /// </summary>
        public ConnectorTransferState TransportStateState { get; set; }
        public event EventHandler OnBuildingManifest;
        public event EventHandler OnManifestDownloadComplete;
        public event EventHandler OnDiveLogsDownloadComplete;
        public event EventHandler<DiveLogDownloadedEventArgs> OnDiveLogDownloadComplete;

        private DateTime receiveStartTime;
        /// <summary>
        /// True while BeginUploadCommandQueue is feeding queued uploads. Each successful upload
        /// then announces its file and starts the next queued command.
        /// </summary>
        public bool SendingMultipleUploadCommandQueue;
        public event EventHandler OnFirmwareUploadComplete;

        private DateTime _startTransferTime;

        void Awake()
        {
            InitDiveCANTransport();
        }

        /// <summary>
        /// Subscribes to the shared BluetoothConnection and resets the queue, the queue flag and
        /// the transfer mode. Awake calls it; each further call adds another DataReceived
        /// subscription, so every chunk would be handled once per subscription.
        /// </summary>
        public void InitDiveCANTransport()
        {
            _bluetoothConnection = BluetoothConnection.instance;
            _bluetoothConnection.DataReceived += BluetoothConnectionDataReceived;
            SendingMultipleUploadCommandQueue = false;
            CommandQueueCommands = new List<ConnectorCommand>();
            TransportStateState = ConnectorTransferState.Default;
        }

        /// <summary>
        /// Sends the first request for the command by its type. Bad casts, hex parse errors, file
        /// errors and the unknown-type throw all end in the catch, which reports code 55 and a
        /// failed completion. Failures in later replies are reported by the handlers instead.
        /// </summary>
        public void SendCommand(ConnectorCommand commandLine)
        {
            LogManager.Trace(string.Format("DiveCANTransport.SendCommand: CommandLine[{0}]", commandLine));
            _currentCommand = commandLine;

            try
            {
                switch (commandLine.Command)
                {
                    case ConnectorCommand.CommandType.DEVICELIST:
                        beginDeviceList(commandLine.DeviceId);
                        break;
                    case ConnectorCommand.CommandType.UPLOAD:
                        beginUploadTransfer(commandLine.DeviceId, ((UploadCommand)commandLine).MemAddress, ((UploadCommand)commandLine).MemSize, ((UploadCommand)commandLine).FilePath, DATA_FORMAT_DEFAULT);
                        break;
                    case ConnectorCommand.CommandType.UPLOADCOMPRESSED:
                        beginUploadTransfer(commandLine.DeviceId, ((UploadCompressedCommand)commandLine).MemAddress, ((UploadCompressedCommand)commandLine).MemSize, ((UploadCompressedCommand)commandLine).FilePath, ((UploadCompressedCommand)commandLine).Format);
                        break;
                    case ConnectorCommand.CommandType.DOWNLOAD:
                        beginDownloadTransfer(commandLine.DeviceId, ((DownloadCommand)commandLine).MemAddress, ((DownloadCommand)commandLine).FilePath);
                        break;
                    case ConnectorCommand.CommandType.RDBI:
                        sendReadDataByIdentifier(commandLine.DeviceId, ((RDBICommand)commandLine).DataID);
                        break;
                    case ConnectorCommand.CommandType.WDBI:
                        int DiveCANDataIdentifier = ((WDBICommand)commandLine).DataID;
                        // ByteList is hex split on single spaces, so "01 A0 FF" becomes {0x01,
                        // 0xA0, 0xFF}. An empty string or a double space gives an empty token,
                        // which byte.Parse rejects; that ends in the catch.
                        string[] bytesCSV = ((WDBICommand)commandLine).ByteList.Split(' ');
                        byte[] data = new byte[bytesCSV.Length];
                        for (int i = 0; i < data.Length; i++)
                        {
                            data[i] = byte.Parse(bytesCSV[i], System.Globalization.NumberStyles.HexNumber);
                        }
                        sendWriteDataByIdentifier(commandLine.DeviceId, DiveCANDataIdentifier, data);
                        break;
                    case ConnectorCommand.CommandType.UDS:
                        // Parsed the same way as the WDBI list, but the bytes are sent as the
                        // whole UDS payload, with no service ID added.
                        string[] bytesCSV2 = ((UDSCommand)commandLine).ByteList.Split(' ');
                        byte[] data2 = new byte[bytesCSV2.Length];
                        for (int i = 0; i < data2.Length; i++)
                        {
                            data2[i] = byte.Parse(bytesCSV2[i], System.Globalization.NumberStyles.HexNumber);
                        }
                        sendRawUDSData(commandLine.DeviceId, data2);
                        break;
                    default:
                        throw new Exception("Unknown command");
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Exception:" + e.Message);
                OnLinkStatusError(new LinkStatusErrorEventArgs("55,Command format not recognized."));
                OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                return;
            }
        }

        /// <summary>
        /// Sends the payload as given. rawUDSData_OnData counts any reply that does not start with
        /// 0x7F as success.
        /// </summary>
        private void sendRawUDSData(int targetAddress, byte[] data)
        {
            _transportState = TransportState.RawUDSData;
            OnLinkStatusInfo(new LinkStatusInfoEventArgs("500,UDS message sent."));
            sendDCLinkMessage(CLIENT_CAN_ID, targetAddress, 0x00, data);
        }

        /// <summary>
        /// The reply is handled by readDataByIdentifier_OnData, which returns the data records as
        /// the command's result text.
        /// </summary>
        private void sendReadDataByIdentifier(int targetAddress, int DiveCANDataIdentifier)
        {
            _transportState = TransportState.ReadDataByIdentifier;
            ReadDataByIdentifierMessage rdbim = new ReadDataByIdentifierMessage(DiveCANDataIdentifier);
            OnLinkStatusInfo(new LinkStatusInfoEventArgs("520,RDBI message sent."));
            sendDCLinkMessage(CLIENT_CAN_ID, targetAddress, 0x00, rdbim.DataGram);
        }

        private void sendWriteDataByIdentifier(int targetAddress, int DiveCANDataIdentifier, byte[] data)
        {
            _transportState = TransportState.WriteDataByIdentifier;
            OnLinkStatusInfo(new LinkStatusInfoEventArgs("510,WDBI message sent."));
            WriteDataByIdentifierMessage wdbim = new WriteDataByIdentifierMessage(DiveCANDataIdentifier, data);
            sendDCLinkMessage(CLIENT_CAN_ID, targetAddress, 0x00, wdbim.DataGram);
        }

        /// <summary>
        /// Reads the whole file first so that RequestDownload can state its length. The 0x74 reply
        /// then splits the data into blocks. A missing file throws back to SendCommand's catch.
        /// </summary>
        private void beginDownloadTransfer(int targetAddress, uint memAddress, string filePath)
        {
            _transportState = TransportState.DownloadTransfer;
            _transferState = TransferState.RequestTransfer;
            _transferData = File.ReadAllBytes(filePath);
            _transferDataPos = 0;
            OnLinkStatusInfo(new LinkStatusInfoEventArgs("305,Sending to dive computer..."));
            // The first argument 0 is the data format. Download blocks are always sent as plain
            // data.
            RequestDownloadMessage rdlm = new RequestDownloadMessage(0, memAddress, (uint)_transferData.Length);
            sendDCLinkMessage(CLIENT_CAN_ID, targetAddress, 0x00, rdlm.DataGram);
        }

        /// <summary>
        /// Allocates memSize bytes to receive into. With no Bluetooth connection it returns without
        /// sending or completing, so the caller gets no CommandComplete for this command.
        /// </summary>
        private void beginUploadTransfer(int targetAddress, uint memAddress, uint memSize, string filePath, byte dataFormat)
        {
            if (_bluetoothConnection != null)
            {
                _transportState = (dataFormat == DATA_FORMAT_DEFAULT ? TransportState.UploadTransfer : TransportState.UploadCompressedTransfer);
                _transferState = TransferState.RequestTransfer;
                _transferFilePath = filePath;
                _transferData = new byte[memSize];
                _transferDataPos = 0;
                OnLinkStatusInfo(new LinkStatusInfoEventArgs("200,Downloading from dive computer..."));
                RequestUploadMessage rulm = new RequestUploadMessage((int)dataFormat, memAddress, memSize);
                sendDCLinkMessage(CLIENT_CAN_ID, targetAddress, 0x00, rulm.DataGram);
            }
        }

        /// <summary>
        /// Clears any earlier list and asks the gateway, with identifier 0x8000, for the bus
        /// devices. Each byte of its reply becomes one device ID in
        /// ExtractDataFromDeviceListResponse.
        /// </summary>
        private void beginDeviceList(int targetAddress)
        {
            Debug.Log("Starting device list.");
            if (_bluetoothConnection == null)
            {
                Debug.LogError("Bluetooth connection is null. fail.");
                return;
            }

            _transportState = TransportState.DeviceList;
            _deviceListState = DeviceListState.QueryBusDevices;
            _deviceList = null;
            _deviceListPos = 0;
            _deviceListGatewayAddress = targetAddress;
            OnLinkStatusInfo(new LinkStatusInfoEventArgs("400,Listing Dive CAN devices..."));
            ReadDataByIdentifierMessage rdbim = new ReadDataByIdentifierMessage(0x8000);

            sendDCLinkMessage(CLIENT_CAN_ID, _deviceListGatewayAddress, 0x00, rdbim.DataGram);
        }

        /// <summary>
        /// Builds a DiveCAN link frame, patches its length field, SLIP-encodes it and sends it. A
        /// target of 0x81 is changed to 0x80 first, so requests meant for 0x81 go to 0x80.
        /// </summary>
        private void sendDCLinkMessage(int sourceAddress, int targetAddress, int messageType, byte[] data)
        {
            if (targetAddress == 0x81)
            {
                targetAddress = 0x80;
                Debug.LogWarning("Changing dest from 81 to 80.");
            } else
            {
                Debug.LogWarning("Keeping dest " + targetAddress.ToString("X"));
            }

            DiveCANLinkMessage dclMessage = new DiveCANLinkMessage(sourceAddress, targetAddress, messageType, data);
            // The length bytes are patched on this copy, which leaves dclMessage.DataGram as it
            // was built.
            byte[] dgram = new byte[dclMessage.DataGram.Length];
            dclMessage.DataGram.CopyTo(dgram, 0);

            // The length is the payload plus one, stored low byte first in dgram[2] and dgram[3].
            // For a 300-byte payload, 301 = 0x012D, so dgram[2]=0x2D and dgram[3]=0x01. Only
            // values up to 65535 fit in the two bytes.
            int actualLength = data.Length + 1;
            int highByteLength = actualLength / 256;
            dgram[3] = (byte)(highByteLength);
            int lowByteLength = actualLength - (highByteLength * 256);
            dgram[2] = (byte)(lowByteLength);

            // SLIP framing marks where the frame ends in the Bluetooth byte stream, and the
            // receive path depends on that to find whole frames.
            byte[] encodedData = SLIPUtil.Encode(dgram);

            _bluetoothConnection.Send(encodedData);
        }

        /// <summary>
        /// Used only on upload TransferData replies, to refuse a block before the transfer is
        /// abandoned. The service ID passed there is always 0x76.
        /// </summary>
        private void sendNegativeResponse(int sourceAddress, int targetAddress, int requestServiceId, int NegativeResponseCode)
        {
            Debug.LogWarning("[DiveCANTransport] Sent UDS Transfer Data Negative Response");
            NegativeResponse nr = new NegativeResponse(requestServiceId, NegativeResponseCode);
            sendDCLinkMessage(sourceAddress, targetAddress, 0x00, nr.DataGram);
        }

        /// <summary>
        /// Bluetooth chunks arrive in pieces of any size. They are appended until SLIPUtil.Decode
        /// returns a frame, then the buffer is replaced and the frame is sent on by
        /// _transportState.
        /// </summary>
        private void BluetoothConnectionDataReceived(object sender, DataReceivedEventArgs e)
        {
            // If the chunk would overflow the 1024-byte buffer, everything gathered so far and
            // this chunk are dropped. For example, 1000 bytes held plus a 40-byte chunk means both
            // are thrown away and gathering starts again with the next chunk.
            if (_receiveDataBufferPos + e.Data.Length > _receiveDataBuffer.Length)
            {
                _receiveDataBuffer = new byte[RECEIVE_DATA_BUFFER_LENGTH];
                _receiveDataBufferPos = 0;
                return;
            }

            Array.Copy(e.Data, 0, _receiveDataBuffer, _receiveDataBufferPos, e.Data.Length);
            _receiveDataBufferPos += e.Data.Length;
            // Decode runs over the whole buffer, including its unused zero tail. A null result is
            // taken to mean the frame is incomplete, and the bytes are kept for the next chunk.
            byte[] decodedData = SLIPUtil.Decode(_receiveDataBuffer);
            if (decodedData == null)
            {
                return;
            }

            // The buffer is replaced whole, so any bytes after the decoded frame in it are dropped
            // too.
            _receiveDataBuffer = new byte[RECEIVE_DATA_BUFFER_LENGTH];
            _receiveDataBufferPos = 0;

            DiveCANLinkMessage receivedDCLink = DiveCANLinkMessage.Parse(decodedData);
            if (receivedDCLink == null)
            {
                return;
            }
            // Only messages of type 0x00, the type every request here uses, reach the handlers.
            // Other types are ignored without a status event.
            if (receivedDCLink.MessageType != 0x00)
            {
                return;
            }

            // All three upload variants share one handler. Compressed uploads differ only in the
            // extra end test inside it.
            switch (_transportState)
            {
                case TransportState.RawUDSData:
                    rawUDSData_OnData(receivedDCLink);
                    break;
                case TransportState.WriteDataByIdentifier:
                    writeDataByIdentifier_OnData(receivedDCLink);
                    break;
                case TransportState.ReadDataByIdentifier:
                    readDataByIdentifier_OnData(receivedDCLink);
                    break;
                case TransportState.DownloadTransfer:
                    downloadTransfer_OnData(receivedDCLink);
                    break;
                case TransportState.UploadTransfer:
                    uploadTransfer_OnData(receivedDCLink);
                    break;
                case TransportState.UploadCompressedTransfer:
                    uploadTransfer_OnData(receivedDCLink);
                    break;
                case TransportState.ManifestTransfer:
                    uploadTransfer_OnData(receivedDCLink);
                    break;
                case TransportState.DeviceList:
                    Debug.Log("[DiveCANTransport] DeviceList Stuff received");
                    DeviceListOnData(receivedDCLink);
                    break;
            }
        }

        private void rawUDSData_OnData(DiveCANLinkMessage receivedDCLink)
        {
            // 0x7F is the UDS negative response ID. Any other first byte counts as success.
            if (receivedDCLink.Data[0] == 0x7F)
            {
                OnLinkStatusError(new LinkStatusErrorEventArgs(String.Format("505,UDS message error.", BitConverter.ToString(receivedDCLink.Data))));
                OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                return;
            }
            // The reply is shown as hyphenated hex: bytes 62 80 10 give "501,62-80-10".
            OnLinkStatusInfo(new LinkStatusInfoEventArgs(String.Format("501,{0}", BitConverter.ToString(receivedDCLink.Data))));
            OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, true, ""));
        }

        private void writeDataByIdentifier_OnData(DiveCANLinkMessage receivedDCLink)
        {
            // 0x6E is the positive WDBI response, and it must also parse. A negative or unknown
            // reply fails with code 515.
            switch (receivedDCLink.Data[0])
            {
                case 0x6E:
                    WriteDataByIdentifierResponse wresp = WriteDataByIdentifierResponse.Parse(receivedDCLink.Data);
                    if (wresp == null)
                    {
                        OnLinkStatusError(new LinkStatusErrorEventArgs("515,WDBI message error."));
                        OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                        return;
                    }
                    OnLinkStatusInfo(new LinkStatusInfoEventArgs("511,WDBI returned successfully."));
                    OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, true, ""));
                    break;
                case 0x7F:
                    OnLinkStatusError(new LinkStatusErrorEventArgs("515,WDBI message error."));
                    OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                    break;
                default:
                    OnLinkStatusError(new LinkStatusErrorEventArgs("515,WDBI message error."));
                    OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                    break;
            }
        }

        private void readDataByIdentifier_OnData(DiveCANLinkMessage receivedDCLink)
        {
            Debug.Log("[DiveCANTransport] readDataByIdentifier_OnData ");
            // 0x62 is the positive RDBI response. The parsed data records become hyphenated hex in
            // both the 521 status line and the completion result; records 0A 01 give "0A-01".
            switch (receivedDCLink.Data[0])
            {
                case 0x62:
                    Debug.Log("[DiveCANTransport] success response ");
                    ReadDataByIdentifierResponse rdbiresp = ReadDataByIdentifierResponse.Parse(receivedDCLink.Data);
                    if (rdbiresp == null)
                    {
                        Debug.Log("[DiveCANTransport] data was null :/");
                        OnLinkStatusError(new LinkStatusErrorEventArgs("525,RDBI message error."));
                        OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                        return;
                    } else
                    {
                        Debug.Log("[DiveCANTransport] data: " + BitConverter.ToString(rdbiresp.DataRecords));
                    }
                    OnLinkStatusInfo(new LinkStatusInfoEventArgs(String.Format("521,{0}", BitConverter.ToString(rdbiresp.DataRecords))));
                    OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, true, BitConverter.ToString(rdbiresp.DataRecords)));
                    break;
                case 0x7F:
                    Debug.LogWarning("[DiveCANTransport] Neg response ");
                    OnLinkStatusError(new LinkStatusErrorEventArgs("525,RDBI message error."));
                    OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                    break;
                default:
                    Debug.Log("[DiveCANTransport] unknown response = error :/");
                    OnLinkStatusError(new LinkStatusErrorEventArgs("525,RDBI message error."));
                    OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                    break;
            }
        }

        private void uploadTransfer_OnData(DiveCANLinkMessage receivedDCLink)
        {
            // Replies for a transfer from the device, reported as "Download from dive computer":
            // 0x75 accepts the request, each 0x76 carries one block and 0x77 confirms the exit.
            // Every failure reports 255 and a failed completion; failures at block level also send
            // a negative response to the device.
            switch (receivedDCLink.Data[0])
            {
                case 0x7F:
                    OnLinkStatusError(new LinkStatusErrorEventArgs("255,Download from dive computer failed."));
                    LogManager.Trace("Receive failed: Negative Response", LogManager.LOGLEVEL.ERROR);
                    OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                    break;
                case 0x75:
                    RequestUploadResponse rulr = RequestUploadResponse.Parse(receivedDCLink.Data);
                    if (rulr == null)
                    {
                        OnLinkStatusError(new LinkStatusErrorEventArgs("255,Download from dive computer failed."));
                        LogManager.Trace("Receive failed: Request Upload response Null", LogManager.LOGLEVEL.ERROR);
                        OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                        return;
                    }
                    if (_transferState != TransferState.RequestTransfer)
                    {
                        OnLinkStatusError(new LinkStatusErrorEventArgs("255,Download from dive computer failed."));
                        LogManager.Trace("Receive failed: Wrong transfer state (should be Request Transfer)", LogManager.LOGLEVEL.ERROR);
                        OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                        return;
                    }

                    // Start of the throughput timing. The progress event with 0 of 0 marks the
                    // start of the transfer.
                    receiveStartTime = DateTime.Now;
                    OnTransferProgress(new TransferProgressEventArgs(-1, 0, 0));
                    _transferState = TransferState.TransferData;
                    _transferMaxBlockLength = rulr.MaxBlockLength;
                    _transferBlockCounter = 0;
                    // The first TransferData request carries counter 1, because
                    // nextUploadTransferData increments the counter before it sends.
                    nextUploadTransferData(CLIENT_CAN_ID, receivedDCLink.SourceAddress);

                    break;
                case 0x76:

                    TransferDataResponse tdr = TransferDataResponse.Parse(receivedDCLink.Data);
                    // A block with no data, or one longer than the agreed maximum, is refused with
                    // negative response code 0x24.
                    if (tdr == null || tdr.Data == null || tdr.Data.Length > _transferMaxBlockLength)
                    {
                        sendNegativeResponse(CLIENT_CAN_ID, receivedDCLink.SourceAddress, 0x76, 0x24);
                        OnLinkStatusError(new LinkStatusErrorEventArgs("255,Download from dive computer failed."));
                        LogManager.Trace("Receive failed: Transfer data response invalid", LogManager.LOGLEVEL.ERROR);
                        OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                        return;
                    }
                    if (_transferState != TransferState.TransferData)
                    {
                        sendNegativeResponse(CLIENT_CAN_ID, receivedDCLink.SourceAddress, 0x76, 0x24);
                        OnLinkStatusError(new LinkStatusErrorEventArgs("255,Download from dive computer failed."));
                        LogManager.Trace("Receive failed: Wrong transfer state (Should be TransferData)", LogManager.LOGLEVEL.ERROR);
                        OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                        return;
                    }
                    // With memSize 4096 and 4000 bytes already received, a 128-byte block would
                    // end at 4128, so it is refused with code 0x71.
                    if (_transferDataPos + tdr.Data.Length > _transferData.Length) //check we haven't gone oversized
                    {
                        sendNegativeResponse(CLIENT_CAN_ID, receivedDCLink.SourceAddress, 0x76, 0x71);
                        OnLinkStatusError(new LinkStatusErrorEventArgs("255,Download from dive computer failed."));
                        LogManager.Trace("Receive failed: Transfer has gone oversize", LogManager.LOGLEVEL.ERROR);
                        OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                        return;
                    }
                    // The reply's counter must match the counter of the request just sent, in the
                    // order 1, 2, … 255, 0, 1, and so on. A mismatch is refused with code 0x73.
                    if (tdr.BlockCounter != _transferBlockCounter) //check we are receiving data in the correct order.
                    {
                        sendNegativeResponse(CLIENT_CAN_ID, receivedDCLink.SourceAddress, 0x76, 0x73);
                        OnLinkStatusError(new LinkStatusErrorEventArgs("255,Download from dive computer failed."));
                        LogManager.Trace("Receive failed: Block counter in wrong position", LogManager.LOGLEVEL.ERROR);
                        OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                        return;
                    }
                    Array.Copy(tdr.Data, 0, _transferData, _transferDataPos, tdr.Data.Length);// put the data in the final array
                    _transferDataPos += tdr.Data.Length; //increment length to get our new copy position.
                    OnTransferProgress(new TransferProgressEventArgs(-1, _transferDataPos, _transferData.Length));

                    // The transfer ends when the buffer is exactly full, or, for compressed
                    // uploads, when a block ends in 0x00. For example, with memSize 8192 and
                    // compressed data ending after 3000 bytes, the rest of _transferData stays
                    // zero and is still written to the file in full.
                    if ((_transferDataPos == _transferData.Length) || (_transportState == TransportState.UploadCompressedTransfer && tdr.Data[tdr.Data.Length - 1] == END_OF_COMPRESSED_DATA))
                    {
                        RequestTransferExitMessage rtem = new RequestTransferExitMessage(null);
                        _transferState = TransferState.RequestTransferExit;
                        sendDCLinkMessage(CLIENT_CAN_ID, receivedDCLink.SourceAddress, 0x00, rtem.DataGram);
                    }
                    else
                    {
                        nextUploadTransferData(CLIENT_CAN_ID, receivedDCLink.SourceAddress);
                    }
                    break;
                case 0x77:
                    RequestTransferExitResponse rter = RequestTransferExitResponse.Parse(receivedDCLink.Data);
                    // Kept because BeginUploadCommandQueue below may start the next command and
                    // replace _currentCommand. The final completion event must name the command
                    // that just finished.
                    ConnectorCommand finishedCommand = _currentCommand;
                    if (rter == null)
                    {
                        OnLinkStatusError(new LinkStatusErrorEventArgs("255,Download from dive computer failed."));
                        OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                        return;
                    }
                    else if (_transferState != TransferState.RequestTransferExit)
                    {
                        OnLinkStatusError(new LinkStatusErrorEventArgs("255,Download from dive computer failed."));
                        LogManager.Trace("Receive failed: Wrong Tranfer State. Expected RequestTransferExit", LogManager.LOGLEVEL.ERROR);
                        OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                        return;
                    }
                    else
                    {
                        try
                        {
                            // Creates the parent folder when the path has one. A bare file name
                            // gives "" and is written relative to the current directory.
                            string _transferFileDir = Path.GetDirectoryName(_transferFilePath);
                            if (_transferFileDir != "")
                            {
                                if (!Directory.Exists(_transferFileDir))
                                {
                                    Directory.CreateDirectory(Path.GetDirectoryName(_transferFilePath));
                                }
                            }
                            File.WriteAllBytes(_transferFilePath, _transferData);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("[DiveCANTransport] Write log error: " + e.Message);
                            Debug.LogError(e.StackTrace);
                            OnLinkStatusError(new LinkStatusErrorEventArgs("265,Write download data to file failed."));
                            OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                            return;
                        }

                        if (string.IsNullOrEmpty(_transferFilePath))
                        {
                            Debug.LogError("_transferFilePath was null in DiveCANTransport");
                            OnLinkStatusError(new LinkStatusErrorEventArgs("265,Write download data to file failed."));
                            OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                            return;
                        }

                        // In queue mode, this announces the file with flag 1 and sends the next
                        // queued request before the rest of this method runs. So the next transfer
                        // has already started when CommandComplete fires for this one.
                        if (_transportState != TransportState.ManifestTransfer && SendingMultipleUploadCommandQueue)
                        {
                            OnDiveLogDownload(new DiveLogDownloadedEventArgs(_transferFilePath, 1));
                            _transferFilePath = "";
                            BeginUploadCommandQueue();
                        }

                        // Legacy single-log transfers clear the stored path; the file is announced
                        // with flag 0 further below.
                        if (TransportStateState == ConnectorTransferState.LegacyLogTransfer)
                        {
                            _transferFilePath = "";
                        }

                        // BuildManifest raises OnBuildingManifest and leaves the mode unchanged.
                        // The two manifest modes raise OnManifestDownloadComplete and move to the
                        // matching log mode, so the next finished upload is treated as a log.
                        if (TransportStateState.Equals(ConnectorTransferState.BuildManifest))
                        {
                            Debug.Log("hit build manifest state in DiveCANTransport.cs");
                            OnBuildingManifest.Invoke(this, null);
                        }
                        else if (TransportStateState.Equals(ConnectorTransferState.ManifestTransfer))
                        {
                            Debug.Log("hit regular manifest finished state in DiveCANTransport.cs");
                            OnManifestDownloadComplete.Invoke(this, null);
                            TransportStateState = ConnectorTransferState.DiveLogTransfer;
                        }
                        else if (TransportStateState.Equals(ConnectorTransferState.DiagnosticsManifestTransfer))
                        {
                            OnManifestDownloadComplete.Invoke(this, null);
                            TransportStateState = ConnectorTransferState.DiagnosticLogTransfer;
                        }
                        else if (TransportStateState.Equals(ConnectorTransferState.LegacyLogTransfer))
                        {
                            // The path comes from the command, because _transferFilePath was
                            // cleared just above in this mode.
                            string path = "";
                            if (_currentCommand as UploadCommand != null)
                            {
                                path = (_currentCommand as UploadCommand).FilePath;
                            }
                            if (_currentCommand as UploadCompressedCommand != null)
                            {
                                path = (_currentCommand as UploadCompressedCommand).FilePath;
                            }

                            OnDiveLogDownloadComplete?.Invoke(this, new DiveLogDownloadedEventArgs(path, 0));
                        }

                        // Divides the buffer size by the elapsed seconds: 30000 bytes in 12 s logs
                        // 2500.00 bytes/s. For a compressed upload that ends early this counts the
                        // full buffer, not only the bytes received.
                        LogManager.Trace(String.Format("{0:HH:mm:ss.fff} Upload from DC took {1} and got {2} bytes.  {3:F} bytes/s", DateTime.Now, DateTime.Now - receiveStartTime, _transferData.Length, _transferData.Length / (DateTime.Now - receiveStartTime).TotalSeconds));
                        OnLinkStatusInfo(new LinkStatusInfoEventArgs("205,Download from dive computer complete."));
                    }
                    OnCommandComplete(new CommandCompleteEventArgs(finishedCommand, true, ""));
                    break;
                default:
                    OnLinkStatusError(new LinkStatusErrorEventArgs("255,Download from dive computer failed."));
                    LogManager.Trace(String.Format("Receive failed: Unknown Service Message {0}", receivedDCLink.Data[0]), LogManager.LOGLEVEL.ERROR);
                    OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                    break;
            }
        }

        public List<ConnectorCommand> CommandQueueCommands { get; set; }

        /// <summary>
        /// Runs queued commands one at a time: it sends the first and removes it, and the upload
        /// handler calls back here after each success. When the queue is empty it clears the flag
        /// and raises OnDiveLogsDownloadComplete. A failed upload does not call back, so the
        /// remaining commands stay queued and the flag stays true.
        /// </summary>
        public void BeginUploadCommandQueue()
        {
            if (CommandQueueCommands.Count > 0)
            {
                Debug.Log("BeginUploadCommandQueue() " + CommandQueueCommands[0]);
                SendingMultipleUploadCommandQueue = true;
                SendCommand(CommandQueueCommands[0]);
                CommandQueueCommands.RemoveAt(0);
            }
            else
            {
                SendingMultipleUploadCommandQueue = false;

                if(OnDiveLogsDownloadComplete != null)
                {
                    OnDiveLogsDownloadComplete.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Moves the counter on and sends a TransferData request with no data, asking the device
        /// for the block with that counter. After 0xFF the counter wraps to 0: 254 becomes 255,
        /// then 255 becomes 0.
        /// </summary>
        private void nextUploadTransferData(int sourceAddress, int targetAddress)
        {
            if (_transferBlockCounter == CLIENT_CAN_ID) //Wrap hexidecimal if once we reach 0xFF
            {
                _transferBlockCounter = 0;
            }
            else
            {
                _transferBlockCounter += 1;
            }
            TransferDataMessage tdm = new TransferDataMessage(_transferBlockCounter, null); 
            sendDCLinkMessage(sourceAddress, targetAddress, 0x00, tdm.DataGram);
        }

        private void downloadTransfer_OnData(DiveCANLinkMessage receivedDCLink)
        {
            // Transfer to the device: 0x74 accepts the request, each 0x76 acknowledgment releases
            // the next block, and 0x77 carries the device's verdict. Replies with other service
            // IDs are ignored and leave the command open.
            switch (receivedDCLink.Data[0])
            {
                case 0x7F:
                    OnLinkStatusError(new LinkStatusErrorEventArgs("350,Send to dive computer failed."));
                    OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                    break;
                case 0x74:
                    RequestDownloadResponse rdlr = RequestDownloadResponse.Parse(receivedDCLink.Data);
                    OnTransferProgress(new TransferProgressEventArgs(1, 0, 0));
                    // For example, a MaxBlockLength of 258 gives data blocks of 256 bytes.
                    _transferMaxBlockLength = rdlr.MaxBlockLength - 2; //3 Bytes Reserved for separation data, 2 bytes reserved for message header.
                    _transferBlockCounter = 0;

                    // Builds every block now, so each acknowledgment only has to send the next
                    // stored message.
                    ProcessDataTransferAheadOfTime();

                    _startTransferTime = System.DateTime.Now;
                    Console.WriteLine(String.Format("DiveCANTransport.RequestDownloadResponse: Start time[{0}]", _startTransferTime));

                    // Raises the Bluetooth priority and turns logging off for the transfer. Only
                    // SendCompleteDownloadTransfer turns them back, so a transfer that ends on a
                    // negative response leaves them as set here.
                    BluetoothConnection.instance.ChangeBTLEPriority(1, "RequestDownload");
                    BluetoothConnection.instance.EnableLogging(false);
                    UnityEngine.Debug.unityLogger.logEnabled = false;

                    NextDownloadTransferData(CLIENT_CAN_ID, receivedDCLink.SourceAddress);
                    break;
                case 0x76:
                    OnTransferProgress(new TransferProgressEventArgs(1, _transferDataPos, _transferData.Length));
                    NextDownloadTransferData(CLIENT_CAN_ID, receivedDCLink.SourceAddress);
                    break;
                case 0x77:
                    RequestTransferExitResponse rter = RequestTransferExitResponse.Parse(receivedDCLink.Data);
                    // The first parameter record is the device's verdict: 0 is success, 1 is a CRC
                    // failure, 2 is a rejected version, and anything else is a general failure. An
                    // empty record list fails with code 350.
                    if (rter.ParamRecords.Length == 0)
                    {
                        OnLinkStatusError(new LinkStatusErrorEventArgs("350,Send to dive computer failed."));
                        OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                        return;
                    }
                    switch (rter.ParamRecords[0])
                    {
                        case 0x00:
                            OnLinkStatusInfo(new LinkStatusInfoEventArgs("310,Send to dive computer complete."));
                            OnFirmwareUploadComplete?.Invoke(this, null);
                            OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, true, ""));
                            break;
                        case 0x01:
                            OnLinkStatusError(new LinkStatusErrorEventArgs("365,Send data failed CRC check."));
                            OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                            break;
                        case 0x02:
                            OnLinkStatusError(new LinkStatusErrorEventArgs("375,Send data version rejected by dive computer."));
                            OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                            break;
                        default:
                            OnLinkStatusError(new LinkStatusErrorEventArgs("350,Send to dive computer failed."));
                            OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sends the first stored block, or the exit request once none are left. _transferDataPos
        /// grows by the whole datagram size of each block and feeds the progress events.
        /// </summary>
        private void NextDownloadTransferData(int sourceAddress, int targetAddress)
        {
            if (_transferDataMessages.Count > 0)
            {
                TransferDataMessage tdm = _transferDataMessages[0];
                _transferDataPos += tdm.DataGram.Length;
                sendDCLinkMessage(sourceAddress, targetAddress, 0x00, tdm.DataGram);
                _transferDataMessages.RemoveAt(0);
            }
            else
            {
                SendCompleteDownloadTransfer(sourceAddress, targetAddress);
            }
        }

        /// <summary>
        /// Ends the transfer to the device by sending RequestTransferExit and undoing the logging
        /// and priority changes made on 0x74. The device's 0x77 reply then decides success.
        /// </summary>
        private void SendCompleteDownloadTransfer(int sourceAddress, int targetAddress)
        {
            UnityEngine.Debug.unityLogger.logEnabled = true;   // Safety in case something in breaking in the above - we will still want the data
            RequestTransferExitMessage rtem = new RequestTransferExitMessage(null);
            sendDCLinkMessage(sourceAddress, targetAddress, 0x00, rtem.DataGram);

            BluetoothConnection.instance.EnableLogging(true);
            BluetoothConnection.instance.ChangeBTLEPriority(0, "Transfer Complete");

            Console.WriteLine("DiveCANTransport.nextDownloadTransferData: Sending Download Transfer complete");
            Console.WriteLine(String.Format("DiveCANTransport.nextDownloadTransferData: Start[{0}] Complete[{1}]",
                _startTransferTime,
                DateTime.Now));
        }

        /// <summary>
        /// Splits _transferData into blocks of _transferMaxBlockLength, with a shorter last block.
        /// For example, 600 bytes with a limit of 256 gives blocks of 256, 256 and 88 bytes with
        /// counters 1, 2 and 3. _transferDataPos is used as the cursor and then set back to 0 for
        /// progress.
        /// </summary>
        private void ProcessDataTransferAheadOfTime()
        {
            _transferDataMessages.Clear();

            uint packetSize = _transferMaxBlockLength;
            int counter = 0;
            while (_transferDataPos < _transferData.Length)
            {
                // The test uses the old value: the first block gets 1, and when the counter was
                // 255 the next block gets 0.
                if (counter++ == 0xFF) //Wrap hexidecimal if once we reach 0xFF
                {
                    counter = 0;
                }
                if (_transferData.Length - _transferDataPos < _transferMaxBlockLength) //calculate end of array packet size
                {
                    packetSize = (uint)(_transferData.Length - _transferDataPos);
                }

                byte[] packet = new byte[packetSize];
                Array.Copy(_transferData, _transferDataPos, packet, 0, packet.Length);
                _transferDataPos += (int)packetSize;
                TransferDataMessage tdm = new TransferDataMessage(counter, packet);
                _transferDataMessages.Add(tdm);
            }
            _transferDataPos = 0; //reset read data position
        }

        private void DeviceListOnData(DiveCANLinkMessage receivedDCLink)
        {
            // Negative responses are accepted only for QueryDeviceInfo, HardwareType and
            // FirmwareLanguage; the walk then moves on and the device keeps its default values.
            // Any other negative response, any reply that is not 0x62, or a reply that fails to
            // parse ends the walk with code 425.
            if (receivedDCLink.Data[0] == 0x7F)
            {
                NegativeResponse nr = NegativeResponse.Parse(receivedDCLink.Data);
                if (nr != null)
                {
                    if (_deviceListState == DeviceListState.HardwareType || _deviceListState == DeviceListState.FirmwareLanguage || _deviceListState == DeviceListState.QueryDeviceInfo)
                    {
                        nextDeviceList();
                        return;
                    }
                }
                OnLinkStatusError(new LinkStatusErrorEventArgs("425,Could not retrive device list."));
                OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                return;
            }
            if (receivedDCLink.Data[0] != 0x62)
            {
                OnLinkStatusError(new LinkStatusErrorEventArgs("425,Could not retrive device list."));
                OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                return;
            }
            ReadDataByIdentifierResponse rdbiResponse = ReadDataByIdentifierResponse.Parse(receivedDCLink.Data);
            if (rdbiResponse == null)
            {
                OnLinkStatusError(new LinkStatusErrorEventArgs("425,Could not retrive device list."));
                OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                return;
            }
            ExtractDataFromDeviceListResponse(rdbiResponse, _deviceListState);
            nextDeviceList();
        }

        /// <summary>
        /// Stores one reply in the current device's entry, according to the step that asked for it.
        /// </summary>
        private void ExtractDataFromDeviceListResponse(ReadDataByIdentifierResponse receivedRDBIResponse, DeviceListState deviceListState)
        {
            switch (deviceListState)
            {
                // Initial query
                case DeviceListState.QueryBusDevices:
                    // Each record byte is one device ID. Records 01 04 give two devices, 0x01 and
                    // 0x04, each starting with empty or placeholder fields.
                    _deviceList = new DiveCANDeviceVO[receivedRDBIResponse.DataRecords.Length];

                    for (int i = 0; i < _deviceList.Length; i++)
                    {
                        _deviceList[i] = new DiveCANDeviceVO
                                             {
                                                 Id = receivedRDBIResponse.DataRecords[i],
                                                 Description = string.Empty,
                                                 HardwareType = MISSING_HARDWARE_TYPE,
                                                 FirmwareLanguage = MISSING_LANGUAGE
                                             };
                    }

                    break;
                // Listing device
                case DeviceListState.QueryDeviceInfo:
                    // Byte 0 is the manufacturer ID. Any remaining bytes are read as ASCII
                    // description text.
                    _deviceList[_deviceListPos].ManufacturerId = receivedRDBIResponse.DataRecords[0];
                    if (receivedRDBIResponse.DataRecords.Length > 1)
                    {
                        _deviceList[_deviceListPos].Description = Encoding.ASCII.GetString(receivedRDBIResponse.DataRecords, 1, receivedRDBIResponse.DataRecords.Length - 1);
                    }
                    break;
                case DeviceListState.SerialNumber:
                    _deviceList[_deviceListPos].SerialNumber = Encoding.ASCII.GetString(receivedRDBIResponse.DataRecords);
                    break;
                case DeviceListState.SoftwareVersion:
                    _deviceList[_deviceListPos].SoftwareVersion = Encoding.ASCII.GetString(receivedRDBIResponse.DataRecords);
                    break;
                case DeviceListState.LogUploadSupported:
                    // Byte 0 is the flag. Bytes 1–4 hold the address, most significant byte first,
                    // reversed for BitConverter on a little-endian host: 01 00 02 00 00 means
                    // supported at address 0x00020000. The size is read from bytes 5–8 only when
                    // the reply is exactly nine bytes.
                    _deviceList[_deviceListPos].LogUploadSupported = receivedRDBIResponse.DataRecords[0] != 0x00;
                    if (receivedRDBIResponse.DataRecords.Length >= 5)
                    {
                        byte[] data = new byte[4];
                        Array.Copy(receivedRDBIResponse.DataRecords, 1, data, 0, data.Length);
                        Array.Reverse(data);
                        _deviceList[_deviceListPos].LogMemAddress = BitConverter.ToUInt32(data, 0);
                    }
                    if (receivedRDBIResponse.DataRecords.Length == 9)
                    {
                        byte[] data = new byte[4];
                        Array.Copy(receivedRDBIResponse.DataRecords, 5, data, 0, data.Length);
                        Array.Reverse(data);
                        _deviceList[_deviceListPos].LogMemSize = BitConverter.ToUInt32(data, 0);
                    }
                    break;
                case DeviceListState.HardwareType:
                    // Hyphenated hex: bytes 0A 1B give "0A-1B", the same shape as the placeholder.
                    _deviceList[_deviceListPos].HardwareType = BitConverter.ToString(receivedRDBIResponse.DataRecords);
                    break;
                case DeviceListState.FirmwareLanguage:
                    // The record is padded to four bytes, read as an Int32, and its decimal text
                    // is padded by PaddingUtil.
                    byte[] languageBytes = PaddingUtil.PadBytes(receivedRDBIResponse.DataRecords, 4);
                    int languageValue = BitConverter.ToInt32(languageBytes, 0);
                    string language = PaddingUtil.AddZerosToString(languageValue.ToString(), 2);
                    _deviceList[_deviceListPos].FirmwareLanguage = language;
                    break;
                case DeviceListState.FirmwareDownloadSupported:
                    // Same layout as LogUploadSupported: a flag byte, then an optional address and
                    // an optional size, both read most significant byte first.
                    _deviceList[_deviceListPos].FirmwareDownloadSupported = receivedRDBIResponse.DataRecords[0] != 0x00;
                    if (receivedRDBIResponse.DataRecords.Length >= 5)
                    {
                        byte[] data = new byte[4];
                        Array.Copy(receivedRDBIResponse.DataRecords, 1, data, 0, data.Length);
                        Array.Reverse(data);
                        _deviceList[_deviceListPos].FirmwareMemAddress = BitConverter.ToUInt32(data, 0);
                    }
                    if (receivedRDBIResponse.DataRecords.Length == 9)
                    {
                        byte[] data = new byte[4];
                        Array.Copy(receivedRDBIResponse.DataRecords, 5, data, 0, data.Length);
                        Array.Reverse(data);
                        _deviceList[_deviceListPos].FirmwareMemMaxSize = BitConverter.ToUInt32(data, 0);
                    }
                    break;
                    
            }
        }

        /// <summary>
        /// Moves the walk on after each reply. After FirmwareDownloadSupported, the last step for a
        /// device, it sends a 405 status line with that device's details. If the device ID is 0x01,
        /// 0x80 or 0x81 the walk stops there; otherwise it starts the next device's
        /// QueryDeviceInfo.
        /// </summary>
        private void nextDeviceList() 
        {
            DeviceListState oldDeviceListState = _deviceListState;
            _deviceListState = GetNextDeviceListState(_deviceListState);
            
            if (oldDeviceListState == DeviceListState.FirmwareDownloadSupported)
            {
                // this device is complete
                DiveCANDeviceVO device = _deviceList[_deviceListPos];
                // Numeric fields are written as hex without padding, so ID 4 gives "4". Both
                // support flags are written as "1" or "0".
                string tmp = String.Format("405,{0}, {1}, {2} {3}, {4}, DF={5} {6} {7}, UL={8} {9} {10} HT={11} LANG={12}"
                            , device.Id.ToString("X")
                            , device.SerialNumber
                            , device.ManufacturerId.ToString("X")
                            , device.Description
                            , device.SoftwareVersion
                            , device.FirmwareDownloadSupported ? "1" : "0"
                            , device.FirmwareMemAddress.ToString("X")
                            , device.FirmwareMemMaxSize.ToString("X")
                            , device.LogUploadSupported ? "1" : "0"
                            , device.LogMemAddress.ToString("X")
                            , device.LogMemSize.ToString("X")
                            , device.HardwareType
                            , device.FirmwareLanguage);

                OnLinkStatusInfo(new LinkStatusInfoEventArgs(tmp));

                // check if this is us
                if (device.Id == 0x01 || device.Id == 0x80 || device.Id == 0x81) // TF-NG Neptune Gateway
                {
                    // Removes NUL characters from the line, such as ones carried over from the
                    // ASCII fields.
                    string stringData = Regex.Replace(tmp, @"\0", "");

                    Debug.Log("*(*)) device list event called");
                    // This success path raises DeviceListReceived and no CommandComplete.
                    OnDeviceListReceived(new DeviceListEventArgs(new DivingComputer.DiveComputer(stringData)));
                    return;
                }
                _deviceListPos += 1; // Next Device
            }

            // Each query goes to the current device's own ID. The gateway address is used only for
            // the first bus query.
            int sourceAddress = _deviceList[_deviceListPos].Id;
            if (_deviceListState == DeviceListState.QueryBusDevices)
            {
                sourceAddress = _deviceListGatewayAddress;
            }

            ReadDataByIdentifierMessage rdbim = GetNextRdbiMessage(_deviceListState, _deviceList[_deviceListPos]);
            if (rdbim == null)
            {
                OnLinkStatusError(new LinkStatusErrorEventArgs("425,Could not retrive device list."));
                OnCommandComplete(new CommandCompleteEventArgs(_currentCommand, false, ""));
                return;
            }
            sendDCLinkMessage(CLIENT_CAN_ID, sourceAddress, 0x00, rdbim.DataGram);
        }

        /// <summary>
        /// A fixed cycle for each device. After FirmwareDownloadSupported it wraps to
        /// QueryDeviceInfo for the next device, and it never returns QueryBusDevices.
        /// </summary>
        private static DeviceListState GetNextDeviceListState(DeviceListState deviceListState)
        {
            switch (deviceListState)
            {
                case DeviceListState.QueryBusDevices:
                    return DeviceListState.QueryDeviceInfo;
                case DeviceListState.QueryDeviceInfo:
                    return DeviceListState.SerialNumber;
                case DeviceListState.SerialNumber:
                    return DeviceListState.SoftwareVersion;
                case DeviceListState.SoftwareVersion:
                    return DeviceListState.LogUploadSupported;
                case DeviceListState.LogUploadSupported:
                    return DeviceListState.HardwareType;
                case DeviceListState.HardwareType:
                    return DeviceListState.FirmwareLanguage;
                case DeviceListState.FirmwareLanguage:
                    return DeviceListState.FirmwareDownloadSupported;
                case DeviceListState.FirmwareDownloadSupported:
                    return DeviceListState.QueryDeviceInfo;
                default:
                    throw new ArgumentOutOfRangeException("deviceListState", deviceListState, null);
            }
        }

        /// <summary>
        /// Maps a step to its RDBI identifier. Only QueryDeviceInfo depends on the device: ID 0x04
        /// gives 0x8104.
        /// </summary>
        private static ReadDataByIdentifierMessage GetNextRdbiMessage(DeviceListState deviceListState, DiveCANDeviceVO device)
        {
            switch (deviceListState)
            {
                case DeviceListState.QueryDeviceInfo:
                    return new ReadDataByIdentifierMessage(0x8100 + device.Id);
                case DeviceListState.SerialNumber:
                    return new ReadDataByIdentifierMessage(0x8010);
                case DeviceListState.SoftwareVersion:
                    return new ReadDataByIdentifierMessage(0x8011);
                case DeviceListState.LogUploadSupported:
                    return new ReadDataByIdentifierMessage(0x8021);
                case DeviceListState.HardwareType:
                    return new ReadDataByIdentifierMessage(0x8050);
                case DeviceListState.FirmwareLanguage:
                    return new ReadDataByIdentifierMessage(0x8012);
                case DeviceListState.FirmwareDownloadSupported:
                    return new ReadDataByIdentifierMessage(0x8020);
                case DeviceListState.QueryBusDevices:
                    return null;
                default:
                    throw new ArgumentOutOfRangeException("deviceListState", deviceListState, null);
            }
        }

        private void OnCommandComplete(CommandCompleteEventArgs e)
        {
            // Copies the delegate before the null check, so a handler removed between the check
            // and the call cannot leave a null to invoke.
            EventHandler<CommandCompleteEventArgs> handler = CommandComplete;
            Debug.Log("On command complete called " + e);
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnLinkStatusInfo(LinkStatusInfoEventArgs e)
        {
            EventHandler<LinkStatusInfoEventArgs> handler = LinkStatusInfo;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnLinkStatusError(LinkStatusErrorEventArgs e)
        {
            EventHandler<LinkStatusErrorEventArgs> handler = LinkStatusError;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnTransferProgress(TransferProgressEventArgs e)
        {
            EventHandler<TransferProgressEventArgs> handler = TransferProgress;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnDeviceListReceived(DeviceListEventArgs e)
        {
            EventHandler<DeviceListEventArgs> handler = DeviceListReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the same event that the legacy branch raises directly with flag 0. Queued uploads
        /// come through here with flag 1.
        /// </summary>
        private void OnDiveLogDownload(DiveLogDownloadedEventArgs e)
        {
            if(OnDiveLogDownloadComplete != null)
            {
                OnDiveLogDownloadComplete(this, e);
            }
        }
    }
}
