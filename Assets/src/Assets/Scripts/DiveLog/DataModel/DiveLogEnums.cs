namespace Assets.Scripts.DiveLog.DataModel
{
    /// <summary>
    /// Values of DiveLogHeader.DecoModel.
    /// </summary>
    public enum DecoModel
    {
        DECO_MODEL_GF = 0,
        Buhlmann = DECO_MODEL_GF,
        VPMB = 1,
        VPMB_GFS = 2,
        DCIEM = 3,
        /// <summary>
        /// The model after DCIEM; its samples carry a safe ascent depth in place of ceiling and GF99.
        /// </summary>
        Multi_Deco_0 = 4
    }

    /// <summary>
    /// Values of a header's DepthUnitSystem (Metric, Imperial) and TempUnitSystem (Centigrade,
    /// Fahrenheit).
    /// </summary>
    public enum UnitSystem
    {
        Metric = 0,
        METER = Metric,
        Imperial = 1,
        Centigrade = 2,
        Fahrenheit = 3
    }
}
