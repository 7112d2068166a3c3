/*
 * Plain data holder for a connected computer's model, connection mode, serial, firmware number,
 * language and id code, plus a Success flag.
 */
namespace Assets.Scripts.UI.DeviceCommunication
{
  public class ConnectedComputerInfoDto
  {
    public string ModelName { get; set; }
    public string ConnectionMode { get; set; }
    public string Serial { get; set; }
    public int FirmwareVersion { get; set; }
    public string FirmwareLanguage { get; set; }
    public string FirmwareIdCode { get; set; }
    public bool Success { get; set; }
  }
}
