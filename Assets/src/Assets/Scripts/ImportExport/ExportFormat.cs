namespace Assets.Scripts.ImportExport
{
    /// <summary>
    /// The export a menu button selects: a file format the exporters write, or a partner service the dives are sent to.
    /// </summary>
    public enum ExportFormat
    {
        CSV,
        CSV_SUMMARY,
        CSV_Albevia,
        UDDF,
        XML,
        ZXU,
        JSON,
        SOURCE,
        PDF,
        Albevia,
        DiveTordefen
    }
}
