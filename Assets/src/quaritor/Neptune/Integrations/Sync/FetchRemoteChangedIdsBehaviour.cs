/*
 * Asks the server, through UserTableQueries, which records changed or were deleted since the
 * SinceTimeStamp held in SyncOpData. It stores the answers there as RemoteChangedIds and
 * RemoteDeletedIds. Get and Delete also add the new ids to the caller's list, while Commit only
 * fills RemoteChangedIds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using quaritor.Neptune.Pipeline;

namespace quaritor.Neptune.Integrations.Sync
{
    [PreBatchBehaviour]
    public class FetchRemoteChangedIdsBehaviour : IBehaviour, IBehaviourGet, IBehaviourDelete, IBehaviourCommit
    {
        [PreBatchBehaviour]
        public async Task GetAsync<T>(BehaviourContext<T> context, List<string> ids)
        {
            var idsLeftToSyncAndNotConflict = await Fetch(context);
            // Except also drops repeats, so each id ends up once: online [a, b, c] with ids [b]
            // appends a and c.
            ids.AddRange(idsLeftToSyncAndNotConflict.Except(ids));
        }

        [PreBatchBehaviour]
        public async Task CommitAsync<T>(BehaviourContext<T> context, List<T> items)
        {
            await Fetch(context);
        }

        /// <summary>
        /// Returns every remote changed id but stores only those with no local change: online [a,
        /// b, c] with LocalChangedIds [b] stores [a, c] and returns all three. LocalChangedIds must
        /// already be set, as Except rejects null.
        /// </summary>
        private async Task<List<string>> Fetch<T>(BehaviourContext<T> context)
        {
            var propData = context.PropData.Get<SyncOpData>();
            var onlineResult = await UserTableQueries.QueryRemoteTableChangesSince<DeltaDTO>(propData);
            var idsOnlineChanged = onlineResult.Items.Select(x => x.NId).ToList();

            //Assuming this behaviour is used to pull but not to push, then we can set the delta as it is;
            propData.RemoteChangedIds = idsOnlineChanged.Except(propData.LocalChangedIds)
                .ToList();

            context.AddMessage(
                $"Found {propData.RemoteChangedIds.Count} online since[{propData.SinceTimeStamp}] - [{string.Join(", ", propData.RemoteChangedIds)}]");
            return idsOnlineChanged;
        }

        [PreBatchBehaviour]
        public async Task DeleteAsync<T>(BehaviourContext<T> context, List<string> ids)
        {
            var propData = context.PropData.Get<SyncOpData>();
            var onlineResult = await UserTableQueries.QueryRemoteTableDeletedSince<DeltaDTO>(propData);
            var remoteDeletedIds = onlineResult.Items.Select(x => x.NId).ToList();
            propData.RemoteDeletedIds = remoteDeletedIds;
            ids.AddRange(remoteDeletedIds.Except(ids));
            context.AddMessage(
                $"Found {remoteDeletedIds.Count} deleted since[{propData.SinceTimeStamp}]\n[{string.Join(", ", remoteDeletedIds)}]");
        }
    }
}
