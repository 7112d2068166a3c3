/*
 * Defines the string ids that name each dive-detail field. Each value equals its member name
 * except the average SAC ids, which end in uppercase SAC. These ids are the keys of
 * DiveDetailsXmlNodeAction's table and the choices offered for InputFieldData.FieldName.
 */
namespace Assets.Scripts.UI.DiveDetails
{
  public class DiveLogDetailFieldIds
  {
    /// <summary>
    /// None has no reader in DiveDetailsXmlNodeAction, so looking it up logs a trace and returns
    /// the FAIL: placeholder reader.
    /// </summary>
    public const string None = "None";
    public const string DiveNumber = "DiveNumber";
    public const string Location = "Location";
    public const string Site = "Site";
    public const string Buddy = "Buddy";
    public const string Notes = "Notes";
    public const string AirTemperature = "AirTemperature";
    public const string Visibility = "Visibility";
    public const string EnvironmentNotes = "EnvironmentNotes";
    public const string Tank1PressureStart = "Tank1PressureStart";
    public const string Tank1PressureEnd = "Tank1PressureEnd";
    public const string Tank1AverageSac = "Tank1AverageSAC";
    public const string Tank2PressureStart = "Tank2PressureStart";
    public const string Tank2PressureEnd = "Tank2PressureEnd";
    public const string Tank2AverageSac= "Tank2AverageSAC";
    public const string Tank3PressureStart = "Tank3PressureStart";
    public const string Tank3PressureEnd = "Tank3PressureEnd";
    public const string Tank3AverageSac= "Tank3AverageSAC";
    public const string Tank4PressureStart = "Tank4PressureStart";
    public const string Tank4PressureEnd = "Tank4PressureEnd";
    public const string Tank4AverageSac= "Tank4AverageSAC";
    public const string GasNotes = "GasNotes";
    public const string TankSize = "TankSize";
    public const string Weight = "Weight";
    public const string GearNotes = "GearNotes";
    public const string ProblemsNotes = "ProblemsNotes";
  }
}
