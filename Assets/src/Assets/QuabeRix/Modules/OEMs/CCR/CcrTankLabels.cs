/*
 * Fixed field names for diluent and oxygen tank pressure.
 */
namespace Assets.QuabeRix.Modules.OEMs.CCR
{
  public static class CcrTankLabels
  {
    public static readonly string DiluentPressureName = "HpDilPressure";
    public static readonly string O2PressureName = "HpO2Pressure";
  }
}
