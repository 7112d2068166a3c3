/*
 * Queues customization commands for a connected dive computer and saves per-device settings. Most
 * device writes are wrapped in lambdas handed to the agent's command queue, so they run later in
 * queue order. Inside each lambda the communicator sends the command and its response is passed to
 * the connection relay. Settings changes update the agent's custom dive computer record and save
 * it, keyed by the cached linked device's serial number. Two static events tell listeners about
 * unlock results. The availability checks ask the communicator whether it supports a command,
 * named by string.
 */
using System;
using System.Threading.Tasks;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using QuabeRix.Modules.DiveComputer.Bluetooth.Scanning;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using QuabeRix.Modules.DiveComputer.ExternalApps;
using QuabeRix.Modules.DiveComputer.Persistence;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.Controllers.Customize
{
    public static class DiveComputerCustomize
    {
        /// <summary>
        /// Raised after a successful unlock code send, and also when the unlocked-features query
        /// returns Data == 1.
        /// </summary>
        public static Action DCAlbeviaModeUnlockedSuccessfully;
        /// <summary>
        /// Raised only from SendUnlockCode, and only when the device reports success.
        /// </summary>
        public static Action DCUnlockCodeSentSuccessfully;
        
        /// <summary>
        /// Nothing is sent here; the write runs once the queue reaches the "DOWNLOAD_STARTUP_TEXT"
        /// entry.
        /// </summary>
        public static void WriteStartupText(string lineOne, string lineTwo, DCDeviceAgent dcAgent, CustomDiveComputerService customDiveComputerService)
        {
            dcAgent.DCCommandQ.AddToQueue("DOWNLOAD_STARTUP_TEXT", async () =>
            {
                await new WaitForUpdate();
                await WriteTextToDC(lineOne, lineTwo, dcAgent, customDiveComputerService);
            });
        }

        static async Task WriteTextToDC(string lineOne, string lineTwo, DCDeviceAgent dcAgent, CustomDiveComputerService customDiveComputerService)
        {
            var written = await dcAgent.ConnectedDevice.Communicator.SendUpdateStartupTextAsync(lineOne, lineTwo);
            // The two lines are stored joined by a newline, so "Hello" and "Diver" become
            // "Hello\nDiver". The record is saved whatever the device response, and the response
            // is reported only afterwards.
            dcAgent.CustomDiveComputer.StartupText = lineOne + "\n" + lineTwo;
            customDiveComputerService.AddOrUpdate(dcAgent.CachedLinkedDevice.SerialNumber, dcAgent.CustomDiveComputer);
            dcAgent.ConnectionRelay.ReportDiveComputerResponse(written);
        }

        /// <summary>
        /// Only the saved record changes; nothing is sent to the device.
        /// </summary>
        public static void DiveComputerNameChange(string newName, DCDeviceAgent dcAgent, CustomDiveComputerService customDiveComputerService)
        {
            dcAgent.CustomDiveComputer.CustomerComputerName = newName;
            customDiveComputerService.AddOrUpdate(dcAgent.CachedLinkedDevice.SerialNumber, dcAgent.CustomDiveComputer);
        }

        /// <summary>
        /// Stores the flag without changing the discoverer subscription;
        /// UpdateAutoConnectSubscription must be called separately for the change to take effect.
        /// </summary>
        public static void AutoConnectStatusChange(int newState, DCDeviceAgent dcAgent, CustomDiveComputerService customDiveComputerService)
        {
            dcAgent.CustomDiveComputer.AutoConnect = newState;
            customDiveComputerService.AddOrUpdate(dcAgent.CachedLinkedDevice.SerialNumber, dcAgent.CustomDiveComputer);
        }
        
        public static void AutoDownloadStatusChange(int newState, DCDeviceAgent dcAgent, CustomDiveComputerService customDiveComputerService)
        {
            dcAgent.CustomDiveComputer.AutoDownload = newState;
            customDiveComputerService.AddOrUpdate(dcAgent.CachedLinkedDevice.SerialNumber, dcAgent.CustomDiveComputer);
        }

        public static void UpdateAutoConnectSubscription(DCDeviceAgent dcAgent,
            BluetoothPersistentDeviceDiscover discoverer)
        {
            // It reads the saved value, so 0 unsubscribes and any other value, not just 1,
            // subscribes.
            if(dcAgent.CustomDiveComputer.AutoConnect == 0)
                discoverer.UnsubscribeAutoConnectForDeviceId(dcAgent.DeviceId);
            else
                discoverer.SubscribeAutoConnectForDeviceId(dcAgent.DeviceId);
        }

        public static void BackgroundDownloadStatusChange(int newState, DCDeviceAgent dcAgent, CustomDiveComputerService customDiveComputerService)
        {
            dcAgent.CustomDiveComputer.BackgroundDownloadEnabled = newState;
            customDiveComputerService.AddOrUpdate(dcAgent.CachedLinkedDevice.SerialNumber, dcAgent.CustomDiveComputer);

            // Only disabling (0) removes the device from the background downloader; enabling just
            // saves the flag.
            if (newState == 0)
            {
                Debug.Log("Theoretical device removal");
                BackgroundLogDownloader.RemoveDiveComputer(dcAgent.DeviceId);
            }
        }

        public static void RevertStartupImage(DCDeviceAgent dcAgent)
        {
            dcAgent.DCCommandQ.AddToQueue("REVERT_STARTUP_IMAGE", async () =>
            {
                Debug.Log("Reverting image");
                var result = await dcAgent.ConnectedDevice.Communicator.SendRevertStartupImageAsync();
                dcAgent.ConnectionRelay.ReportDiveComputerResponse(result);
            });
        }

        public static void QueueSendStartupImage(DCDeviceAgent dcAgent, Texture2D texture)
        {
            // This uses QueueFinalAction rather than AddToQueue. Clearing before the upload drops
            // commands still pending when it starts, and clearing after drops any queued while it
            // ran.
            dcAgent.DCCommandQ.QueueFinalAction("DOWNLOAD_STARTUP_IMAGE", async () =>
            {
                dcAgent.DCCommandQ.Clear();
                await StartupImageSelectedTexture2D(texture, dcAgent);
                dcAgent.DCCommandQ.Clear();
            });
        }

        /// <summary>
        /// Unlike the other senders, it returns the response as well as reporting it.
        /// </summary>
        static async Task<DiveComputerResponse<bool>> StartupImageSelectedTexture2D(Texture2D texture, DCDeviceAgent dcAgent)
        {
            var stringBytes = SplashScreenHelper.GetUpdateImageFromTexture(texture, 2);
            var updatedResult = await dcAgent.ConnectedDevice.Communicator.SendStartupImageAsync(stringBytes);
            dcAgent.ConnectionRelay.ReportDiveComputerResponse(updatedResult);
            return updatedResult;
        }

        public static void SetEnableAiAvailable(DCDeviceAgent dcAgent)
        {
            dcAgent.DCCommandQ.AddToQueue("ENABLE_AI", async () =>
            {
                var result = await dcAgent.ConnectedDevice.Communicator.SendEnableAiAsync();
                dcAgent.ConnectionRelay.ReportDiveComputerResponse(result);
            });
        }

        public static void SendUnlockCode(DCDeviceAgent agent, string unlockCode)
        {
            // The code is converted to bytes at call time, before queueing, so the queued lambda
            // captures only the byte array.
            var stringBytes = DcMessageParser.StringToByteArray(unlockCode);
            
            agent.DCCommandQ.AddToQueue("UNLOCK_CODES", async () =>
            {
                var result = await agent.ConnectedDevice.Communicator.SendUnlockCodeToDiveComputerAsync(stringBytes);
                agent.ConnectionRelay.ReportDiveComputerResponse(result);
                // Both events fire on success, so subscribers to either one see the unlock.
                if (result.Success)
                {
                    DCAlbeviaModeUnlockedSuccessfully?.Invoke();
                    DCUnlockCodeSentSuccessfully?.Invoke();
                }
            });
        }

        public static void CheckIfDevicesIsAlbeviaUnlocked(DCDeviceAgent agent)
        {
            // addToFrontOfQueue places this query ahead of pending commands. A failed response, or
            // any Data other than 1, raises nothing and reports nothing to the relay.
            agent.DCCommandQ.AddToQueue("GET_UNLOCKED_FEATURES", async () =>
            {
                var result = await agent.ConnectedDevice.Communicator.GetUnlockedFeatures();
                if (result.Success)
                {
                    if(result.Data == 1) DCAlbeviaModeUnlockedSuccessfully?.Invoke();
                }
            }, addToFrontOfQueue:true);
        }

        public static bool IsStartupImageAvailable(DCDeviceAgent dcAgent)
        {
            // Returns false instead of throwing when the agent or its connected device is null.
            if (dcAgent?.ConnectedDevice == null)
                return false;
            return IsStartupImageAvailable(dcAgent.ConnectedDevice.Communicator);
        }

        public static bool IsStartupImageAvailable(IDiveComputerCommunicator communicator)
        {
            if (communicator == null)
                return false;
            // Support is checked by the method name as a string, so this text must match the name
            // the communicator recognizes.
            return communicator.SupportsCommand("SendStartupImageAsync");
        }

        public static bool IsStartupTextAvailable(DCDeviceAgent dcAgent)
        {
            if (dcAgent?.ConnectedDevice == null)
                return false;
            return IsStartupTextAvailable(dcAgent.ConnectedDevice.Communicator);
        }

        public static bool IsStartupTextAvailable(IDiveComputerCommunicator communicator)
        {
            if (communicator == null)
                return false;
            return communicator.SupportsCommand("SendUpdateStartupTextAsync");
        }

        /// <summary>
        /// This runs immediately, outside the command queue. It dereferences ConnectedDevice
        /// without a null check, so a device must be connected.
        /// </summary>
        public static async Task<DiveComputerResponse<bool>> DisableAi(DCDeviceAgent agent)
        {
            var result = await agent.ConnectedDevice.Communicator.SendDisableAiAsync();
            agent.ConnectionRelay.ReportDiveComputerResponse(result);
            return result;
        }

        public static bool IsSendEnableAIAvailable(DCDeviceAgent agent)
        {
            if (agent?.ConnectedDevice?.Communicator == null)
                return false;
            return agent.ConnectedDevice.Communicator.SupportsCommand("SendEnableAiAsync");
        }

        /// <summary>
        /// This also bypasses the queue. It sends the byte array from GetAlbeviaLockCode through
        /// the clear-unlock command and reports the response.
        /// </summary>
        public static async Task<DiveComputerResponse<bool>> DisableAlbevia(DCDeviceAgent agent)
        {
            var lockCode = GetAlbeviaLockCode(agent);
            var result = await agent.ConnectedDevice.Communicator.SendClearUnlockCodeToDiveComputerAsync(lockCode);
            agent.ConnectionRelay.ReportDiveComputerResponse(result);
            return result;
        }

        static byte[] GetAlbeviaLockCode(DCDeviceAgent agent)
        {
            byte[] lockCode = new byte[] {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
            if(agent.CachedLinkedDevice.DeviceName == "Peregrine TX")
                lockCode = new byte[] {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
            return lockCode;
        }
    }
}
