/*
 * Runs a full sync of one type T against its remote table through four pipelines, each wrapped in
 * a NeptuneTable: pull remote changes, push local items missing remotely, push local deltas, and
 * apply remote deletions. Sync runs them in that order and gives each its own SyncOpData, built
 * from the credentials, a shared sync timestamp and the table names mapped for T. Ids and pipeline
 * messages from every run are collected into one SyncResult. Events from all four tables pass
 * through one forwarder, which maps them to progress steps and drops any that would not move
 * progress forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using quaritor.Neptune.Behaviours;
using quaritor.Neptune.Pipeline;
using RalbeVia;
using CalraTo;
using UnityEngine;
using Message = quaritor.Neptune.Pipeline.Message;

namespace quaritor.Neptune.Integrations.Sync
{
    public class SyncTable
    {
        /// <summary>
        /// Each table runs its own pipeline, which is built once in SetupPipelines and reused for
        /// every sync.
        /// </summary>
        private NeptuneTable _neptuneCommitTable;

        private NeptuneTable _neptuneGetTable;

        private NeptuneTable _neptuneDeleteTable;
        /// <summary>
        /// Runs the remote-missing pipeline and is used by both Sync and ForceDeltaUpdate.
        /// </summary>
        private NeptuneTable _neptuneForcePushTable;

        private readonly TableOnlineNameMap _tableOnlineNameMap;
        /// <summary>
        /// The highest progress step forwarded so far. It is shared by all four tables and reset
        /// only at the start of Sync.
        /// </summary>
        private int LastProgressIndex { get; set; } = -1;

        /// <summary>
        /// Receives the forwarded progress events, plus the started and completed events that Sync
        /// raises itself.
        /// </summary>
        public Action<NeptunePipelineEvent> OnEvents;

        public Action<SyncResult> OnSyncResult;

        public SyncTable(TableOnlineNameMap tableOnlineNameMap, INeptuneStore store)
        {
            // Must run before the listener registrations below, which use the tables it creates.
            SetupPipelines(store);
            _tableOnlineNameMap = tableOnlineNameMap;
            _neptuneCommitTable.ObserverController.AddOnEventListener(OnEventForwarder);
            _neptuneGetTable.ObserverController.AddOnEventListener(OnEventForwarder);
            _neptuneDeleteTable.ObserverController.AddOnEventListener(OnEventForwarder);
            _neptuneForcePushTable.ObserverController.AddOnEventListener(OnEventForwarder);
        }

        private void OnEventForwarder(NeptunePipelineEvent npe)
        {
            // The executed behaviour's name picks the step: get is 1, commit is 2 and delete is 3,
            // each out of 4. Events from other behaviours keep the progress they carry.
            switch (npe.ExecutedBehaviour.Name)
            {
                case nameof(IBehaviourGet):
                    npe.CurrentProgress = 1;
                    npe.TotalProgress = 4;
                    break;
                case nameof(IBehaviourCommit):
                    npe.CurrentProgress = 2;
                    npe.TotalProgress = 4;
                    break;
                case nameof(IBehaviourDelete):
                    npe.CurrentProgress = 3;
                    npe.TotalProgress = 4;
                    break;
            }

            // Example: once a commit event sets the index to 2, a later get event (1) or another
            // commit event (2) is dropped. So each step is forwarded at most once per sync, and
            // get or commit events from the later pipelines are not forwarded either.
            if (npe.CurrentProgress <= LastProgressIndex) return;
            LastProgressIndex = npe.CurrentProgress;
            OnEvents?.Invoke(npe);
        }

        /// <summary>
        /// Resets progress tracking and runs the four pipelines one after another, each awaited
        /// before the next starts.
        /// </summary>
        public async Task<SyncResult> Sync<T>(ServiceCredentials serviceCredentials, uint since = 0)
        {
            LastProgressIndex = -1;
            // One timestamp serves all four runs; it becomes each run's SyncAtTimestamp and the
            // result's SyncedAt.
            var syncTimeNowUnix = (uint)DateTimeOffset.Now.ToUnixTimeSeconds();
            var syncResults = new SyncResult { ClassType = typeof(T), SyncedAt = syncTimeNowUnix };
            // Raised directly rather than through the forwarder, so it is never filtered.
            OnEvents?.Invoke(NeptunePipelineEvent.Create<IBehaviourGet>(
                    ProgressType.Started, 0, 4
                )
            );
            // since limits the get, commit and delete runs, while the remote-missing run always
            // uses 0.
            await ExecuteGetSync<T>(syncResults, serviceCredentials, syncTimeNowUnix, since);
            await ExecuteRemoteMissingSync<T>(syncResults, serviceCredentials, syncTimeNowUnix);
            await ExecuteCommitSync<T>(syncResults, serviceCredentials, syncTimeNowUnix, since);
            await ExecuteDeleteSync<T>(syncResults, serviceCredentials, syncTimeNowUnix, since);
            OnEvents?.Invoke(NeptunePipelineEvent.Create<IBehaviourDelete>(
                    ProgressType.Completed, 4, 4
                )
            );
            // Several runs can add the same id, so each list is made distinct before the result is
            // published.
            syncResults.UpdatedIds = syncResults.UpdatedIds.Distinct().ToList();
            syncResults.DeletedIds = syncResults.DeletedIds.Distinct().ToList();
            syncResults.PushedIds = syncResults.PushedIds.Distinct().ToList();
            OnSyncResult?.Invoke(syncResults);
            return syncResults;
        }

        private async Task ExecuteGetSync<T>(SyncResult syncResults, ServiceCredentials serviceCredentials,
            uint syncTimeNowUnix, uint since)
        {
            var gSyncops = CreateSyncOpData<T>(serviceCredentials, ActionType.Get, syncTimeNowUnix, since);
            // The id list is empty; the pipeline's behaviours decide what is fetched, working from
            // the SyncOpData.
            var gRes = await _neptuneGetTable.Get<T>(new List<string>(), gSyncops);
            // After the run, RemoteDeltas holds the server's reply; the null check covers the case
            // where it was replaced with null.
            syncResults.UpdatedIds.AddRange(gSyncops.RemoteDeltas?.Select(x => x.NId) ?? new List<string>());
            syncResults.PipelineMessages.AddRange(gRes.Messages);
        }

        private async Task ExecuteCommitSync<T>(SyncResult syncResults, ServiceCredentials serviceCredentials,
            uint syncTimeNowUnix, uint since)
        {
            var cSyncops = CreateSyncOpData<T>(serviceCredentials, ActionType.Commit, syncTimeNowUnix, since);
            var cRes = await _neptuneCommitTable.Commit<T>(new List<T>(), cSyncops);
            // Local changed ids count as pushed, and the ids in the server's reply count as
            // updated.
            syncResults.PushedIds.AddRange(cSyncops.LocalChangedIds);
            syncResults.UpdatedIds.AddRange(cSyncops.RemoteDeltas?.Select(x => x.NId) ?? new List<string>());
            syncResults.PipelineMessages.AddRange(cRes.Messages);
        }

        private async Task ExecuteDeleteSync<T>(SyncResult syncResults, ServiceCredentials serviceCredentials,
        uint syncTimeNowUnix, uint since)
        {
            var dSyncops = CreateSyncOpData<T>(serviceCredentials, ActionType.Delete, syncTimeNowUnix, since);
            var dRes = await _neptuneDeleteTable.Delete<T>(new List<string>(), dSyncops);
            // Every remote changed id is reported as both deleted and updated.
            syncResults.DeletedIds.AddRange(dSyncops.RemoteChangedIds);
            syncResults.UpdatedIds.AddRange(dSyncops.RemoteChangedIds);
            syncResults.PipelineMessages.AddRange(dRes.Messages);
        }

        private async Task ExecuteRemoteMissingSync<T>(SyncResult syncResults, ServiceCredentials serviceCredentials,
            uint syncTimeNowUnix
        )
        {
            // Uses the commit action type but the force-push table, and it reports its local
            // changed ids as updated rather than pushed.
            var fSyncops = CreateSyncOpData<T>(serviceCredentials, ActionType.Commit, syncTimeNowUnix);
            var fRes = await _neptuneForcePushTable.Commit<T>(new List<T>(), fSyncops);
            syncResults.UpdatedIds.AddRange(fSyncops.LocalChangedIds);
            syncResults.PipelineMessages.AddRange(fRes.Messages);
        }

        public async Task<object> ForceDeltaUpdate<T>()
        {
            // With no credentials, IdentityId and AWSCredentials are null and the timestamp is 0.
            // The result is only logged, and the method always returns null.
            var syncOpData = CreateSyncOpData<T>(null, ActionType.Commit, 0);
            var result =  await _neptuneForcePushTable.Commit<T>(new List<T>(), syncOpData);
            Debug.Log(result.ToJson(true));
            return null;
        }

        private SyncOpData CreateSyncOpData<T>(ServiceCredentials serviceCredentials, ActionType actionType,
            uint syncTimestamp, uint since = 0
        )
        {
            // The table name and both key names come from the map entry for T's CLR name, not its
            // SyncClass name.
            return new SyncOpData
            {
                IdentityId = serviceCredentials?.IdentityId,
                AWSCredentials = serviceCredentials?.TemporaryCredentials,
                SinceTimeStamp = since,
                SyncAtTimestamp = syncTimestamp,
                TableName = _tableOnlineNameMap[typeof(T).Name].TableName,
                TablePrimeKeyName = _tableOnlineNameMap[typeof(T).Name].PrimaryKey,
                TableSortKeyName = _tableOnlineNameMap[typeof(T).Name].SortKey,
                ActionType = actionType
            };
        }


        private void SetupPipelines(INeptuneStore store)
        {
            // All four tables reach the same store through their behaviours.
            _neptuneCommitTable = new NeptuneTable(CreateCommitPipeline(store));
            _neptuneGetTable = new NeptuneTable(CreateGetPipeline(store));
            _neptuneDeleteTable = new NeptuneTable(CreateDeletePipeline(store));
            _neptuneForcePushTable = new NeptuneTable(CreateRemoteMissingPipeline(store));
        }
        

        /// <summary>
        /// Push local deltas in batches of 25, then remove the deltas sent; any exception or error
        /// message stops the run.
        /// </summary>
        private static NeptunePipeline CreateCommitPipeline(INeptuneStore store) =>
            new NeptunePipeline(
                new FetchLocalDeltaIdsBehaviour(store),
                new FetchRemoteChangedIdsBehaviour(),
                new FetchLocalDeltasBehaviour(store), // Get local updated items
                new SendToServerBehaviour(),
                new ProcessReturnDeltasForCommitBehaviour(), // Process server returned deltas.
                new SyncStoreBehaviour(store),       // Apply changes to the local store
                new DeleteDeltaBehaviour(store)      // Delete the deltas sent
            )
            {
                TerminateOnException = true,
                TerminateOnMessageError = true,
                BatchSize = 25,
                SequentialBatchSize = 5,
                BatcherFactory = new BatchFromSyncOpData()
            };

        /// <summary>
        /// Pulls in batches of 50.
        /// </summary>
        private static NeptunePipeline CreateGetPipeline(INeptuneStore store) =>
            new NeptunePipeline(
                new FetchLocalDeltaIdsBehaviour(store),
                new FetchRemoteChangedIdsBehaviour(),
                new PrepareNoLocalDeltasBehaviour(store),
                new SendToServerBehaviour(),
                new ProcessReturnDeltasForCommitBehaviour(),
                new SyncStoreBehaviour(store)
            )
            {
                TerminateOnException = true,
                TerminateOnMessageError = true,
                BatchSize = 50,
                SequentialBatchSize = 5,
                BatcherFactory = new BatchFromSyncOpData()
            };

        /// <summary>
        /// Fetches remote changed ids and hands them to the store behaviour. It sets neither
        /// termination flag, so the pipeline's defaults apply.
        /// </summary>
        private static NeptunePipeline CreateDeletePipeline(INeptuneStore store) =>
            new NeptunePipeline(
                new FetchRemoteChangedIdsBehaviour(),
                new NeptuneStoreBehavior(store)
            )
            {
                BatchSize = 50
            };
        
        /// <summary>
        /// Differs from the commit pipeline in three ways: it does not fetch local delta ids, it
        /// runs CreateRemoteMissingItemsWithLocalItemsBehaviour right after the remote id fetch,
        /// and it does not delete the sent deltas.
        /// </summary>
        private static NeptunePipeline CreateRemoteMissingPipeline(INeptuneStore store) =>
            new NeptunePipeline(
                new FetchRemoteChangedIdsBehaviour(),
                new CreateRemoteMissingItemsWithLocalItemsBehaviour(store),
                new FetchLocalDeltasBehaviour(store), 
                new SendToServerBehaviour(),
                new ProcessReturnDeltasForCommitBehaviour(),
                new SyncStoreBehaviour(store)       
            )
            {
                TerminateOnException = true,
                TerminateOnMessageError = true,
                BatchSize = 25,
                SequentialBatchSize = 5,
                BatcherFactory = new BatchFromSyncOpData()
            };
    }


    /// <summary>
    /// The outcome of one Sync call for one type; its id lists are made distinct before it is
    /// returned.
    /// </summary>
    public class SyncResult
    {
        public Type ClassType;
        public uint SyncedAt;
        /// <summary>
        /// Computed on each read: true when any collected pipeline message is an error.
        /// </summary>
        public bool HasError => PipelineMessages.Any(message => message.Error);
        public List<string> PushedIds = new List<string>();
        public List<string> DeletedIds = new List<string>();
        public List<string> UpdatedIds = new List<string>();
        public List<Message> PipelineMessages = new List<Message>();
    }
}
