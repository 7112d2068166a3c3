namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.ParameterAssemblers
{
    /// <summary>
    /// Parameter names of analytics events that carry a label.
    /// </summary>
    public enum FBQualitativeParams
    {
        computerType,
        diveNumRange,
        errorCode,
        firmwareVersion,
        genericType,
        language,
        platform
    }

    /// <summary>
    /// Parameter names of analytics events that carry a number.
    /// </summary>
    public enum FBQuantitativeParams
    {
        diveCount,
        frequency
    }
}
