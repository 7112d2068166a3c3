/*
 * Pipeline step contract that runs asynchronously against a BehaviourContext.
 */
using System.Threading.Tasks;

namespace quaritor.Neptune.Pipeline
{
	public interface IBehaviourDo
	{
		Task DoAsync<T>(BehaviourContext<T> context);
	}
}
