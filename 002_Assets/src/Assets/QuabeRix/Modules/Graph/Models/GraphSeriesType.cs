namespace Assets.QuabeRix.Modules.Graph.Models
{
  /// <summary>
  /// Bit flags, one bit each, so values can be combined. For example, Depth plus Temperature is 2 +
  /// 8 = 10.
  /// </summary>
  public enum GraphSeriesType
  {
    None = 0,
    Time = 1,
    Depth = 2,
    Deco = 4,
    Temperature = 8,
    GF99 = 16,
    O2H2N2 = 32,
    Pressure = 64,
    Battery = 128,
    O2Sensor = 256,
    Sac = 512,
    Ascent = 1024,
    GasMixes = 2048,
    Cns = 4096,
    Events = 8192,
    XCCR = 16384,
    GasDensity = 32768,
    CO2 = 65536
  }
}
