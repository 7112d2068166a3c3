/*
 * Pipeline step contract for asynchronously committing items within a BehaviourContext.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace quaritor.Neptune.Pipeline
{
	public interface IBehaviourCommit
	{
		Task CommitAsync<T>(BehaviourContext<T> context, List<T> items);
	}
}
