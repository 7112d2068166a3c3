using System;
using System.Timers;

namespace Assets.Scripts.Utility.Time
{
    /// <summary>
    /// One-shot restartable timer built on System.Timers.Timer; the callback runs on a thread-pool
    /// thread, not on Unity's main thread.
    /// </summary>
    public class PendingThreadTimer
    {
        private readonly Timer _pendingTimer;
        private readonly Action _elapsedEvent;
        private float _timeInMs;

        public PendingThreadTimer(float timeInMs, Action callback)
        {
            _timeInMs = timeInMs;
            _pendingTimer = new Timer(timeInMs);
            _elapsedEvent = callback;
            _pendingTimer.Elapsed += PendingTimerOnElapsed;
            // AutoReset is false, so the callback fires once per Start or Restart.
            _pendingTimer.AutoReset = false;
        }

        public bool Enabled { get { return _pendingTimer.Enabled; } }

        /// <summary>
        /// Reset the pending timer
        /// </summary>
        public void Restart()
        {
            _pendingTimer.Stop();
            _pendingTimer.Start();
        }

        /// <summary>
        /// Cancel the pending timer event
        /// </summary>
        public void Stop()
        {
            _pendingTimer.Stop();
        }

        /// <summary>
        /// When the timer has elapsed invoke the callback
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PendingTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            _elapsedEvent?.Invoke();
        }

        /// <summary>
        /// Setting Interval on a timer that is running restarts its countdown.
        /// </summary>
        public void SetTime(float f)
        {
            _timeInMs = f;
            _pendingTimer.Interval = f;
        }
    }
}
