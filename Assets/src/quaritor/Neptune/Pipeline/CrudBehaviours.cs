/*
 * Exposes commit, get and delete operations that run a pipeline over a list of inputs. Each one
 * hands the pipeline, the inputs, the extra data and a per-behaviour callback to
 * PipelineProcessesAsync.ProcessPipelineOperation. Commit feeds the subject objects themselves as
 * input, while Get and DeleteAsync feed string ids. Each callback checks whether a behaviour
 * implements the matching capability interface and calls it if so. Otherwise it returns a
 * completed task, so behaviours without that capability are passed over without error. Unlike
 * CommonBehaviours.TryDoBehaviour, these callbacks do not set CurrentBehaviourType.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace quaritor.Neptune.Pipeline
{
    public static class CrudBehaviours
    {
        public static async Task<PipelineResponse<TSubject>> Commit<TSubject>(NeptunePipeline pipeline, List<TSubject> items, params object[] otherData)
        {
            return await PipelineProcessesAsync.ProcessPipelineOperation<TSubject, TSubject>(pipeline, items, otherData, TryCommitBehaviour);
        }

        public static async Task<PipelineResponse<TSubject>> Get<TSubject>(NeptunePipeline pipeline, List<string> ids, params object[] otherData)
        {
            return await PipelineProcessesAsync.ProcessPipelineOperation<TSubject, string>(pipeline, ids, otherData, TryGetBehaviour);
        }

        public static async Task<PipelineResponse<TSubject>> DeleteAsync<TSubject>(NeptunePipeline pipeline, List<string> ids, params object[] otherData)
        {
            return await PipelineProcessesAsync.ProcessPipelineOperation<TSubject, string>(pipeline, ids, otherData, TryDeleteBehaviour);
        }

        internal static Task TryGetBehaviour<T>(BehaviourContext<T> context, IBehaviour behaviour, List<string> ids)
        {
            if (behaviour is IBehaviourGet query)
            {
                return query.GetAsync(context, ids);
            }
            return Task.CompletedTask;
        }

        internal static Task TryCommitBehaviour<T>(BehaviourContext<T> context, IBehaviour behaviour, List<T> objs)
        {
            if (behaviour is IBehaviourCommit commit)
            {
                return commit.CommitAsync(context, objs);
            }
            return Task.CompletedTask;
        }

        internal static Task TryDeleteBehaviour<T>(BehaviourContext<T> context, IBehaviour behaviour, List<string> ids)
        {
            if (behaviour is IBehaviourDelete deletable)
            {
                return deletable.DeleteAsync(context, ids);
            }
            return Task.CompletedTask;
        }
    }
}
