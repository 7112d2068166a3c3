/*
 * Polls a condition every frequency milliseconds on a thread-pool task and races that polling
 * against Task.Delay(timeout). If the delay finishes first, it throws TimeoutException. The
 * default timeout of -1 makes Task.Delay wait forever, so there is no time limit.
 */
using System.Threading.Tasks;

namespace QuabeRix.Modules.DiveComputer.Bluetooth
{
    public static class TaskEx
    {
        public static async Task WaitWhile(System.Func<bool> condition, int frequency = 25, int timeout = -1)
        {
            // Runs the condition through Task.Run, so the condition must be safe to evaluate on a
            // thread-pool thread.
            var waitTask = Task.Run(async () =>
            {
                while (condition()) await Task.Delay(frequency);
            });

            // After a timeout the polling task is not cancelled. It keeps calling the condition
            // until the condition changes.
            if (waitTask != await Task.WhenAny(waitTask,
                    Task.Delay(timeout)))
                throw new System.TimeoutException();
        }

        /// <summary>
        /// The inverse of WaitWhile. With frequency 25 and timeout 100, the condition is checked
        /// about four times before the TimeoutException.
        /// </summary>
        public static async Task WaitUntil(System.Func<bool> condition, int frequency = 25, int timeout = -1)
        {
            var waitTask = Task.Run(async () =>
            {
                while (!condition()) await Task.Delay(frequency);
            });

            if (waitTask != await Task.WhenAny(waitTask,
                    Task.Delay(timeout)))
                throw new System.TimeoutException();
        }
    }
}
