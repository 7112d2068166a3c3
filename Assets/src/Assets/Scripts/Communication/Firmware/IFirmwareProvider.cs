/*
 * Declares a firmware list refresh that reports through a success or failure callback, both taking
 * the same response type.
 */
using System;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;

namespace Assets.Scripts.Communication.Firmware
{
    public interface IFirmwareProvider
    {
        void BeginRefreshFirmwareList(Action<RefreshFirmwareResponse> onComplete,
                                      Action<RefreshFirmwareResponse> onFail);
    }
}
