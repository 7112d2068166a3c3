using System.Threading.Tasks;
using Assets.Scripts.Persistence.LocalCache;
using ManifestRecordParsers;

namespace QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers
{
    /// <summary>
    /// One kind of log download: fetches a record's bytes and stores or reports the outcome.
    /// </summary>
    public interface IDiveComputerDownloadHandler
    {
        string DownloadStartType { get; }
        string DownloadEndType { get; }
        Task<DownloadResponse> TransferFunction(ManifestRecord manifestRecord);
        void DownloadSuccess(ManifestRecord manifestRecord, byte[] byteData);
        void DownloadFailure(DownloadResponse response);
        void RemoveFromPendingDownloadList(ManifestRecord manifestRecord);
        void AddToSkippedRecords(ManifestRecord manifestRecord);
        int GetSkippedRecordCount();
        void DownloadComplete();
        ILocalCache GetLocalCache();
    }
}
