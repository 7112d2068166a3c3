/*
 * Exposes a NeptunePipeline as a store. Commit, Get and Delete each build a NeptunePipelineEvent
 * tagged with that operation's behaviour interface and notify the observer controller at progress
 * 0. Each then awaits the matching CrudBehaviours call and notifies again with progress set to the
 * pipeline's behaviour count and the resulting items. The Async store methods wrap these results
 * in StoreResult, and the BehaviourContext overloads pass the context's PropData as otherData.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using quaritor.Neptune.Pipeline;
using quaritor.Neptune.Stores;
using UnityEngine;


#nullable enable
namespace quaritor.Neptune
{
    public partial class NeptuneTable : INeptuneStore, ICommit, IGet, IDelete, IGetNIds, IBehaviour, IBehaviourCommit, IBehaviourDelete, IBehaviourGet
    {
        /// <summary>
        /// Handed to CrudBehaviours on every call; its Behaviours.Count supplies both the total
        /// progress and the final current progress.
        /// </summary>
        public readonly NeptunePipeline Pipeline;

        /// <summary>
        /// Events are raised with the item type T as subject, so listeners registered for T
        /// together with the operation's behaviour interface receive them.
        /// </summary>
        public readonly NeptuneStoreEventObserverController ObserverController = new NeptuneStoreEventObserverController();
        
        public NeptuneTable(NeptunePipeline pipeline)
        {
            Pipeline = pipeline;
        }
        
        /// <summary>
        /// Commits the items through the pipeline, notifying the observers before and after the behaviours run.
        /// </summary>
        public async Task<PipelineResponse<T>> Commit<T>(List<T> objs, params object[] otherData)
        {
            // With 3 behaviours, the first event reports 0 of 3 and the second 3 of 3.
            // ProgressType stays Started in both, because only CurrentProgress and Items are
            // changed afterwards.
            var npe = NeptunePipelineEvent.Create<IBehaviourCommit>(ProgressType.Started, 0, Pipeline.Behaviours.Count, 
                objs.Cast<object>().ToList());
            ObserverController.Invoke<T>(npe);
            // If the pipeline throws, the exception propagates and observers never receive the
            // completion event.
            var results = await CrudBehaviours.Commit(Pipeline, objs, otherData);
            // npe is a struct, so Invoke received a copy; these assignments do not alter the event
            // already delivered.
            npe.CurrentProgress = Pipeline.Behaviours.Count;
            npe.Items = results.Items.Cast<object>().ToList();
            ObserverController.Invoke<T>(npe);
            return results;
        }

        public async Task<PipelineResponse<T>> Get<T>(List<string> ids, params object[] otherData)
        {
            // For Get and Delete the start event's Items are the requested id strings, while the
            // completion event carries the resulting objects.
            var npe = NeptunePipelineEvent.Create<IBehaviourGet>(ProgressType.Started, 0, Pipeline.Behaviours.Count, 
                ids.Cast<object>().ToList());
            ObserverController.Invoke<T>(npe);
            var results = await CrudBehaviours.Get<T>(Pipeline, ids, otherData);
            npe.CurrentProgress = Pipeline.Behaviours.Count;
            npe.Items = results.Items.Cast<object>().ToList();
            ObserverController.Invoke<T>(npe);
            return results;
        }

        public async Task<PipelineResponse<T>> Delete<T>(List<string> ids, params object[] otherData)
        {
            var npe = NeptunePipelineEvent.Create<IBehaviourDelete>(ProgressType.Started, 0, Pipeline.Behaviours.Count, 
                ids.Cast<object>().ToList());
            ObserverController.Invoke<T>(npe);
            var results = await CrudBehaviours.DeleteAsync<T>(Pipeline, ids, otherData);
            npe.CurrentProgress = Pipeline.Behaviours.Count;
            npe.Items = results.Items.Cast<object>().ToList();
            ObserverController.Invoke<T>(npe);
            return results;
        }

        /// <summary>
        /// The commit is awaited, so this returns the items the pipeline produced once it has finished.
        /// Any exception the pipeline throws reaches the caller.
        /// </summary>
        public async Task<StoreResult<T>> CommitAsync<T>(List<T> items, params object[] otherData)
        {
            var results = await Commit(items, otherData);
            return new StoreResult<T>() { Items = results.Items };
        }

        /// <summary>
        /// The Delete result is discarded; the returned StoreResult has all properties at their
        /// defaults, so Items is null.
        /// </summary>
        public async Task<StoreResult<T>> DeleteAsync<T>(List<string> ids, params object[] otherData)
        {
            await Delete<T>(ids, otherData);
            return new StoreResult<T>() { };
        }

        public async Task<StoreResult<T>> GetAsync<T>(List<string> ids, params object[] otherData)
        {
            var results = await Get<T>(ids, otherData);
            return new StoreResult<T>() { Items = results.Items };
        }

        /// <summary>
        /// The Task&lt;PipelineResponse&lt;T&gt;&gt; is returned unawaited as a plain Task, so
        /// callers see completion and exceptions but not the response.
        /// </summary>
        public Task CommitAsync<T>(BehaviourContext<T> context, List<T> items)
        {
            return Commit(items, context.PropData);
        }

        public Task DeleteAsync<T>(BehaviourContext<T> context, List<string> ids)
        {
            return Delete<T>(ids, context.PropData);
        }

        public Task GetAsync<T>(BehaviourContext<T> context, List<string> ids)
        {
            return Get<T>(ids, context.PropData);
        }
    }

    /// <summary>
    /// Mutable struct: each copy has its own progress fields and Items reference, but copies that
    /// hold the same list share that list's contents.
    /// </summary>
    public struct NeptunePipelineEvent
    {
        public ProgressType ProgessType;
        public Type ExecutedBehaviour;
        /// <summary>
        /// Throws InvalidCastException when an item is not a T, e.g. asking a Get start event,
        /// whose Items are id strings, for model objects.
        /// </summary>
        public List<T> ItemsAs<T>()
        {
            return Items.Cast<T>().ToList();
        }
        public List<object> Items { get; set; }
        public int CurrentProgress;
        public int TotalProgress;
        /// <summary>
        /// Neither Create nor Populate sets BatchIndex or TotalBatches, so they stay 0 unless
        /// assigned elsewhere.
        /// </summary>
        public int BatchIndex;
        public int TotalBatches;
        
        public object ContextDataOfSomeFormMakeTGenericWhenReadyToImplementInsteadOfListItems;
        
        // To make life easier for the observers
        public static NeptunePipelineEvent Create<TExecutedBehaviour>(ProgressType type, int currentProgress, int totalProgress, List<object> items = null)
        {
            // Stores the generic argument as ExecutedBehaviour, which is the value the observer
            // controller compares with a listener's behaviour type.
            return Populate(new NeptunePipelineEvent(), type, typeof(TExecutedBehaviour), currentProgress, totalProgress, items);
        }
        
        /// <summary>
        /// The event is taken by value and the filled copy is returned, so callers must use the
        /// return value.
        /// </summary>
        public static NeptunePipelineEvent Populate(NeptunePipelineEvent e, ProgressType type, Type executedBehaviour, int currentProgress, int totalProgress, List<object> items = null)
        {
            e.ProgessType = type;
            e.ExecutedBehaviour = executedBehaviour;
            e.CurrentProgress = currentProgress;
            e.TotalProgress = totalProgress;
            e.Items = items;
            return e;
        }
    }
}
