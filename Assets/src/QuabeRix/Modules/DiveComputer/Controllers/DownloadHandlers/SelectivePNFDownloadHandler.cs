/*
 * Downloads individual dive records, each chosen by a manifest entry, from the connected dive
 * computer and imports them. TransferFunction reads the record's memory range through the agent's
 * communicator and wraps the result in a DownloadResponse tagged PNF. On success the bytes are
 * imported into the local cache, the dive is reloaded and broadcast, and its pending entry becomes
 * a success entry. On failure the response is reported and the queued start and end commands are
 * removed. Pending entries are keyed by the record's start time as a string. Skipped records pile
 * up for the life of the handler and are reported together in DownloadComplete.
 */
using Assets.Scripts.Persistence.LocalCache;
using I2.Loc;
using ManifestRecordParsers;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadLibs;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers
{
    public class SelectivePNFDownloadHandler : IDiveComputerDownloadHandler
    {
        private readonly DiveComputerAgent.DCDeviceAgent _dcAgent;
        private readonly ILocalCache _localCache;
        /// <summary>
        /// Never cleared here, so GetSkippedRecordCount counts every record skipped by this
        /// instance.
        /// </summary>
        private readonly List<ManifestRecord> _skippedRecords;
        /// <summary>
        /// These ids also identify queued commands, which DownloadFailure removes by id.
        /// </summary>
        public string DownloadStartType { get; private set; } = "DOWNLOAD_LOG";
        public string DownloadEndType { get; private set; } = "DOWNLOAD_LOGS_COMPLETE";
        

        public SelectivePNFDownloadHandler(DiveComputerAgent.DCDeviceAgent dcAgent, ILocalCache localCache)
        {
            _dcAgent = dcAgent;
            _localCache = localCache;
            _skippedRecords = new List<ManifestRecord>();
        }

        public async Task<DownloadResponse> TransferFunction(ManifestRecord manifestRecord)
        {
            // Start address and byte count come straight from the manifest record.
            var pnfResponse = await _dcAgent.ConnectedDevice.Communicator.GetSelectivePNFLogAsync(manifestRecord.OpeningRecordAddress, manifestRecord.MemorySize); 

            var response = new DownloadResponse()
            {
                Data = pnfResponse.Data,
                ErrorMessage = pnfResponse.ErrorMessage,
                ErrorCode = pnfResponse.ErrorCode,
                Success = pnfResponse.Success,
                DownloadType = DiveComputerDownloadHandlerFactory.TypeOfHandler.PNF
            };

            return response;
        }

        public void DownloadSuccess(ManifestRecord manifestRecord, byte[] byteData)
        {
            Debug.Log($"Finished downloading dives");
            // The import returns the id that the reload, the success entry and the broadcast below
            // all use.
            string diveLogId = DiveLogDownloadUtil.ImportToLocalPersistence(manifestRecord, byteData, _localCache, _dcAgent);

            _localCache.ReloadDives(new string[] { diveLogId }, InvalidateEvent<string>.ChangeSources.Local);
            // Pending entry is removed before the success entry is added; both use the start time
            // string as the key.
            _dcAgent.DownloadsManagement.Remove(manifestRecord.StartTime.ToString(), false);
            _dcAgent.DownloadsManagement.AddToSuccess(diveLogId, manifestRecord.StartTime.ToString());
            _localCache.BroadcastDiveIdAdded(diveLogId);
        }

        public void DownloadFailure(DownloadResponse response)
        {
            _dcAgent.ConnectionRelay.ReportDiveComputerResponse(response);
            // Drops queued commands with the start and end ids so that no further log or
            // completion command from this batch is left queued after a failure.
            _dcAgent.DCCommandQ.RemoveCommandsById(DownloadStartType);
            _dcAgent.DCCommandQ.RemoveCommandsById(DownloadEndType);
        }

        public void RemoveFromPendingDownloadList(ManifestRecord manifestRecord)
        {
            _dcAgent.DownloadsManagement.Remove(manifestRecord.StartTime.ToString(), false);
        }

        public void AddToSkippedRecords(ManifestRecord manifestRecord)
        {
            _skippedRecords.Add(manifestRecord);
            // A skipped record also leaves the pending list, the same as a finished download.
            RemoveFromPendingDownloadList(manifestRecord);
        }

        public int GetSkippedRecordCount()
        {
            return _skippedRecords.Count;
        }

        public void DownloadComplete()
        {
            // Nothing is reported to the agent when no record was skipped.
            if (!_skippedRecords.Any()) return;
            DiveLogDownloadUtil.ReportSkipDiveDownloadResultsToAgent(_skippedRecords, _dcAgent);
        }

        public ILocalCache GetLocalCache()
        {
            return _localCache;
        }
    }
}
