/*
 * Holds the title key shown for each dive-detail field, one constant per field, with the same
 * member names as DiveLogDetailFieldIds. InputFieldData offers these members as the choices for
 * its Title through its attribute.
 */
namespace Assets.Scripts.UI.DiveDetails
{
  public class DiveLogDetailElementTitle
  {
    /// <summary>
    /// None maps to a key outside the dive_details/ group, unlike every other entry here.
    /// </summary>
    public const string None = "common/none";
    public const string DiveNumber = "dive_details/dive_number";
    public const string Location = "dive_details/location";
    public const string Site = "dive_details/site";
    public const string Buddy = "dive_details/buddy";
    public const string Notes = "dive_details/notes";
    public const string AirTemperature = "dive_details/air_temperature_c_f";
    public const string Visibility = "dive_details/visibility";
    public const string EnvironmentNotes = "dive_details/environment_notes";
    /// <summary>
    /// Tanks 1 to 4 reuse the same three keys for start pressure, end pressure and average SAC, so
    /// every tank shows identical titles; only the field id tells the tanks apart.
    /// </summary>
    public const string Tank1PressureStart = "dive_details/start_pressure";
    public const string Tank1PressureEnd = "dive_details/f_pressure_end_0";
    public const string Tank1AverageSac = "dive_details/f_average_sac_0";
    public const string Tank2PressureStart = "dive_details/start_pressure";
    public const string Tank2PressureEnd = "dive_details/f_pressure_end_0";
    public const string Tank2AverageSac= "dive_details/f_average_sac_0";
    public const string Tank3PressureStart = "dive_details/start_pressure";
    public const string Tank3PressureEnd = "dive_details/f_pressure_end_0";
    public const string Tank3AverageSac= "dive_details/f_average_sac_0";
    public const string Tank4PressureStart = "dive_details/start_pressure";
    public const string Tank4PressureEnd = "dive_details/f_pressure_end_0";
    public const string Tank4AverageSac= "dive_details/f_average_sac_0";
    public const string GasNotes = "dive_details/gas_notes";
    public const string TankSize = "dive_details/tank_size";
    public const string Weight = "dive_details/weight";
    public const string GearNotes = "dive_details/gear_notes";
    public const string ProblemsNotes = "dive_details/problems_notes";
  }
}
