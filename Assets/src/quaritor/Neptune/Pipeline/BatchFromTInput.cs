/*
 * Splits a list of inputs into batches of a given size and builds one behaviour context per batch
 * from a shared base context.
 */
using System.Collections.Generic;

namespace quaritor.Neptune.Pipeline
{
    public class BatchFromTInput : IBatcherExecutor
    {
        public void Batch<TSubject, TInput>(int batchSize, BehaviourContext<TSubject> baseContext, List<TInput> inputData, out List<BehaviourContext<TSubject>> contexts, out List<List<TInput>> batchesData)
        {
            batchesData = ProcessorUtils.CreateBatches(inputData, batchSize);
            // Runs after the split because each context is created from the batches produced
            // above.
            contexts = ProcessorUtils.CreateContextBatchesFromBatchedInput<TSubject, TInput>(baseContext, batchesData);
        }
    }
}
