/*
 * Defines integer ids for device connection protocols, gives them display names, and holds a
 * result that reports which of those ids a device supports, with success and error details.
 */
using System.Collections.Generic;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection
{

public static class ConnectionProtocol
{
    public static string Stringify(int connectionType)
    {
        // Maps protocol ids to display names; any other value, UNKNOWN included, gives "Unknown
        // protocol".
        return connectionType switch
        {
            DIVECAN => "DiveCAN",
            AOBT => "Always-On",
            _ => "Unknown protocol"
        };
    }

    /// <summary>
    /// Zero is the default for an unset int field, so a protocol never assigned reads as UNKNOWN.
    /// </summary>
    public const int UNKNOWN = 0;
    public const int DIVECAN = 1;
    public const int AOBT = 2;
}

public class ConnectionProtocolResult : IResponseDTO
{
    public bool Success { get; set; }
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }

    public List<int> ConnectionProtocols;
}
}
