using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Firmware
{
    /// <summary>
    /// The outcome of sending a firmware image to the dive computer; Data is true once it is taken.
    /// </summary>
    public class UploadFirmwareResult : DiveComputerResponse<bool>
    {
    }
}
