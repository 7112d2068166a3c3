/*
 * Splits one sync step's input list and its SyncOpData into matching batches so that each batch
 * runs under its own pipeline context. Batch chunks the input through ProcessorUtils.CreateBatches
 * and builds one SyncOpData per chunk index with the private CreateBatches. It then turns those
 * SyncOpData objects into contexts. The number of contexts comes from the id lists inside
 * SyncOpData, not from the input list. How the local ids are spread over the batches depends on
 * the ActionType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalraTo;
using quaritor.Neptune.Pipeline;
using UnityEngine;
using BehaviourContext = quaritor.Neptune.Pipeline.BehaviourContext<object>;
using IBehaviour = quaritor.Neptune.Pipeline.IBehaviour;
using IBehaviourCommit = quaritor.Neptune.Pipeline.IBehaviourCommit;
using IBehaviourDo = quaritor.Neptune.Pipeline.IBehaviourDo;

namespace quaritor.Neptune.Integrations.Sync
{
    public class BatchFromSyncOpData : IBatcherExecutor
    {
         public void Batch<TSubject, TInput>(int batchSize, BehaviourContext<TSubject> baseContext,
            List<TInput> inputData, out List<BehaviourContext<TSubject>> contexts,
            out List<List<TInput>> batchesData)
        {
            // The base context must carry a SyncOpData, because every per-batch SyncOpData is
            // copied from it.
            var propData = baseContext.PropData.Get<SyncOpData>();

            var batchInput = ProcessorUtils.CreateBatches(inputData, batchSize);
            var propDatas = CreateBatches<TInput>(propData, batchSize);

            Debug.Log("TODO: Context needs to be IContext so that SyncOpData is now SyncOpDataPipelineContexts");

            // There is one context for each SyncOpData batch, so the contexts list and the
            // batchesData list can have different counts when the input and the id lists chunk
            // differently.
            contexts = ProcessorUtils.CreateContextBatchesFromBatchedPropData(baseContext, propDatas);
            batchesData = ProcessorUtils.CreateBatches(inputData, batchSize);

            // With empty input, batchesData gets one empty list per context, so the two out lists
            // pair up one to one. For example, 3 SyncOpData batches give 3 contexts and 3 empty
            // input lists.
            if (inputData.Count == 0)
            {
                batchesData = contexts.Select(x => new List<TInput>()).ToList();
            }

        }

        /// <summary>
        /// The batch count is the larger of the remote and local chunk counts. For example, if the
        /// remote ids come back in 3 chunks and the local ids in 1, the local side is padded with 2
        /// empty chunks and 3 SyncOpData objects are built.
        /// </summary>
        private static List<SyncOpData> CreateBatches<TInput>(SyncOpData baseData, int batchSize)
        {
            // A null remote id list is treated as empty. The local list gets no such fallback.
            var remoteBatches = ProcessorUtils.CreateBatches(baseData?.RemoteChangedIds ?? new List<string>(), batchSize);
            var localBatches = ProcessorUtils.CreateBatches(baseData.LocalChangedIds, batchSize);


            int maxBatchCount = Math.Max(remoteBatches.Count, localBatches.Count);

            // Whichever list has fewer chunks is padded with empty chunks, so indexing
            // up to maxBatchCount never goes out of range.
            localBatches = localBatches.Count >= maxBatchCount
                ? localBatches
                : localBatches.Concat(Enumerable.Range(0, maxBatchCount - localBatches.Count).Select(_ => new List<string>())).ToList();

            remoteBatches = remoteBatches.Count >= maxBatchCount
                ? remoteBatches
                : remoteBatches.Concat(Enumerable.Range(0, maxBatchCount - remoteBatches.Count).Select(_ => new List<string>())).ToList();


            var batches = new List<SyncOpData>();

            for (var i = 0; i < maxBatchCount; i++)
            {
                var localInBatch = new List<string>();
                var remoteInBatch = new List<string>();

                // Commit splits both id lists by chunk index. Get and Delete split only the remote
                // ids and give every batch the full local list. Any other ActionType leaves both
                // lists empty.
                if (baseData.ActionType == ActionType.Commit)
                {
                    localInBatch = localBatches[i];
                    remoteInBatch = remoteBatches[i];
                }
                if (baseData.ActionType == ActionType.Get)
                {
                    remoteInBatch = remoteBatches[i];
                    localInBatch = baseData.LocalChangedIds;
                }
                if(baseData.ActionType == ActionType.Delete)
                {
                    remoteInBatch = remoteBatches[i];
                    localInBatch = baseData.LocalChangedIds;
                }

                // Every batch copies the store, timestamps, identity, credentials and table key
                // names from the base data; only the two id lists differ between batches.
                SyncOpData newBatch =
                        new SyncOpData
                        {
                            NeptuneStore = baseData.NeptuneStore,
                            SinceTimeStamp = baseData.SinceTimeStamp,
                            SyncAtTimestamp = baseData.SyncAtTimestamp,

                            IdentityId = baseData.IdentityId,
                            AWSCredentials = baseData.AWSCredentials,

                            TableName = baseData.TableName,
                            TablePrimeKeyName = baseData.TablePrimeKeyName,
                            TableSortKeyName = baseData.TableSortKeyName,

                            LocalChangedIds = localInBatch,
                            RemoteChangedIds = remoteInBatch,

                            ActionType = baseData.ActionType,
                        };

                Debug.Log($"BatchData {newBatch.ToJson(true)}");
                batches.Add(newBatch);
            }

            return batches;
        }
    }
}
