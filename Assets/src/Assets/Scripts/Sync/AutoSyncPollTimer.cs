/*
 * Wraps a PendingTaskTimer with a stored default delay; a parameterless Start uses the latest
 * value from SetPollDelay, and any delay of zero or less skips starting.
 */
using System;
using Assets.Scripts.Utility.Time;

namespace Assets.Scripts.Sync {
    public class AutoSyncPollTimer {
        private readonly PendingTaskTimer _pollTaskTimer;
        private int _pollDelay;

        public AutoSyncPollTimer(int timeMs, Action<PendingTaskTimer.TimerResult, Exception> callback) {
            _pollDelay = timeMs;
            _pollTaskTimer = new PendingTaskTimer(timeMs, callback);
        }

        /// <summary>
        /// Affects only later parameterless Start calls; a timer that is already running keeps its
        /// delay.
        /// </summary>
        public void SetPollDelay(int pollDelay) {
            _pollDelay = pollDelay;
        }

        public void Start() {
            Start(_pollDelay);
        }

        public void Start(int delayMs) {
            if(delayMs <= 0) {
                return;
            }
            _pollTaskTimer.Start(delayMs);
        }

        public void Stop() {
            _pollTaskTimer.Stop();
        }
    }
}
