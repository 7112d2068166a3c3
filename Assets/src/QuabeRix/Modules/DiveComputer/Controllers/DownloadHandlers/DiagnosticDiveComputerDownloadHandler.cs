/*
 * The class implements the download-handler contract. TransferFunction reads one record's
 * diagnostic memory region from the connected device and wraps the reply as a DownloadResponse
 * tagged Diagnostic. DownloadSuccess decompresses the data, writes the file, and then drops the
 * record from the pending list. DownloadFailure reports the error and removes the queued start and
 * end commands. DownloadComplete reports any skipped records and shows the folder. _skippedRecords
 * is never cleared in this class.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Persistence.LocalCache;
using ManifestRecordParsers;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadLibs;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using RalbeVia;

namespace QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers
{
    /// <summary>
    /// Downloads diagnostic logs into the DiagnosticLog folder of the active profile, one .diag
    /// file a record, and shows the folder when the batch ends.
    /// </summary>
    public class DiagnosticDiveComputerDownloadHandler : IDiveComputerDownloadHandler
    {
        private readonly DiveComputerAgent.DCDeviceAgent _dcAgent;
        private readonly ILocalCache _localCache;
        private readonly List<ManifestRecord> _skippedRecords = new List<ManifestRecord>();

        /// <summary>
        /// These values serve both as command types and as the queue ids removed on failure.
        /// </summary>
        public string DownloadStartType { get; private set; } = CommandEvent.DOWNLOAD_DIAG_LOG;
        public string DownloadEndType { get; private set; } = CommandEvent.DOWNLOAD_DIAG_LOGS_COMPLETE;

        public DiagnosticDiveComputerDownloadHandler(DiveComputerAgent.DCDeviceAgent dcAgent, ILocalCache localCache)
        {
            _dcAgent = dcAgent;
            _localCache = localCache;
        }

        /// <summary>
        /// Recomputed on each use, so it follows the active profile at the moment of the call.
        /// </summary>
        private static string FolderPath => Path.Combine(ProfileDirectory.GetDataServicePathDirectory(UserAccounts.ActiveProfileName), "DiagnosticLog");

        public async Task<DownloadResponse> TransferFunction(ManifestRecord manifestRecord)
        {
            // The region starts at the record's diagnostic memory address and spans MemorySize
            // bytes.
            var response = await _dcAgent.ConnectedDevice.Communicator.GetSelectiveDiagnosticLogAsync(manifestRecord.GetDiagnosticMemoryAddress(), manifestRecord.MemorySize);
            return new DownloadResponse
            {
                Data = response.Data,
                ErrorMessage = response.ErrorMessage,
                ErrorCode = response.ErrorCode,
                Success = response.Success,
                DownloadType = DiveComputerDownloadHandlerFactory.TypeOfHandler.Diagnostic
            };
        }

        public void DownloadSuccess(ManifestRecord manifestRecord, byte[] byteData)
        {
            // Does nothing if the folder already exists.
            Directory.CreateDirectory(FolderPath);
            var fileName = DiveLogDownloadUtil.GetFileName(manifestRecord, _dcAgent) + ".diag";
            // The selective format matches the selective read; an existing file with the same name
            // is overwritten.
            File.WriteAllBytes(Path.Combine(FolderPath, fileName), DiveLogUtil.DecompressLog(byteData, DiveLogUtil.DATA_FORMAT_SELECTIVE));
            // The record leaves the pending list only after the write succeeds; a failing write
            // leaves it pending.
            RemoveFromPendingDownloadList(manifestRecord);
        }

        public void DownloadFailure(DownloadResponse response)
        {
            _dcAgent.ConnectionRelay.ReportDiveComputerResponse(response);
            // Every queued command with either id is dropped, including the completion command.
            _dcAgent.DCCommandQ.RemoveCommandsById(DownloadStartType);
            _dcAgent.DCCommandQ.RemoveCommandsById(DownloadEndType);
        }

        public void RemoveFromPendingDownloadList(ManifestRecord manifestRecord)
        {
            // Pending downloads are keyed by the record's start time as text.
            _dcAgent.DownloadsManagement.Remove(manifestRecord.StartTime.ToString(), true);
        }

        public void AddToSkippedRecords(ManifestRecord manifestRecord)
        {
            _skippedRecords.Add(manifestRecord);
            // A skipped record is treated as handled and also leaves the pending list.
            RemoveFromPendingDownloadList(manifestRecord);
        }

        public int GetSkippedRecordCount()
        {
            return _skippedRecords.Count;
        }

        public void DownloadComplete()
        {
            // The skip report is sent only when records were skipped; the completion dialog is
            // always shown.
            if (_skippedRecords.Any())
            {
                DiveLogDownloadUtil.ReportSkipDiveDownloadResultsToAgent(_skippedRecords, _dcAgent);
            }
            DiveComputerDialogues.ShowDiagnosticDownloadComplete(FolderPath);
        }

        public ILocalCache GetLocalCache()
        {
            return _localCache;
        }
    }
}
