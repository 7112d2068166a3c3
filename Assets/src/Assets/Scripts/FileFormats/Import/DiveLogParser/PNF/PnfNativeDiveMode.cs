namespace Assets.Scripts.FileFormats.Import.DiveLogParser.PNF
{
    /// <summary>
    /// The PNF header's dive modes that the parsers name (values of DiveLogHeader.Mode).
    /// </summary>
    public enum PnfNativeDiveMode
    {
        AUTO_GAUGE_MODE = CoreParserUtilities.Enums.DiveMode.Freedive
    }
}
