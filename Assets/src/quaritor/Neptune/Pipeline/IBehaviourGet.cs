/*
 * Pipeline step contract for asynchronously getting ids within a BehaviourContext.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace quaritor.Neptune.Pipeline
{
	public interface IBehaviourGet
	{
		Task GetAsync<T>(BehaviourContext<T> context, List<string> ids);
	}
}
