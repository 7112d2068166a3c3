/*
 * Builds the single desktop connector by handing the DiveCAN transport and the daemon-backed
 * BluetoothConnection to the MobileConnector base. It sorts incoming status codes into errors and
 * info by looking them up in a fixed set. Ending processes only closes a daemon this connection
 * started itself.
 */
using System.Collections.Generic;
using Assets.Scripts.Communication.Legacy.DeviceConnector.mobile;
using QuabeRix.Modules.DiveComputer.Legacy.CommandManager.DeviceConnector.mobile;

namespace Assets.Scripts.Communication.Legacy.DeviceConnector.pc
{
    /// <summary>
    /// The desktop legacy connector: the legacy transport over the daemon-carried link, with the link status codes sorted into info and error.
    /// </summary>
    public class PCConnector : MobileConnector
    {
        /// <summary>
        /// Any code in this set is raised as LinkStatusError. Every other code is raised as
        /// LinkStatusInfo.
        /// </summary>
        private static readonly HashSet<int> ErrorCodes = new HashSet<int>
        {
            LinkStatusCode.RESPONSE_TIMEOUT_ERROR, LinkStatusCode.COMMAND_FORMAT_ERROR, LinkStatusCode.CONNECTOR_UNABLE_TO_LAUNCH,
            LinkStatusCode.NO_IRDA_ADAPTER, LinkStatusCode.NO_BLUETOOTH_RADIO, LinkStatusCode.CONNECT_ERROR,
            LinkStatusCode.CONNECT_ERROR_NO_SERVICE, LinkStatusCode.CONNECT_ERROR_NO_CHARACTERISTIC, LinkStatusCode.CONNECT_TIMEOUT_ERROR,
            LinkStatusCode.SCAN_FOUND_NO_DEVICES_ERROR, LinkStatusCode.SCAN_ERROR, LinkStatusCode.RECEIVE_ERROR,
            LinkStatusCode.RECEIVE_FILE_WRITE_ERROR, LinkStatusCode.RECEIVE_CHECKSUM_ERROR, LinkStatusCode.RECEIVE_TIMEOUT,
            LinkStatusCode.SEND_ERROR, LinkStatusCode.SEND_BEGIN_ERROR, LinkStatusCode.SEND_SIZE_ERROR, LinkStatusCode.SEND_CRC_ERROR,
            LinkStatusCode.SEND_FILE_READ_ERROR, LinkStatusCode.SEND_FILE_VERSION_ERROR, LinkStatusCode.SEND_MISSING_PROCESS,
            LinkStatusCode.DEVICELIST_ERROR, LinkStatusCode.UDS_ERROR, LinkStatusCode.UDS_NEG_RES_ERROR, LinkStatusCode.WDBI_ERROR,
            LinkStatusCode.WDBI_NEG_RES_ERROR, LinkStatusCode.RDBI_ERROR, LinkStatusCode.RDBI_NEG_RES_ERROR,
            LinkStatusCode.WDBI_UNLOCK_CODE_ERROR
        };

        private static PCConnector m_Instance;

        public static PCConnector instance => m_Instance ?? (m_Instance = new PCConnector());

        /// <summary>
        /// Private, so the instance property is the only way to get a connector. Both parts passed
        /// to the base are singletons too.
        /// </summary>
        private PCConnector() : base(DiveCANTransport.instance, BluetoothConnection.instance)
        {
        }

        /// <summary>
        /// A daemon handed to BluetoothConnection by the app keeps running.
        /// </summary>
        public void KillAllProcess()
        {
            BluetoothConnection.instance.CloseOwnDaemon();
        }

        /// <summary>
        /// Sends every status through BluetoothConnection.ReportStatus, so its listeners see
        /// connector and connection statuses on the same events.
        /// </summary>
        private void standardHandler(int code, string message)
        {
            BluetoothConnection.instance.ReportStatus(ErrorCodes.Contains(code), code, message);
        }
    }
}
