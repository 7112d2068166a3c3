/*
 * Restarts a PendingThreadTimer that calls the constructor's callback once the delay passes,
 * raising OnPendingSync on every restart. With Enabled false, restarts do nothing, while Stop
 * still works.
 */
using System;
using Assets.Scripts.Utility.Time;
using UnityEngine;

namespace Assets.Scripts.Sync {
    public class AutoSyncTimer {

        private readonly PendingThreadTimer _pendingThreadTimer;
        private readonly float _syncTimeDelay;
        public Action OnPendingSync;
        public bool Enabled = true;

        public AutoSyncTimer(Action timeElapsedCallback, float syncTimeDelay) {
            var callback = timeElapsedCallback;
            _syncTimeDelay = syncTimeDelay;
            _pendingThreadTimer = new PendingThreadTimer(_syncTimeDelay, callback);
        }

        public void Stop() {
            _pendingThreadTimer.Stop();
        }

        public void StartAutoSyncTimer() {
            StartAutoSyncTimer(_syncTimeDelay);
        }

        /// <summary>
        /// The passed time replaces the timer's time through SetTime; parameterless calls pass the
        /// constructor delay again.
        /// </summary>
        public void StartAutoSyncTimer(float time) {
            if(!Enabled) {
                return;
            }
            OnPendingSync?.Invoke();
            _pendingThreadTimer.SetTime(time);
            _pendingThreadTimer.Restart();
        }
    }
}
