/*
 * Sends the run's pending deltas to the remote table and keeps what the server sends back. DoAsync
 * reads SyncOpData from the pipeline properties and converts each SendToServerDeltas entry to a
 * DTO stamped with the sync time. On success it replaces RemoteDeltas with the returned deltas,
 * which ProcessReturnDeltasForCommitBehaviour then applies.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CalraTo;
using quaritor.Neptune.Pipeline;
using UnityEngine;

namespace quaritor.Neptune.Integrations.Sync
{
    public class SendToServerBehaviour : IBehaviour, IBehaviourDo
    {
        public async Task DoAsync<T>(BehaviourContext<T> context)
        {
            Debug.Log("SendToServerBehaviour DoAsync");
            var syncOpData = context.PropData.Get<SyncOpData>();
            var tableResolverResponse  = await SendDeltasToServer<T>(syncOpData);
            if (tableResolverResponse.Success)
            {
                // On failure RemoteDeltas is left as it was.
                syncOpData.RemoteDeltas = tableResolverResponse.Deltas;
            }
            else
            {
                // Recorded as an error, so TerminateOnMessageError pipelines stop here.
                context.AddError(tableResolverResponse.Code, $"Failed to send deltas to server\nTODO:Add the messages to the report");
            }
        }

        private async Task<TableResolverResponse> SendDeltasToServer<T>(SyncOpData syncOpData)
        {
            Debug.Log("SendToServerBehaviour SendDeltasToServer");
            var deltas = syncOpData.SendToServerDeltas.Select(x =>
            {
                var deltaDto = DeltaDTO.FromStoreDelta(x);
                // Every outgoing delta gets synced_at set to the run's SyncAtTimestamp, both as a
                // value and as that key's timestamp.
                deltaDto.Updates["synced_at"] = syncOpData.SyncAtTimestamp;
                deltaDto.UnixTimeStamps["synced_at"] = syncOpData.SyncAtTimestamp;
                return deltaDto;
            }).ToList();
            // The identity, credentials, table name and key names all come from the SyncOpData
            // that SyncTable built for this run.
            var tableResolverResponse = await CloudServiceTable.SendToResolveTable<T>(
                syncOpData.IdentityId,
                syncOpData.AWSCredentials,
                syncOpData.TableName,
                syncOpData.TablePrimeKeyName,
                syncOpData.TableSortKeyName,
                deltas
            );
            Debug.Log("ResultFromSend:\n" + tableResolverResponse.ToJson(true));
            return tableResolverResponse;
        }
    }
}
