namespace ManifestRecordParsers
{
    /// <summary>
    /// One entry of a dive computer's manifest: where a dive's log lies in the computer's memory
    /// and a summary of the dive (read by the ManifestRecordVersionNParser classes).
    /// </summary>
    public class ManifestRecord
    {
        /// <summary>
        /// Length in bytes of one record in a selective log; the closing record is read with the dive.
        /// </summary>
        public const uint LOG_RECORD_LENGTH = 32;

        public uint DiveNumber;
        public uint AutoIncrementValue;
        public uint StartTime;
        public uint EndTime;
        public uint DiveTimeInSeconds;
        public double MaxDepth;
        public double AverageDepth;
        public uint OpeningRecordAddress;
        public uint ClosingRecordAddress;
        public int UnitSystem;
        public int Temperature;
        public int Mode;
        public int Version;
        public string FileLocation;
        public byte[] RawBytes;

        /// <summary>
        /// Bytes from the opening record up to and including the closing record.
        /// </summary>
        public uint MemorySize => ClosingRecordAddress - OpeningRecordAddress + LOG_RECORD_LENGTH;

        /// <summary>
        /// A diagnostic log is read from the record's own opening address, as the mobile path reads it.
        /// </summary>
        public uint GetDiagnosticMemoryAddress() => OpeningRecordAddress;
    }
}
