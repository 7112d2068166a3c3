/*
 * Flags enum of graph series kinds. Each member is a distinct power of two, from 1 up to 67108864
 * for Unknown, so kinds combine with bitwise OR. None, at zero, means no kind is set.
 */
namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels
{
  [System.Flags]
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
    CO2 = 65536,
    CCR = 131072,
    NDL = 262144,
    PressureRate = 524288,
    GasSwitches = 1048576,
    Milestones = 2097152,
    AlbeviaBuoyancy = 4194304,
    AlbeviaPercentAir = 8388608,
    AlbeviaPumpingStatus = 16777216,
    AlbeviaRMV = 33554432,
    Unknown = 67108864
  }
}
