/*
 * Wraps the daemon's protocol query result so it can be handled as an IResponseDTO. The explicit
 * interface properties read and write the QueryConnectionProtocolResult base members directly, so
 * both views always show the same Success, ErrorCode and ErrorMessage, while ConnectionProtocols
 * stays on the base.
 */
using SWC_CONSOLE_SCHEMA.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Daemon
{
    public class QueryConnectionProtocolResultResponse : QueryConnectionProtocolResult, IResponseDTO
    {
        public QueryConnectionProtocolResultResponse()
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
