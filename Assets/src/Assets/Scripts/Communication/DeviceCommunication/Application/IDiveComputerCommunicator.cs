/*
 * Asynchronous operations an application can run against a dive computer: identity and firmware
 * queries, log reads, startup text and image changes, firmware upload, time setting, AI toggling
 * and unlock codes. Most calls return a Task of DiveComputerResponse wrapping the typed value.
 * Firmware upload instead returns UploadFirmwareResult, and a callback-based firmware update
 * exists beside it. SupportsCommand lets callers check a command name before calling the matching
 * method. Disconnection and transfer progress are reported through events rather than return
 * values.
 */
using System;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.UI.DeviceCommunication;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Firmware;

namespace Assets.Scripts.Communication.DeviceCommunication.Application
{
    public interface IDiveComputerCommunicator
    {
        /// <summary>
        /// Takes a command name as a string, so callers can probe capability before invoking the
        /// matching method.
        /// </summary>
        bool SupportsCommand(string nameOfCommand);

        Task<DiveComputerResponse<string>> GetSerialNumberAsync();
        Task<DiveComputerResponse<string>> GetFWIDCodeAsync();

        Task<DiveComputerResponse<bool>> GetAIEnabledAsync();

        Task<DiveComputerResponse<bool>> SendGracefulDisconnectAsync();

        Task<DiveComputerResponse<byte[]>> GetManifestAsync();
        /// <summary>
        /// Each selective read takes a start address and a byte count.
        /// </summary>
        Task<DiveComputerResponse<byte[]>> GetSelectivePredatorLogAsync(uint address, uint size);
        Task<DiveComputerResponse<byte[]>> GetSelectivePNFLogAsync(uint address, uint size);
        Task<DiveComputerResponse<byte[]>> GetSelectiveDiagnosticLogAsync(uint address, uint size);

        Task<DiveComputerResponse<string>> GetModelNameAsync();

        Task<DiveComputerResponse<int>> GetCurrentFirmwareVersionAsync();
        Task<DiveComputerResponse<string>> GetCurrentFirmwareVersionStringAsync();
        Task<DiveComputerResponse<int>> GetCurrentFirmwareLanguageAsync();
        Task<DiveComputerResponse<int>> GetOEMAsync();
        Task<DiveComputerResponse<bool>> SendUpdateStartupTextAsync(string line1, string line2);
        Task<DiveComputerResponse<bool>> SendRevertStartupImageAsync();
        Task<DiveComputerResponse<bool>> SendStartupImageAsync(byte[] imageBytes);
        /// <summary>
        /// The progress callback takes two integers per report, is optional, and defaults to null.
        /// </summary>
        Task<UploadFirmwareResult> SendFirmwareUpdateAsync(byte[] firmwareBytes, Action<int, int> progressBar = null);
        Task<DiveComputerResponse<bool>> SendSpeedBoostAsync();
        Task<DiveComputerResponse<bool>> SendSetTimeAsync(DateTime dateTime);
        Task<DiveComputerResponse<bool>> SendEnableAiAsync();
        Task<DiveComputerResponse<bool>> SendDisableAiAsync();
        Task<DiveComputerResponse<bool>> SendUnlockCodeToDiveComputerAsync(byte[] unlockCode);
        Task<DiveComputerResponse<uint>> GetUnlockedFeatures();

        Task<DiveComputerResponse<bool>> SendClearUnlockCodeToDiveComputerAsync(byte[] clearCode);
        Task<DiveComputerResponse<bool>> IsFirmwareFileIdSupported(byte[] firmwareFileId);
        /// <summary>
        /// Compressed output is requested unless false is passed.
        /// </summary>
        Task<DiveComputerResponse<byte[]>> GetPredatorLogsAsync(bool compressed = true);

        Task<DiveComputerResponse<LogSupportedFormat>> GetLogFormatTypeAsync();

        Task<DiveComputerResponse<string>> GetModelNumberAsciiAsync();
        event EventHandler<DisconnectResult> OnDisconnected;
        event EventHandler<TransferProgressEventArgs> OnProgress;

        /// <summary>
        /// Callback form of the firmware update: the result arrives through the action instead of a
        /// returned task.
        /// </summary>
        void SendFirmwareUpdate(byte[] firmwareResultFirmwareBytes, Action<DiveComputerResponse<bool>> action);
    }
}
