/*
 * Looks up the firmware offered for a dive computer and drives its installation. Firmware lists
 * come from the firmware cache, limited to English builds when EnglishFirmwareOnly holds for the
 * linked device, and can be narrowed further by language. An update downloads the bytes for the
 * chosen entry or reads them from a local file. It then uploads them through the device
 * communicator with screen dimming restricted, and reports the result to the connection relay and
 * the caller's callback. The queued update paths register a "DOWNLOAD_FIRMWARE" final action on
 * the agent's command queue, and that action clears the queue before uploading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Firmware;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using QuabeRix.Modules.DiveComputer.Firmware;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareData;
using QuabeRix.Modules.DiveComputer.Firmware.Util;
using QuabeRix.Modules.DiveComputer.Persistence;
using System.IO;
using System.Threading.Tasks;
using CachedLinkedDevice = QuabeRix.Modules.DiveComputer.Persistence.CachedLinkedDevice;
using Assets.Scripts.Utility.UIMapping;
using FirmwareManager = QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;

namespace QuabeRix.Modules.DiveComputer.Controllers.Firmware
{
    /********************************************************
     * Type: FirmwareSupportUtil
     * Description:    This class contains utility functions associated with
     *                 updating firmware.
     * *******************************************************/
    public static class FirmwareSupportUtil
    {
        // declare FirmwareSupportUtil::UpdateModelLanguageOptions
        // declare input dcAgent : DCDeviceAgent
        // declare input cache : FirmwareCache
        // declare return : List<FirmwareInformation>
        public static List<FirmwareManager.FirmwareInformation> UpdateModelLanguageOptions(
            DCDeviceAgent dcAgent,
            FirmwareCache cache)
        {
            CachedLinkedDevice displayedDevice = dcAgent.CachedLinkedDevice;
            bool filterNonEnglish = EnglishFirmwareOnly(displayedDevice);

            FirmwareManager.FirmwareInformationResponse response =
                cache.GetFirmwareFilterResponseForDiveComputer(displayedDevice.FWID, filterNonEnglish);

            // A failed cache response becomes an empty list rather than null, so callers can
            // iterate without a check.
            return response.Success
                ? response.FirmwareInformationList
                : new List<FirmwareManager.FirmwareInformation>();
        }

        // declare FirmwareSupportUtil::StartFirmwareUpdate
        // declare input firmwareInformation : FirmwareInformation
        // declare input dcAgent : DCDeviceAgent
        // declare input onSendFirmwareCompleteCallback : Action<DiveComputerResponse<bool>>
        // declare input progressBar : Action<int, int>
        // declare return : Task
        public static async Task StartFirmwareUpdate(
            FirmwareManager.FirmwareInformation firmwareInformation,
            DCDeviceAgent dcAgent,
            Action<DiveComputerResponse<bool>> onSendFirmwareCompleteCallback,
            Action<int, int> progressBar = null)
        {
            // ConfigureAwait(false) lets the download continue without the captured context; the
            // rest of the method runs after the WaitForUpdate await that follows.
            FirmwareResponse response = await FirmwareCache.GetFirmwareBytesAsync(firmwareInformation.Uri.ToString()).ConfigureAwait(false);
            await new WaitForUpdate();
            if (!response.Success)
            {
                // A failed download never reaches the device: the caller gets a response with Data
                // and Success both false and no error details.
                onSendFirmwareCompleteCallback?.Invoke(new DiveComputerResponse<bool> { Data = false, Success = false });
                return;
            }
            await BeginFirmwareUpdate(dcAgent, response.FirmwareBytes, progressBar, onSendFirmwareCompleteCallback);
        }

        // declare FirmwareSupportUtil::BeginFirmwareUpdate
        // declare input agent : DCDeviceAgent
        // declare input firmwareBytes : byte[]
        // declare input progressBar : Action<int, int>
        // declare input onSendFirmwareCompleteCallback : Action<DiveComputerResponse<bool>>
        // declare return : Task
        public static async Task BeginFirmwareUpdate(
            DCDeviceAgent agent,
            byte[] firmwareBytes,
            Action<int, int> progressBar = null,
            Action<DiveComputerResponse<bool>> onSendFirmwareCompleteCallback = null)
        {
            UploadFirmwareResult result = await FirmwareUpdateAsync(agent, firmwareBytes, progressBar);

            // The relay receives the raw upload result, and the caller's callback receives the
            // same four fields copied into a DiveComputerResponse<bool>.
            agent.ConnectionRelay.ReportDiveComputerResponse(result);
            var diveComputerResponse = new DiveComputerResponse<bool>
            {
                Data = result.Data,
                Success = result.Success,
                ErrorMessage = result.ErrorMessage,
                ErrorCode = result.ErrorCode
            };

            onSendFirmwareCompleteCallback?.Invoke(diveComputerResponse);
        }

        // declare FirmwareSupportUtil::FirmwareUpdateAsync
        // declare input dcAgent : DCDeviceAgent
        // declare input firmwareBytes : byte[]
        // declare input progressBar : Action<int, int>
        // declare return : Task<UploadFirmwareResult>
        private static async Task<UploadFirmwareResult> FirmwareUpdateAsync(
            DCDeviceAgent dcAgent,
            byte[] firmwareBytes,
            Action<int, int> progressBar = null)
        {
            // Dimming is restricted only around the communicator call and is allowed again once
            // the call returns a result.
            Settings.RestrictScreenDim();
            UploadFirmwareResult uploadFirmwareResult =
                await dcAgent.ConnectedDevice.Communicator.SendFirmwareUpdateAsync(firmwareBytes, progressBar);
            Settings.AllowScreenDim();

            return uploadFirmwareResult;
        }

        // declare FirmwareSupportUtil::GetAvailableUpdates
        // declare input dcAgent : DCDeviceAgent
        // declare input cache : FirmwareCache
        // declare return : FirmwareInformationResponse
        public static FirmwareManager.FirmwareInformationResponse GetAvailableUpdates(
            DCDeviceAgent dcAgent,
            FirmwareCache cache)
        {
            bool filterNonEnglish = EnglishFirmwareOnly(dcAgent.CachedLinkedDevice);

            // Unlike UpdateModelLanguageOptions, this returns the cache response as it is,
            // including its Success flag.
            return cache.GetFirmwareFilterResponseForDiveComputer(dcAgent.CachedLinkedDevice.FWID, filterNonEnglish);
        }

        // declare FirmwareSupportUtil::EnglishFirmwareOnly
        // declare input cld : CachedLinkedDevice
        // declare return : bool
        public static bool EnglishFirmwareOnly(CachedLinkedDevice cld)
        {
            // English-only filtering applies only when the firmware type is exactly "DiveCAN" and
            // the OEM is not TeKufaa; any other type, or that OEM, gets the full list.
            return cld.FirmwareType == "DiveCAN" && cld.OEM != Oem.TeKufaa;
        }

        // declare FirmwareSupportUtil::GetFirmwareOfGivenLanguage
        // declare input allFirmware : List<FirmwareInformation>
        // declare input language : string
        // declare return : List<FirmwareInformation>
        public static List<FirmwareManager.FirmwareInformation> GetFirmwareOfGivenLanguage(List<FirmwareManager.FirmwareInformation> allFirmware, string language)
        {
            // The comparison is ordinal and ignores case, so "english" matches "English"; when
            // nothing matches, the result is an empty list, not null.
            return allFirmware.Where(fwinfo => string.Equals(fwinfo.Language, language, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        // declare FirmwareSupportUtil::GetAvailableFirmware
        // declare input dcAgent : DCDeviceAgent
        // declare input firmwareCache : FirmwareCache
        // declare return : List<FirmwareInformation>
        public static List<FirmwareManager.FirmwareInformation> GetAvailableFirmware(DCDeviceAgent dcAgent, FirmwareCache firmwareCache)
        {
            FirmwareManager.FirmwareInformationResponse availableFirmware =
                GetAvailableUpdates(dcAgent, firmwareCache);
            
            // The list is narrowed to the language recorded on the linked device.
            return GetFirmwareOfGivenLanguage(availableFirmware.FirmwareInformationList, dcAgent.CachedLinkedDevice.FirmwareLanguage);
        }

        // declare FirmwareSupportUtil::UpdateFromLanguage
        // declare input language : string
        // declare input agent : DCDeviceAgent
        // declare input installableFirmware : List<FirmwareInformation>
        public static void UpdateFromLanguage(string language, DCDeviceAgent agent, List<FirmwareManager.FirmwareInformation> installableFirmware)
        {
            agent.DCCommandQ.QueueFinalAction("DOWNLOAD_FIRMWARE", async () =>
            {
                // Clearing the queue drops any device commands still pending before the transfer
                // begins.
                agent.DCCommandQ.Clear();
                // First throws if no entry matches the language, so the list passed in must
                // contain one. The callback only shows the success dialog, and other results are
                // reported to the relay inside BeginFirmwareUpdate.
                await StartFirmwareUpdate(GetFirmwareOfGivenLanguage(installableFirmware, language).First(), agent, (result) =>
                {
                    if (result.Success)
                    {
                        DiveComputerDialogues.ShowFirmwareTransferSuccess();
                        return;
                    }
                });
            });
        }

        // declare FirmwareSupportUtil::UpdateFirmwareFromFile
        // declare input path : string
        // declare input dcAgent : DCDeviceAgent
        public static void UpdateFirmwareFromFile(string path, DCDeviceAgent dcAgent)
        {
            // Reading the file, extracting the target ID and registering the firmware data all
            // happen at once, so their exceptions reach the caller; only the upload is deferred to
            // the queue.
            byte[] firmwareBytes = File.ReadAllBytes(path);
            string targetId = FirmwareAESUtil.GetTargetIdFromFirmwareFile(path);
            FirmwareDataUtility.AddFirmwareDataLive(FirmwareDataSupport.FirmwareData, targetId, dcAgent.CachedLinkedDevice.DeviceName);
            dcAgent.DCCommandQ.QueueFinalAction("DOWNLOAD_FIRMWARE", async () =>
            {
                dcAgent.DCCommandQ.Clear();
                // Progress is discarded by an empty lambda, and the relay's report method also
                // serves as the completion callback, so the relay gets both the raw result and the
                // converted response.
                await BeginFirmwareUpdate(dcAgent, firmwareBytes, (c,t) => {}, dcAgent.ConnectionRelay.ReportDiveComputerResponse);
            });
        }

        // declare FirmwareSupportUtil::FirmwareUpdateCheckOnConnect
        // declare input dcAgent : DCDeviceAgent
        // declare input firmwareCache : FirmwareCache
        public static void FirmwareUpdateCheckOnConnect(DCDeviceAgent dcAgent, FirmwareCache firmwareCache)
        {
            if (!dcAgent.IsConnected)
            {
                return;
            }
            
            List<FirmwareManager.FirmwareInformation> firmwares = GetAvailableFirmware(dcAgent, firmwareCache);

            // Only the first entry is compared, and an update is offered only when its version is
            // greater than the device's recorded firmware version; a device already at that
            // version gets no prompt.
            if (firmwares.Count <= 0 || firmwares[0].Version <= dcAgent.CachedLinkedDevice.FirmwareVersion)
            {
                return;
            }
        
            FirmwareUpdateMacroFunction(dcAgent, firmwares[0]);
        }

        // declare FirmwareSupportUtil::FirmwareUpdateMacroFunction
        // declare input agent : DCDeviceAgent
        // declare input firmwareInfo : FirmwareInformation
        public static async void FirmwareUpdateMacroFunction(DCDeviceAgent agent, FirmwareManager.FirmwareInformation firmwareInfo)
        {
            // Nothing is queued unless the user accepts the version prompt.
            if (!await DiveComputerDialogues.ShowFirmwareUpdateVersionAsync(firmwareInfo.Version, agent))
            {
                return;
            }
            agent.DCCommandQ.QueueFinalAction("DOWNLOAD_FIRMWARE", async () =>
            {
                agent.DCCommandQ.Clear();

                await StartFirmwareUpdate(firmwareInfo, agent, result =>
                {
                    // The queue is cleared again once the update finishes, whatever the result.
                    agent.DCCommandQ.Clear();
                });
            });
        }
    }
}
