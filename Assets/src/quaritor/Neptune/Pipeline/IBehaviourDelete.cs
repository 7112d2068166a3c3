/*
 * Pipeline step contract for asynchronously deleting ids within a BehaviourContext.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace quaritor.Neptune.Pipeline
{
	public interface IBehaviourDelete
	{
		Task DeleteAsync<T>(BehaviourContext<T> context, List<string> ids);
	}
}
