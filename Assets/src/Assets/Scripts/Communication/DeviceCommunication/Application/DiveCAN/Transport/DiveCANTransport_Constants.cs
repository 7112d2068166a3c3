/*
 * Shared DiveCAN transport constants: the client CAN identifier and millisecond timeouts. The
 * download timeout is five times the standard one (25000 against 5000).
 */
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.UI.DeviceCommunication;
using MaterialUI;
using UnityEngine;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.Transport
{
    internal static class DiveCANTransport_Constants
    {
        public const int CLIENT_CAN_ID = 0xFF;
        public const int STANDARD_TIMEOUT_MS = 5000;
        public const int DOWNLOAD_TIMEOUT_MS = 25000;
    }

}
