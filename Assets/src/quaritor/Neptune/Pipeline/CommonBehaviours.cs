/*
 * Runs a behaviour's DoAsync step when the behaviour has one, first recording the behaviour's type
 * on the context; any other behaviour yields an already completed task.
 */
using System.Threading.Tasks;

namespace quaritor.Neptune.Pipeline
{
    public static class CommonBehaviours
    {
        internal static Task TryDoBehaviour<T>(BehaviourContext<T> context, IBehaviour behaviour)
        {
            if (behaviour is IBehaviourDo effect)
            {
                // Set before DoAsync because AddMessage reads CurrentBehaviourType.FullName, so
                // messages added during the call are stamped with this behaviour.
                context.CurrentBehaviourType = behaviour.GetType();
                return effect.DoAsync(context);
            }
            return Task.CompletedTask;
        }
    }
}
