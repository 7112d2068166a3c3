using Assets.Scripts.DiveLog.DataModel;

namespace DiveLogModels
{
    /// <summary>
    /// Values of a header's DepthUnitSystem, by unit.
    /// </summary>
    public enum DepthUnit
    {
        Meters = UnitSystem.Metric,
        Feet = UnitSystem.Imperial
    }

    /// <summary>
    /// Values of a header's TempUnitSystem, by unit.
    /// </summary>
    public enum TempUnit
    {
        Celsius = UnitSystem.Centigrade,
        Farenheit = UnitSystem.Fahrenheit
    }

    /// <summary>
    /// Values of a header's AI_Mode: off, or air integration on.
    /// </summary>
    public enum AiModes
    {
        None = 0,
        AI = 1
    }

    /// <summary>
    /// Values of a header's OCRecSubMode.
    /// </summary>
    public enum OCRecSubmodes
    {
        Diluent = 0,
        Bailout = 1,
        Trimix = 2
    }

    /// <summary>
    /// Values of a header's BatteryType (as DiveLogBatteryUtil names them).
    /// </summary>
    public enum BatteryType
    {
        Alkaline = 1
    }
}
