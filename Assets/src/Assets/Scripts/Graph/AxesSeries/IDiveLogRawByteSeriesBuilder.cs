namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// A builder that also reads the raw-byte event records of the dive.
    /// </summary>
    public interface IDiveLogRawByteSeriesBuilder
    {
        void AddRawBytes(DiveLogContextModel context, DiveLogRecord record, float interval);
    }
}
