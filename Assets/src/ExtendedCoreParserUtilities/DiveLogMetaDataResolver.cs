namespace ExtendedCoreParserUtilities
{
    /// <summary>
    /// Values of a dive that stand in more than one place of the model.
    /// </summary>
    public static class DiveLogMetaDataResolver
    {
        /// <summary>
        /// The final log's version; logs without one take the header's.
        /// </summary>
        public static int GetLogVersion(this DiveLog diveLog)
        {
#pragma warning disable 618
            int logVersion = diveLog.FinalLog.LogVersion;
#pragma warning restore 618
            return logVersion > 0 ? logVersion : diveLog.DiveLogHeader.LogVersion;
        }

        /// <summary>
        /// The number the user gave the dive in its details, else the computer's.
        /// </summary>
        public static string GetDiveNumber(this DiveLog diveLog)
        {
            string detailsNumber = diveLog.DiveLogDetails?.DiveNumber?.Value;
            return string.IsNullOrEmpty(detailsNumber) ? diveLog.DiveLogHeader.DiveNumber.ToString() : detailsNumber;
        }

        /// <summary>
        /// A footer without a dive time takes the time between the opening and closing records.
        /// </summary>
        public static DiveLog EnsureDiveTimeIsInSeconds(DiveLog diveLog)
        {
            if (diveLog.DiveLogFooter.DiveTimeInSeconds <= 0 && diveLog.DiveLogFooter.Timestamp > diveLog.DiveLogHeader.Timestamp)
            {
                diveLog.DiveLogFooter.DiveTimeInSeconds = (int)(diveLog.DiveLogFooter.Timestamp - diveLog.DiveLogHeader.Timestamp);
            }
            return diveLog;
        }
    }
}
