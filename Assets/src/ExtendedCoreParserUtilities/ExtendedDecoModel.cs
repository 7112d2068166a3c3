namespace ExtendedCoreParserUtilities
{
    /// <summary>
    /// Values of DiveLogHeader.DecoModel by the family of the model.
    /// </summary>
    public enum ExtendedDecoModel
    {
        Buhlmann = 0,
        VPM = 1,
        VPM_Plus = 2,
        Bruce = 3
    }
}
