/*
 * One-shot delay that reports how it ended through a callback: Complete after the delay, Canceled
 * when stopped or restarted first, and Error for any other exception. Each Start cancels the
 * pending run and creates a fresh token source, so only the newest run can complete; Stop cancels
 * without starting a new run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Assets.Scripts.Utility.Time
{
    public class PendingTaskTimer
    {
        private int _msDelay;
        private readonly Action<TimerResult, Exception> _timerActionCallback;

        private CancellationTokenSource _cancellationToken;

        public PendingTaskTimer(int msDelay, Action<TimerResult, Exception> onTimerAction)
        {
            _msDelay = msDelay;
            _timerActionCallback = onTimerAction;
        }

        public void Start(int msDelay)
        {
            _msDelay = msDelay;
            Start();
        }

        /// <summary>
        /// Start the task timer
        /// </summary>
        public async void Start()
        {
            _cancellationToken?.Cancel();
            _cancellationToken = new CancellationTokenSource();
            // Keeping this run's own source lets it check after the await whether a later Start
            // replaced the shared field; only the run that still owns it clears it.
            var tokenSource = _cancellationToken;

            try
            {
                // A negative delay other than -1 makes Task.Delay throw, which lands in the Error
                // branch; -1 waits until canceled.
                await TimerTaskWait(_msDelay, tokenSource.Token);
                _timerActionCallback?.Invoke(TimerResult.Complete, null);
            }
            catch (OperationCanceledException e)
            {
                _timerActionCallback?.Invoke(TimerResult.Canceled, e);
            }
            catch (Exception exceptionThrown)
            {
                _timerActionCallback?.Invoke(TimerResult.Error, exceptionThrown);
            }

            if (_cancellationToken == tokenSource)
            {
                _cancellationToken = null;
            }
        }

        private static async Task TimerTaskWait(int msDelay, CancellationToken cancellationTokenToken)
        {
            await Task.Delay(msDelay, cancellationTokenToken);
        }


        /// <summary>
        /// cancel the task if is running
        /// </summary>
        public void Stop()
        {
            _cancellationToken?.Cancel();
        }

        public enum TimerResult
        {
            Complete,
            Canceled,
            Error
        }

    }
}
