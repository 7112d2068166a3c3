/*
 * Runs a pipeline's behaviours over a list of input items in three phases. Behaviours with the
 * pre-batch attribute run once on a shared context, the rest run on each batch made by the
 * pipeline's batcher with at most SequentialBatchSize batches at once, and post-batch behaviours
 * run once on the merged context. Each step calls the supplied executor, then
 * CommonBehaviours.TryDoBehaviour, checking messages for errors after each.
 * TerminateOnMessageError turns an error message into an exception; TerminateOnException rethrows
 * in the single phases and cancels batches that have not started.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace quaritor.Neptune.Pipeline
{
    public static class PipelineProcessesAsync
    {
        /// <summary>
        /// Processes a pipeline operation by executing behaviours in the pipeline.
        /// </summary>
        /// <typeparam name="TSubject">The type of the subject being processed.</typeparam>
        /// <typeparam name="TInput">The type of the input data being processed.</typeparam>
        /// <param name="behaviourExecutor">The asynchronous function that executes each behaviour.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the final pipeline response containing resulting message and item list.</returns>
        public static async Task<PipelineResponse<TSubject>> ProcessPipelineOperation<TSubject, TInput>(
            NeptunePipeline pipeline,
            List<TInput> dataItems,
            object[] otherData,
            Func<BehaviourContext<TSubject>, IBehaviour, List<TInput>, Task> behaviourExecutor)
        {
            // The context starts empty; items are added only when TSubject can be assigned from
            // TInput, otherwise the steps must fill it themselves.
            var context = ProcessorUtils.CreateContext<TSubject>(null, new PropData(otherData));
            context.PipelineId = pipeline.Id;
            ProcessorUtils.ApplyInputDataToContextIfAssignable<TSubject,TInput>(context, dataItems);

            // Pre-batch steps run before Batch is called, so anything they put in the context is
            // already there when the batcher receives it.
            await ProcessBehaviourWithAttribute<TSubject, TInput, PreBatchBehaviourAttribute>(
                pipeline,
                context,
                dataItems: dataItems,
                behaviourExecutor);

            // The two out lists are parallel: batch i runs with batchedContexts[i] and
            // batchedInputData[i], so the data list needs at least as many entries as there are
            // contexts.
            pipeline.BatcherFactory.Batch(pipeline.BatchSize,
                context,
                dataItems,
                out var batchedContexts,
                out var batchedInputData);

            await ExecuteBehavioursInBatchesAsync(pipeline,
                batchedContexts,
                batchedInputData,
                behaviourExecutor);

            // After merging, the base items hold only what the batches ended with, so post-batch
            // steps see batch results rather than the inputs copied in before batching.
            MergeBatchedContextsIntoBase(context, batchedContexts);

            // Post-batch steps get the merged context but still receive the original, unbatched
            // dataItems list.
            await ProcessBehaviourWithAttribute<TSubject, TInput, PostBatchBehaviourAttribute>(
                pipeline,
                context,
                dataItems: dataItems,
                behaviourExecutor);

            return ProcessorUtils.CreateResponse(context);
        }

        /// <summary>
        /// Batches are appended in list order: batches holding [a, b] and [c] leave the base with
        /// [a, b, c], and batch messages follow the messages already on the base, which are kept.
        /// </summary>
        internal static void MergeBatchedContextsIntoBase<TSubject>(
            BehaviourContext<TSubject> baseContext,
            List<BehaviourContext<TSubject>> batchedContexts)
        {
            // Without this, the inputs copied into the base context before batching would stay
            // beside the batches' items.
            baseContext.Items.Clear();
            for (int i = 0; i < batchedContexts.Count; i++)
            {
                var batch = batchedContexts[i];
                baseContext.Items.AddRange(batch.Items);
                baseContext.Messages.AddRange(batch.Messages);
            }
        }

        private static async Task ExecuteBehavioursInBatchesAsync<TSubject, TData>(
            NeptunePipeline pipeline,
            List<BehaviourContext<TSubject>> contexts,
            List<List<TData>> batchedInputData,
            Func<BehaviourContext<TSubject>, IBehaviour, List<TData>, Task> behaviorExecutor)
        {
            // The semaphore count is the number of batches allowed to run at once; a count of 1
            // runs batches one after another.
            var semaphore = new SemaphoreSlim(pipeline.SequentialBatchSize);
            var taskQueueData = new ConcurrentQueue<(BehaviourContext<TSubject> context, List<TData> data)>();
            for (int i = 0; i < contexts.Count; i++)
            {
                taskQueueData.Enqueue((contexts[i], batchedInputData[i]));
            }

            // The lambdas never read this token, so cancelling only stops Task.Run from starting
            // batches that have not begun; running batches go on to the end.
            var cancellationTokenSource = new CancellationTokenSource();

            var tasks = new List<Task>();

            while (taskQueueData.TryDequeue(out var taskData))
            {
                // Waiting here before starting each task keeps the number of running batches
                // within the semaphore count; each task releases its slot in finally, or on
                // cancellation when it never starts.
                await semaphore.WaitAsync();
                var task = Task.Run(async () =>
                {
                    try
                    {
                        var (batchContext, batch) = taskData;

                        // Each batch walks every in-batch behaviour in pipeline order on its own
                        // context, so batches do not share item or message lists while they run.
                        foreach (var behaviour in pipeline.Behaviours)
                        {
                            // Steps with a pre- or post-batch attribute on the class or a method
                            // run outside the batch loop, so they are skipped here.
                            if (IsPreOrPostBehaviour(behaviour))
                                continue;

                            batchContext.CurrentBehaviourType = behaviour.GetType();
                            await behaviorExecutor(batchContext, behaviour, batch);
                            // The whole message list is checked, so with TerminateOnMessageError
                            // set an error left by any earlier step also stops this batch; the
                            // throw lands in the catch below.
                            TerminateOnBehaviourError(batchContext.Messages, pipeline.TerminateOnMessageError);
                            
                            await CommonBehaviours.TryDoBehaviour(batchContext, behaviour);
                            TerminateOnBehaviourError(batchContext.Messages, pipeline.TerminateOnMessageError);
                        }
                    }
                    catch (Exception ex)
                    {
                        taskData.context.AddError(-1, ex.Message);
                        Debug.LogError(
                            $"{nameof(NeptunePipeline)}: Critical Error in {pipeline.GetType().Name}: {ex.Message}\n------------- Stack Trace Below -------------");
                        Debug.LogException(ex);
                        // Batches still waiting in the queue then start as cancelled tasks, while
                        // the failed batch keeps the error it recorded.
                        if (pipeline.TerminateOnException)
                        {
                            cancellationTokenSource.Cancel();
                        }
                    }
                    finally
                    {
                        semaphore.Release();
                    }
                }, cancellationTokenSource.Token);
                task.ContinueWith(_ => semaphore.Release(), TaskContinuationOptions.OnlyOnCanceled);
                tasks.Add(task);
            }

            try
            {
                // Each task catches its own exceptions, so WhenAll throws only when at least one
                // batch was cancelled, which follows a TerminateOnException cancel.
                await Task.WhenAll(tasks);
            }
            catch
            {
                foreach (var task in tasks.Where(t => !t.IsCompleted))
                {
                    task.Dispose();
                }

                // A cancelled task implies at least one context, so index 0 exists; the merge then
                // carries this message into the base context.
                contexts[0].AddMessage("Batch processing cancelled due to a reported behaviour error", MessageType.Message);
            }
        }

        static void TerminateOnBehaviourError(List<Message> messages, bool terminateOnBehaviourError)
        {
            if (!terminateOnBehaviourError)
                return;
            if (!DoesMessagesHaveError(messages))
                return;
            var firstError = GetFirstError(messages);
            throw new Exception(
                $"{nameof(NeptunePipeline)} Critical in {firstError.Type}: {firstError.Description}\n{firstError.StackTrace}");
        }

        static bool DoesMessagesHaveError(List<Message> messages)
        {
            return messages.Any(message => message.Error);
        }

        static Message GetFirstError(List<Message> messages)
        {
            return messages.FirstOrDefault(message => message.Error);
        }

        private static bool IsPreOrPostBehaviour(IBehaviour behaviour)
        {
            return HasAttribute<PreBatchBehaviourAttribute>(behaviour) || HasAttribute<PostBatchBehaviourAttribute>(behaviour);
        }

        /// <summary>
        /// The class attribute is looked up with inheritance, and GetMethods returns public methods
        /// including inherited ones, so one marked public method anywhere in the hierarchy makes
        /// the whole behaviour pre- or post-batch.
        /// </summary>
        private static bool HasAttribute<TAttribute>(IBehaviour behaviour) where TAttribute : Attribute
        {
            return behaviour.GetType().GetCustomAttributes(typeof(TAttribute), true).Length > 0
                || behaviour.GetType().GetMethods().Any(m => m.GetCustomAttributes(typeof(TAttribute), true).Length > 0);
        }

        /// <summary>
        /// Behaviours run in pipeline order; the first exception ends the rest of this phase and
        /// leaves its message on the context, and is rethrown only with TerminateOnException,
        /// otherwise the caller moves on to the next phase.
        /// </summary>
        static async Task ProcessBehaviourWithAttribute<TSubject, TInput, TAttr>(NeptunePipeline pipeline, BehaviourContext<TSubject> context,List<TInput> dataItems, Func<BehaviourContext<TSubject>, IBehaviour, List<TInput>, Task> behaviorExecutor)
        {
            var behaviours = GetBehavioursWithMethodAttribute<TAttr>(pipeline);
            try
            {
                for (var i = 0; i < behaviours.Count; i++)
                {
                    var behaviour = behaviours[i];
                    context.CurrentBehaviourType = behaviour.GetType();
                    await behaviorExecutor(context,behaviour, dataItems);
                    TerminateOnBehaviourError(context.Messages, pipeline.TerminateOnMessageError);
                    await CommonBehaviours.TryDoBehaviour(context, behaviour);
                    TerminateOnBehaviourError(context.Messages, pipeline.TerminateOnMessageError);
                }
            }
            catch (Exception e)
            {
                var error = $"{nameof(NeptunePipeline)}: Error in {pipeline.GetType().Name}: {e.Message}\n------------- Stack Trace next error -------------";
                context.AddMessage(e.Message,-1);
                Debug.LogError(error);
                Debug.LogException(e);
                if (pipeline.TerminateOnException)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// A behaviour carrying both attributes is returned for both phases and so runs twice, once
        /// before and once after the batches.
        /// </summary>
        static List<IBehaviour> GetBehavioursWithMethodAttribute<TAttribute>(NeptunePipeline pipeline)
        {
            // This looks at attributes on the class and on the methods, as IsPreOrPostBehaviour
            // does, so both checks match the same steps.
            return pipeline.Behaviours.Where(b => b.GetType().GetCustomAttributes(typeof(TAttribute), true).Length > 0
                || b.GetType().GetMethods().Any(m => m.GetCustomAttributes(typeof(TAttribute), true).Length > 0)).ToList();
        }
    }
}
