using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Persistence.LocalCache;

namespace Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender
{
    /// <summary>
    /// Fetches a dive and its recorded samples from the local cache for an offscreen graph; the
    /// graph assemblers skip the message samples themselves.
    /// </summary>
    public class GraphRawDiveLogDataCollector
    {
        private readonly ILocalCache _localCache;

        public GraphRawDiveLogDataCollector(ILocalCache localCache)
        {
            _localCache = localCache;
        }

        /// <summary>
        /// False when the dive is unknown or has no samples.
        /// </summary>
        public bool Collect(string diveId, out DiveLog diveLog, out List<DiveLogSample> diveLogSamples)
        {
            diveLog = _localCache.GetDiveLog(diveId);
            diveLogSamples = diveLog == null ? null : _localCache.GetRawDiveLogRecords(diveId);
            return diveLog != null && diveLogSamples != null && diveLogSamples.Count > 0;
        }

        /// <summary>
        /// Collects off the calling thread; a cancel before or after the read ends the task as cancelled, so a
        /// request that a newer one replaced gives no result (not a "no graph" one).
        /// </summary>
        public async Task<(bool Success, DiveLog DiveLog, List<DiveLogSample> DiveLogSamples)> CollectAsync(string diveId,
            CancellationTokenSource cancellationTokenSource)
        {
            var token = cancellationTokenSource.Token;
            token.ThrowIfCancellationRequested();

            return await Task.Run(() =>
            {
                var success = Collect(diveId, out var diveLog, out var diveLogSamples);
                token.ThrowIfCancellationRequested();
                return (success, diveLog, diveLogSamples);
            });
        }
    }
}
