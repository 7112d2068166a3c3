namespace CoreParserUtilities
{
    /// <summary>Event type codes at byte 1 of a log's event records (see InfoEvent).</summary>
    public enum Event : byte
    {
        CO2 = 0x1D
    }
}
