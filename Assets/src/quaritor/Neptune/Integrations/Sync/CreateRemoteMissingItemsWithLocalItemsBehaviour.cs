/*
 * During a commit, finds the local items of a type whose ids are missing from the SyncOpData's
 * remote id list, and writes creation deltas for them to the store. Each missing item is diffed
 * against a newly constructed blank instance, so its stored field values show up as changes and
 * are committed as a new record.
 */
using System.Collections.Generic;
using System.Linq;
using CalraTo;
using quaritor.Neptune.Pipeline;
using BehaviourContext = quaritor.Neptune.Pipeline.BehaviourContext<object>;
using IBehaviour = quaritor.Neptune.Pipeline.IBehaviour;
using IBehaviourCommit = quaritor.Neptune.Pipeline.IBehaviourCommit;
using IBehaviourDo = quaritor.Neptune.Pipeline.IBehaviourDo;
using System.Threading.Tasks;
using System;

namespace quaritor.Neptune.Integrations.Sync
{
    public class CreateRemoteMissingItemsWithLocalItemsBehaviour : IBehaviour,  IBehaviourCommit
    {
        private readonly INeptuneStore _store;

        public CreateRemoteMissingItemsWithLocalItemsBehaviour(INeptuneStore store)
        {
            _store = store;
        }

        public async Task CommitAsync<TSubject>(BehaviourContext<TSubject> context, List<TSubject> items)
        {
            var syncOpData = context.PropData.Get<SyncOpData>();

            var remoteItemsThatExist = syncOpData.RemoteChangedIds;

            var allLocalIds = await _store.GetNIds<TSubject>();
            // Except yields the local ids not present in the remote list, with duplicates removed.
            var idsNotOnServer = allLocalIds.Except(remoteItemsThatExist).ToList();

            // When nothing is missing, the step only records a message and writes nothing.
            if (idsNotOnServer.Any() == false )
            {
                context.AddMessage($"No missing items found online\nRemoteIds: {remoteItemsThatExist.ToJson(true)}\nLocalIds: {allLocalIds.ToJson(true)}\nMissingIds: {idsNotOnServer.ToJson(true)}");
                return;
            }

            var existingItems = await _store.GetAsync<TSubject>(idsNotOnServer);

            // One blank TSubject is built per fetched item, which needs a public parameterless
            // constructor. The blanks serve as the original items in the diff.
            var noChangeRemoteItems = existingItems.Items.Select(x => Activator.CreateInstance<TSubject>()).ToList();
            // No earlier deltas are passed, so the merge step returns the new deltas unchanged.
            List<StoreDelta> previousDeltas = new List<StoreDelta>();

            var deltas = DeltaProcessUtils.ProcessItems(existingItems.Items, noChangeRemoteItems, previousDeltas);
            await _store.CommitAsync(deltas);
            context.AddMessage($"Created {deltas.Count} missing items not found online\nRemoteIds: {remoteItemsThatExist.ToJson(true)}\nLocalIds: {allLocalIds.ToJson(true)}\nMissingIds: {idsNotOnServer.ToJson(true)}");

        }
    }
}
