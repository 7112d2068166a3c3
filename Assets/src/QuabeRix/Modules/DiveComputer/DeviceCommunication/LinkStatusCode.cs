namespace QuabeRix.Modules.DiveComputer.DeviceCommunication
{
    public class LinkStatusCode
    {
        // ReSharper disable once UnusedMember.Global
        public const int RESPONSE_TIMEOUT_ERROR = 50;

        // ReSharper disable once UnusedMember.Global
        public const int COMMAND_FORMAT_ERROR = 55;

        // ReSharper disable once UnusedMember.Global
        public const int CONNECTOR_UNABLE_TO_LAUNCH = 60;

        // ReSharper disable once UnusedMember.Global
        public const int DIVE_COMPUTER_DISCONNECTED = 99;

        // ReSharper disable once UnusedMember.Global
        public const int CONNECTING = 100;

        // ReSharper disable once UnusedMember.Global
        public const int CONNECTED_SHEARWATER = 105;

        // ReSharper disable once UnusedMember.Global
        public const int CONNECTED_DIVE_CAN = 106;

        // ReSharper disable once UnusedMember.Global
        public const int CONNECT_DETAILS = 120;

        // ReSharper disable once UnusedMember.Global
        public const int CONNECT_PREVIOUS = 125;

        // ReSharper disable once UnusedMember.Global
        public const int CONNECT_ERROR_GATT = 133;

        // ReSharper disable once UnusedMember.Global
        public const int BT_CONNECT_FAIL_MISSING_PERIPHERAL = 134;

        // ReSharper disable once UnusedMember.Global
        public const int NO_IRDA_ADAPTER = 150;

        // ReSharper disable once UnusedMember.Global
        public const int NO_BLUETOOTH_RADIO = 151;

        // ReSharper disable once UnusedMember.Global
        public const int CONNECT_ERROR = 160;

        // ReSharper disable once UnusedMember.Global
        public const int CONNECT_TIMEOUT_ERROR = 170;

        // ReSharper disable once UnusedMember.Global
        public const int ALREADY_CONNECTED = 180;

        // ReSharper disable once UnusedMember.Global
        public const int CONNECT_ERROR_NO_SERVICE = 161;

        // ReSharper disable once UnusedMember.Global
        public const int CONNECT_ERROR_NO_CHARACTERISTIC = 162;

        // ReSharper disable once UnusedMember.Global
        public const int SCANNING = 110;

        // ReSharper disable once UnusedMember.Global
        public const int FOUND_DEVICE = 115;

        // ReSharper disable once UnusedMember.Global
        public const int SCAN_FOUND_NO_DEVICES_ERROR = 175;

        // ReSharper disable once UnusedMember.Global
        public const int SCAN_ERROR = 190;

        // ReSharper disable once UnusedMember.Global
        public const int RECEIVING = 200;

        // ReSharper disable once UnusedMember.Global
        public const int RECEIVE_COMPLETE = 205;

        // ReSharper disable once UnusedMember.Global
        public const int RECEIVE_ERROR = 255;

        // ReSharper disable once UnusedMember.Global
        public const int RECEIVE_FILE_WRITE_ERROR = 265;

        // ReSharper disable once UnusedMember.Global
        public const int RECEIVE_CHECKSUM_ERROR = 270;

        // ReSharper disable once UnusedMember.Global
        public const int RECEIVE_TIMEOUT = 275;

        // ReSharper disable once UnusedMember.Global
        public const int SENDING = 305;

        // ReSharper disable once UnusedMember.Global
        public const int SEND_COMPLETE = 310;

        // ReSharper disable once UnusedMember.Global
        public const int SEND_ERROR = 350;

        // ReSharper disable once UnusedMember.Global
        public const int SEND_BEGIN_ERROR = 355;

        // ReSharper disable once UnusedMember.Global
        public const int SEND_SIZE_ERROR = 360;

        // ReSharper disable once UnusedMember.Global
        public const int SEND_CRC_ERROR = 365;

        // ReSharper disable once UnusedMember.Global
        public const int SEND_FILE_READ_ERROR = 370;

        // ReSharper disable once UnusedMember.Global
        public const int SEND_FILE_VERSION_ERROR = 375;

        // ReSharper disable once UnusedMember.Global
        public const int SEND_MISSING_PROCESS = 380;

        // ReSharper disable once UnusedMember.Global
        public const int SEND_FW_REQUEST_ERROR = 385;

        // ReSharper disable once UnusedMember.Global
        public const int SEND_FW_SEND_ERROR = 390;

        // ReSharper disable once UnusedMember.Global
        public const int SEND_STARTUP_IMAGE_ERROR = 395;

        // ReSharper disable once UnusedMember.Global
        public const int DEVICELISTING = 400;

        // ReSharper disable once UnusedMember.Global
        public const int DEVICELIST_RESULT = 405;

        // ReSharper disable once UnusedMember.Global
        public const int DEVICELIST_END = 410;

        // ReSharper disable once UnusedMember.Global
        public const int DEVICELIST_ERROR = 425;

        // ReSharper disable once UnusedMember.Global
        public const int UDS_SENT = 500;

        // ReSharper disable once UnusedMember.Global
        public const int UDS_RESPONSE = 501;

        // ReSharper disable once UnusedMember.Global
        public const int UDS_ERROR = 505;

        // ReSharper disable once UnusedMember.Global
        public const int UDS_NEG_RES_ERROR = 506;

        // ReSharper disable once UnusedMember.Global
        public const int WDBI_SENT = 510;

        // ReSharper disable once UnusedMember.Global
        public const int WDBI_RESPONSE = 511;

        // ReSharper disable once UnusedMember.Global
        public const int WDBI_ERROR = 515;

        // ReSharper disable once UnusedMember.Global
        public const int WDBI_NEG_RES_ERROR = 516;

        // ReSharper disable once UnusedMember.Global
        public const int RDBI_SENT = 520;

        // ReSharper disable once UnusedMember.Global
        public const int RDBI_RESPONSE = 521;

        // ReSharper disable once UnusedMember.Global
        public const int RDBI_ERROR = 525;

        // ReSharper disable once UnusedMember.Global
        public const int RDBI_NEG_RES_ERROR = 526;

        // ReSharper disable once UnusedMember.Global
        public const int WDBI_UNLOCK_CODE_ERROR = 600;

    }
}
