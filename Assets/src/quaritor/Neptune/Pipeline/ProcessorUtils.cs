/*
 * Builds and splits BehaviourContext objects for the pipeline and turns a context into a
 * PipelineResponse. Missing lists and PropData become fresh empty ones, batch contexts each get
 * their own PropData filled with the source entries, and input items are copied into contexts only
 * when the subject type accepts the input type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace quaritor.Neptune.Pipeline
{
    public static class ProcessorUtils
    {
        internal static PipelineResponse<T> CreateResponse<T>(BehaviourContext<T> context)
        {
            return new PipelineResponse<T>
            {
                Items = context.Items,
                PropData = context.PropData,
                Messages = context.Messages
            };
        }

        internal static BehaviourContext<TSubject> CreateContext<TSubject>(List<TSubject> items = null,
            PropData propData = null)
        {
            return new BehaviourContext<TSubject>
            {
                Items = items ?? new List<TSubject>(),
                PropData = propData ?? new PropData()
            };
        }

        internal static void ApplyInputDataToContextIfAssignable<TSubject, TInput>(BehaviourContext<TSubject> context, List<TInput> inputData)
        {
            // The test uses the generic types, not the elements: TSubject object with TInput
            // string passes, but TSubject string with TInput object returns here even if every
            // element is a string.
            if (!typeof(TSubject).IsAssignableFrom(typeof(TInput)))
            {
                return;
            }

            // Once the type check has passed, every element is a TSubject and the cast succeeds.
            context.Items.AddRange(inputData.Cast<TSubject>());
        }

        internal static List<BehaviourContext<TSubject>> CreateContextBatchesFromBatchedInput<TSubject, TInput>(
            BehaviourContext<TSubject> context,
            List<List<TInput>> batchesData)
        {
            var batches = CreateContextBatches(context, batchesData.Count);
            if (!typeof(TSubject).IsAssignableFrom(typeof(TInput)))
            {
                return batches;
            }

            for (var i = 0; i < batchesData.Count; i++)
            {
                batches[i].Items.AddRange(batchesData[i].Cast<TSubject>());
            }

            return batches;
        }

        /// <summary>
        /// Each batch gets batchedPropData[i] stored under TPropType's name, replacing any copied
        /// entry with that key.
        /// </summary>
        internal static List<BehaviourContext<TSubject>> CreateContextBatchesFromBatchedPropData<TSubject,TPropType>(BehaviourContext<TSubject> context,List<TPropType> batchedPropData)
        {
            var batches = CreateContextBatches(context, batchedPropData.Count);
            var returnBatches = new List<BehaviourContext<TSubject>>();
            for (var i = 0; i < batchedPropData.Count; i++)
            {
                var batch = batches[i];
                batch.PropData.Set(batchedPropData[i]);
                returnBatches.Add(batch);
            }
            
            return returnBatches;
        }

        internal static List<BehaviourContext<T>> CreateContextBatches<T>(BehaviourContext<T> sourceContext, int batchCount)
        {
            var result = new List<BehaviourContext<T>>();
            if (batchCount == 0)
            {
                return result;
            }

            for (int i = 0; i < batchCount; i++)
            {
                // Values keep the keys they were stored under in the source context.
                PropData itemPropData = new PropData();
                // Only the entries are copied; the values are the same objects, so a reference
                // value changed in one batch is seen by all.
                foreach (var entry in sourceContext.PropData)
                {
                    itemPropData[entry.Key] = entry.Value;
                }
                var context = new BehaviourContext<T>
                {
                    PropData = itemPropData,
                };
                result.Add(context);
            }

            return result;
        }
        
        /// <summary>
        /// For example 5 items with batchSize 2 give batches of 2, 2 and 1; an empty list gives no
        /// batches.
        /// </summary>
        internal static List<List<T>> CreateBatches<T>(List<T> objs, int batchSize)
        {
            var result = new List<List<T>>();
            for (int i = 0; i < objs.Count; i += batchSize)
            {
                result.Add(objs.Skip(i).Take(batchSize).ToList());
            }

            return result;
        }
    }
    
    /// <summary>
    /// Keys are Type.Name without the namespace, so two types with the same short name share one
    /// entry and the later value wins.
    /// </summary>
    public class PropData : Dictionary<string, object>
    {
        
        public PropData()
        {
        }
        /// <summary>
        /// Keys come from each value's runtime type, so of two values of one type only the later is
        /// kept, and a null value throws NullReferenceException.
        /// </summary>
        public PropData(params object[] values)
        {
            for (var i = 0; i < values.Length; i++)
            {
                this[values[i].GetType().Name] = values[i];
            }
        }

        /// <summary>
        /// Uses the static type argument, so Set&lt;object&gt;(x) stores under Object, unlike the
        /// constructor's runtime type name.
        /// </summary>
        public void Set<T>(T value)
        {
            this[typeof(T).Name] = value;
        }

        public T Get<T>()
        {
            // Throws KeyNotFoundException when nothing is stored under the name and
            // InvalidCastException when the stored value is not a T.
            return (T)this[typeof(T).Name];
        }
        public bool TryGet<T>(out T value)
        {
            if (ContainsKey(typeof(T).Name))
            {
                value = Get<T>();
                return true;
            }
            
            value = default;
            return false;
        }
    }
}
