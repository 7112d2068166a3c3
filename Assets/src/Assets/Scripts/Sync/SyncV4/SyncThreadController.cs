/*
 * Runs one sync for a user from start to finish and reports each phase through the public
 * callbacks. Start passes the context to MasterSyncProcess, which records the start time and runs
 * the V4Sync pass. When that pass succeeds it also runs the Neptune sync, then it writes the
 * diagnostic report and branches on the status code. A non-zero code marks the context failed and
 * raises OnSyncFlowError. A zero code reloads the touched dives in the local cache and finishes
 * with the Idle state and OnSyncFlowSuccess. All shared state lives in the SyncProcessContext.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Sync.SyncV3;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Helpers;
using Assets.Scripts.Utility;
using QuabeRix.App;
using QuabeRix.Neptune.Sync;
using RalbeVia;
using CalraTo;
using quaritor.Neptune.Integrations.Sync;
using UnityEngine;
using static Assets.Scripts.Sync.SyncV4.SyncThreadController;

namespace Assets.Scripts.Sync.SyncV4
{
    /// <summary>
    /// This class acts as the master controller of a sync since a user's realtime processes may commence atany point during a sync process.
    /// Responsibilities:
    ///     1.    Calculate deviations of remote vs local datasets
    ///     2.    Synchronize remote vs local
    ///     3.    Emit CRUD events to the UI
    /// </summary>
    public class SyncThreadController
    {
        //clouse resources

        // Local Cache
        private readonly V4Sync _sync;
        private readonly ILocalCache _localCache;
        private readonly ISyncCloudService _cloudService;
        // Neptune Cloud Sync Service
        private readonly SWCNeptuneSync _neptuneSync;

        //events
        public Action<SyncProcessContext> OnSyncFlowStart;
        public Action<SyncProcessContext> OnSyncFlowSuccess;
        public Action<SyncProcessContext> OnSyncFlowError;
        public Action<SyncProcessContext> OnSyncFlowStateChange;
        public Action<ProgressEvent> OnCloudAndDataServiceProgress;

        /// <summary>
        /// Forwards V4Sync progress events to OnCloudAndDataServiceProgress; the null-conditional
        /// call drops them when nobody has subscribed.
        /// </summary>
        public SyncThreadController( ISyncCloudService cloudService, ILocalCache localCache, SWCNeptuneSync neptuneSync )
        {
            _localCache = localCache;
            _cloudService = cloudService;
            _neptuneSync = neptuneSync;
            _sync = new V4Sync();
            _sync.Progress += (sender, progressEvent) => { OnCloudAndDataServiceProgress?.Invoke(progressEvent); };
        }

        //this may be invoked off main thread.
        public void Start(SyncProcessContext context)
        {
            // MasterSyncProcess is async void, so Start returns at its first pending await and
            // cannot be awaited. RunCompleteDelegate and the flow callbacks signal the end
            // instead.
            MasterSyncProcess(context);
        }

        public void Stop(SyncProcessContext context)
        {
            LogManager.Trace("SyncThreadController.Stop: Not implemented ", LogManager.LOGLEVEL.INFO);
            return;
        }

        /// <summary>
        /// UserSyncPersistentState stores these states as integers: Idle 0, Syncing 1, DataUpdate
        /// 2, Ui 3.
        /// </summary>
        public enum SyncThreadState {
            Idle = 0,
            Syncing,
            DataUpdate,
            Ui
        }
        #region Sync Process Async Steps

        public const string SYNC_MESSAGE_FAIL = "FAILED";
        public const string SYNC_COMPLETE_SUCCESS = "SYNC_COMPLETE_SUCCESS";
        public const string ERROR_SYNC_FAIL = "ERROR_SYNC_FAIL";

        async void MasterSyncProcess(SyncProcessContext processContext)
        {
            await DiscreetStartSyncFlow(processContext).ConfigureAwait(false);
            await DiscreetSyncTask(processContext).ConfigureAwait(false);

            Debug.Log(processContext.SyncV3Result.ToJson(true));

            // Any non-zero code, negative or positive, takes this path, and FAILED replaces any
            // reason text that SyncThreadProcess stored.
            if (processContext.SyncV3Result.StatusCode != 0)
            {
                processContext.ProcessMessageStatus = SYNC_MESSAGE_FAIL;
                processContext.RunCompleteDelegate?.Invoke();
                // RunCompleteDelegate has already fired by this point. Exceptions from
                // OnSyncFlowError subscribers are only traced, so the method still returns.
                try
                {
                    await new WaitForEndOfFrame();
                    OnSyncFlowError?.Invoke(processContext);
                }
                catch (Exception e)
                {
                    LogManager.Trace($"SyncThreadController.SyncProcess: Error[{e}]");
                }
                return;
            }

            await new WaitForEndOfFrame();
            await DiscreetTaskProcessUiUpdate(processContext).ConfigureAwait(false);
            await new WaitForEndOfFrame();
            await DiscreetTaskWrapupSuccess(processContext).ConfigureAwait(false);
        }

        /// <summary>
        /// Has no await, so it runs synchronously and stamps the overall start time before
        /// OnSyncFlowStart listeners run.
        /// </summary>
        public async Task DiscreetStartSyncFlow(SyncProcessContext processContext)
        {
            processContext.EntireProcessTimeLog.Start = DateTime.UtcNow;
            OnSyncFlowStart?.Invoke(processContext);
        }

        public async Task DiscreetSyncTask(SyncProcessContext processContext)
        {
            await SyncThreadProcess(processContext).ConfigureAwait(false);
        }

        /// <summary>
        /// Idle is set before SYNC_COMPLETE_SUCCESS is published, so state listeners see the flow
        /// unlocked before RunCompleteDelegate and OnSyncFlowSuccess run.
        /// </summary>
        public async Task DiscreetTaskWrapupSuccess(SyncProcessContext processContext)
        {
            processContext.EntireProcessTimeLog.End = DateTime.UtcNow;

            //indicate the last action of a sync before flow unlocks
            SetSyncState(processContext, SyncThreadState.Idle);

            processContext.ProcessMessageStatus = SYNC_COMPLETE_SUCCESS;
            processContext.RunCompleteDelegate?.Invoke();

            if (OnSyncFlowSuccess != null)
                OnSyncFlowSuccess(processContext);
        }

        private async Task SyncThreadProcess(SyncProcessContext processContext)
        {
            // The Syncing state change is queued, not applied directly, so listeners may get it
            // after RunSyncProcess has already begun.
            EventProcessor.instance.QueueEvent(() =>
            {
                SetSyncState(processContext, SyncThreadState.Syncing);
            });

            processContext.SyncProcessTimeLog.Start = DateTime.UtcNow;

            var result = await _sync.RunSyncProcess(processContext, _cloudService, DateTime.MinValue, processContext.Credentials).ConfigureAwait(false);

            // Stored before the Neptune step so the report and MasterSyncProcess read this result.
            // On a non-zero code the Neptune sync is skipped and NeptuneSyncResults stays the
            // empty list the context starts with.
            processContext.SyncV3Result = result;
            // The Neptune tables (dive sites) sync after the dives, with the same credentials.
            if (result.StatusCode == 0)
                processContext.NeptuneSyncResults = await _neptuneSync.Sync(processContext.Credentials).ConfigureAwait(false);

            // Runs on both outcomes, so a failed sync also leaves a SyncReport.txt.
            SyncDiagnosticUtil.WriteReportLogs(processContext);

            // Only positive codes get the reason text and a queued return to Idle; on success,
            // Idle is set later in DiscreetTaskWrapupSuccess.
            if (result.StatusCode > 0)
            {
                processContext.ProcessMessageStatus = ERROR_SYNC_FAIL + ": " + result.GetSyncFailureReasons();
                EventProcessor.instance.QueueEvent(() =>
                {
                    SetSyncState(processContext, SyncThreadState.Idle);
                });
            }

            processContext.SyncProcessTimeLog.End = DateTime.UtcNow;
        }

        public async Task DiscreetTaskProcessUiUpdate(SyncProcessContext processContext)
        {
            await ProcessUIUpdateFromInvalidate(processContext, Settings.sortSetting);
        }

        private async Task ProcessUIUpdateFromInvalidate(SyncProcessContext processContext, SettingDefinitions.SORT_SETTINGS sortSettings)
        {
            LogManager.Trace("SyncThreadController.ProcessUIUpdateFromInvalidate Start");
            processContext.UIProcessTimeLog.Start = DateTime.UtcNow;


            // Distinct drops repeats in first-seen order, so ["a","b","a"] becomes ["a","b"]. The
            // context list is replaced so later readers see the deduplicated ids.
            var unioned = processContext.DirtyDiveIds.Distinct().ToList();
            //evaluate all the data invalidated for notify UI Table Managers.
            processContext.DirtyDiveIds = unioned;

            //Wait for non-blocking clean window for future reads on the various data services.
            await Awaiters.EndOfFrame;

            SetSyncState(processContext, SyncThreadState.Ui);

            //notify all parties
            LogManager.Trace($"SyncThreadController.ProcessUIUpdateFromInvalidate InvalidateDiveIds {unioned.Count}");

            // Uses the cache passed to the constructor, not processContext.LocalCache, and tags
            // the reload as a remote change.
            _localCache.ReloadDives(unioned.ToArray(), InvalidateEvent<string>.ChangeSources.Remote);

            processContext.UIProcessTimeLog.End = DateTime.UtcNow;
        }

        /// <summary>
        /// The state is written before the event fires, so listeners read the new value from the
        /// context.
        /// </summary>
        private void SetSyncState(SyncProcessContext processContext, SyncThreadState state)
        {
            processContext.SyncState = state;
            OnSyncFlowStateChange?.Invoke(processContext);
        }
        #endregion
    }
}
