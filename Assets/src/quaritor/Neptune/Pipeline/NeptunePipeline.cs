/*
 * Holds a pipeline's configuration: an id, the ordered behaviour list, and the batcher that splits
 * input, which is BatchFromTInput by default. It also holds an event callback, batch sizes, and
 * flags for stopping on message errors or exceptions.
 */
using System;
using System.Collections.Generic;

namespace quaritor.Neptune.Pipeline
{
    public class NeptunePipeline
    {
        public string Id { get; set; }
        public IBatcherExecutor BatcherFactory = new BatchFromTInput();

        public List<IBehaviour> Behaviours { get; set; }
        public Action<NeptunePipelineEvent> OnEvent { get; set; }

        public int SequentialBatchSize { get; set; } = 1;
        public int BatchSize { get; set; } = int.MaxValue;
        public bool TerminateOnMessageError { get; set; }
        public bool TerminateOnException { get; set; }

        public NeptunePipeline(params IBehaviour[] behaviours)
        {
            // Copies the params array into a new list, so the caller's array is not shared; with
            // no arguments the list is empty.
            this.Behaviours = new List<IBehaviour>(behaviours);
        }
    }
}
