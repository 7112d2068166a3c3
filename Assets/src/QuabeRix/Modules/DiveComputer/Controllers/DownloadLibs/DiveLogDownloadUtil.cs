using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Persistence.LocalCache;
using ManifestRecordParsers;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers;
using QuabeRix.Modules.DiveComputer.Controllers.ManifestLib;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;

namespace QuabeRix.Modules.DiveComputer.Controllers.DownloadLibs
{
    /// <summary>
    /// Queues dive log downloads on an agent's command queue, one command a record and a closing
    /// command, and stores what arrives in the local cache.
    /// </summary>
    public static class DiveLogDownloadUtil
    {
        /// <summary>
        /// The agent's manifest records that are neither queued for download nor in its stored logs.
        /// </summary>
        public static List<ManifestRecord> GetUnQueuedDives(DCDeviceAgent dcAgent)
        {
            var notStored = DiveManifestDownloadUtil.FilterOutDownloadedDivesFromList(dcAgent.ManifestCache, dcAgent.CacheInterface.RetrieveDiveLogs());
            return notStored.Where(record => !dcAgent.DownloadsManagement.IsInEitherQueue(record.StartTime.ToString())).ToList();
        }

        public static void DownloadSelectedDives(DCDeviceAgent dcAgent, List<ManifestRecord> manifestRecords, IDiveComputerDownloadHandler downloadHandler)
        {
            var isDiagnostic = downloadHandler.DownloadStartType == CommandEvent.DOWNLOAD_DIAG_LOG;
            foreach (var manifestRecord in manifestRecords)
            {
                dcAgent.DownloadsManagement.Add(manifestRecord.StartTime.ToString(), isDiagnostic);
                dcAgent.DCCommandQ.AddToQueue(downloadHandler.DownloadStartType, () => DownloadRecord(manifestRecord, manifestRecords, downloadHandler));
            }
            dcAgent.DCCommandQ.AddToQueue(downloadHandler.DownloadEndType, () =>
            {
                downloadHandler.DownloadComplete();
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// A record the computer no longer holds, or one that cannot be stored, is skipped; any
        /// other failure ends the batch and takes its records off the pending list.
        /// </summary>
        private static async Task DownloadRecord(ManifestRecord manifestRecord, List<ManifestRecord> batch, IDiveComputerDownloadHandler downloadHandler)
        {
            var response = await downloadHandler.TransferFunction(manifestRecord);
            if (!response.Success)
            {
                if (response.ErrorCode == DiveComputerResponse<byte[]>.OUT_OF_RANGE)
                {
                    downloadHandler.AddToSkippedRecords(manifestRecord);
                    return;
                }
                batch.ForEach(downloadHandler.RemoveFromPendingDownloadList);
                downloadHandler.DownloadFailure(response);
                return;
            }

            try
            {
                downloadHandler.DownloadSuccess(manifestRecord, response.Data);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                downloadHandler.AddToSkippedRecords(manifestRecord);
            }
        }

        /// <summary>
        /// Stores a downloaded PNF log in the active user's database and gives the id of its dive.
        /// </summary>
        public static string ImportToLocalPersistence(ManifestRecord manifestRecord, byte[] byteData, ILocalCache localCache, DCDeviceAgent dcAgent)
        {
            var fileName = GetFileName(manifestRecord, dcAgent);
            var decompressed = DiveLogUtil.DecompressLog(byteData, DiveLogUtil.DATA_FORMAT_SELECTIVE);
            return ((DataService)localCache.GetActiveDataService()).UpsertLogData("sw-pnf", decompressed, fileName);
        }

        public static string GetFileName(ManifestRecord manifestRecord, DCDeviceAgent dcAgent)
        {
            var device = dcAgent.CachedLinkedDevice;
            return DiveLogUtil.GetDiveLogFileName(device.SerialNumber.ToString("X2"), device.DeviceName,
                (int)manifestRecord.DiveNumber, DiveLogUtil.FromUnixTime(manifestRecord.StartTime));
        }

        /// <summary>
        /// Reports the skipped dives as one out-of-range failure; the list of numbers is cut to 20
        /// characters.
        /// </summary>
        public static void ReportSkipDiveDownloadResultsToAgent(List<ManifestRecord> skippedRecords, DCDeviceAgent dcAgent)
        {
            var nums = string.Join(",", skippedRecords.Select(x => x.DiveNumber));
            if (nums.Length > 20)
            {
                nums = nums.Substring(0, 17) + "...";
            }

            dcAgent.ConnectionRelay.ReportDiveComputerResponse(new DiveComputerResponse<byte[]>
            {
                ErrorCode = DiveComputerResponse<byte[]>.OUT_OF_RANGE,
                Success = false,
                ErrorMessage = "Data is no longer available for dive(s) " + nums
            });
        }
    }
}
