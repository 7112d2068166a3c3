namespace ManifestRecordParsers
{
    /// <summary>
    /// A manifest entry as listed for the user to pick dives to download.
    /// </summary>
    public class ManifestRecordDto
    {
        public ManifestRecord ManifestRecord;
        public bool DownloadedPreviously;
        public string DialogBoxName;
        public string FileName;
    }
}
