/*
 * Keeps an analytics session id and the engaged time within it. The id is created lazily or on
 * demand. Losing focus adds the time since the session start or last resume. Regaining focus after
 * more than ten minutes starts a fresh session.
 */
using System;
using Castle.Core.Internal;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.AnalyticsAPI.Trackers
{
    internal class FBAPISessionTracker
    {
        //10'
        private const int _newSessionThresholdInSec = 600;

        private string _sessionID;
        private float _totalTrackedTime;

        private float _timeSessionStarted;
        private float _timeFocusLost;


        public string GetSessionID()
        {
            if (_sessionID.IsNullOrEmpty())
            {
                CreateNewSession();
            }

            return _sessionID;
        }

        public void CreateNewSession()
        {
            // The ticks make each id distinct across sessions on the same device.
            _sessionID = $"{SystemInfo.deviceUniqueIdentifier}_{DateTime.Now.Ticks}";
            _totalTrackedTime = 0f;
            _timeSessionStarted = Time.time;
        }

        public void AppFocusChanged(bool hasFocus)
        {
            if (hasFocus)
            {
                ResumeEngagement();
            }
            else
            {
                PauseEngagement();
            }
        }

        private void PauseEngagement()
        {
            _totalTrackedTime += Time.time - _timeSessionStarted;
            _timeFocusLost = Time.realtimeSinceStartup;
        }

        private void ResumeEngagement()
        {
            if (_sessionID.IsNullOrEmpty())
            {
                CreateNewSession();
                return;
            }

            // realtimeSinceStartup keeps counting regardless of time scale. For example, focus
            // lost at 100 s and regained at 800 s gives 700 > 600, so a new session starts.
            if (Time.realtimeSinceStartup - _timeFocusLost > _newSessionThresholdInSec)
            {
                CreateNewSession();
                return;
            }

            _timeSessionStarted = Time.time;
        }
    }
}
