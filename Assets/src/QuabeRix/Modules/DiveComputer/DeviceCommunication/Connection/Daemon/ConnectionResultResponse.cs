/*
 * Wraps the daemon's connection result so it can be handled as an IResponseDTO. The explicit
 * interface properties read and write the ConnectionResult base members directly, so both views
 * always show the same Success, ErrorCode and ErrorMessage values.
 */
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using SWC_CONSOLE_SCHEMA.DeviceCommunication.Connection;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Daemon
{
    public class ConnectionResultResponse : ConnectionResult, IResponseDTO
    {
        public ConnectionResultResponse()
        {

        }

        bool IResponseDTO.Success {
            get {
                return base.Success;
            }
            set {
                base.Success = value;
            }
        }

        int IResponseDTO.ErrorCode {
            get {
                return base.ErrorCode;
            }
            set {
                base.ErrorCode = value;
            }
        }

        string IResponseDTO.ErrorMessage {
            get {
                return base.ErrorMessage;
            }
            set {
                base.ErrorMessage = value;
            }
        }
    }
}
