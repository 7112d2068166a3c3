/*
 * States of the PC dive computer connection, from not connected through scanning, connecting,
 * downloading and parsing to idle.
 */
using Assets.QuabeRix;

namespace Assets.Scripts.Communication.Legacy.DeviceConnector.pc
{
    public enum DIVE_COMPUTER_STATE {NOT_CONNECTED, ERROR, SCANNING, CONNECTING, CONNECTED, DOWNLOADING, DONE_DOWNLOADING,
            PARSE_DEVICE_INFO, AQUIRED_DEVICE_INFO, AQUIRING_DEVICE_INFO, PARSE_MANIFEST, PARSE_DIVELOG, SHOW_DIVES_TO_DOWNLOAD,
            UPDATE_STARTUP_TEXT, UPDATE_STARTUP_IMG, PETREL_FORMAT_CMD_SUPPORTED, IDLE, BUDGET_DEVICELIST};
}
