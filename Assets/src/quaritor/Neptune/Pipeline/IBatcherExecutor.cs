/*
 * Contract that takes a batch size, a base context and input data, returning contexts and batch
 * lists through out parameters.
 */
using System.Collections.Generic;

namespace quaritor.Neptune.Pipeline
{
	public interface IBatcherExecutor
	{
		void Batch<TSubject, TInput>(int batchSize, BehaviourContext<TSubject> baseContext, List<TInput> inputData, out List<BehaviourContext<TSubject>> contexts, out List<List<TInput>> batchesData);
	}
}
