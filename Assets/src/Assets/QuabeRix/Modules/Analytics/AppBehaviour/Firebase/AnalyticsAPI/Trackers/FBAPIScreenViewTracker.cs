/*
 * Accumulates how many seconds each named screen stays in view and turns the totals into analytics
 * events. UpdateScreenViewData credits the elapsed time to the previous screen before starting the
 * clock on the new one. FetchAndClearScreenTimes credits the current screen up to now and converts
 * the totals through FBAPIScreenEventConverter. It then empties the totals and restarts the
 * current screen's clock. The two threshold checks read a running total kept across all screens
 * since the last fetch.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.AnalyticsAPI.Models;
using Castle.Core.Internal;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.AnalyticsAPI.Trackers
{
    internal class FBAPIScreenViewTracker
    {
        private const string DesktopScreenViewEvent = "desktopScreenCat";
        private const string MobileScreenViewEvent = "mobileScreenCat";

        private const float MinTrackedTimeToReportInSec = 60f;
        private const float MinTrackedTimeWorthRecordingInSec = 60;

        /// <summary>
        /// Seconds per screen name since the last fetch. A screen gets a 0 entry the first time it
        /// is seen.
        /// </summary>
        private Dictionary<string, float> _screenViewTimes = new Dictionary<string, float>();

        private float _totalTrackedWindowTimeInSec;
        private string _currentlyTrackedView;
        /// <summary>
        /// Time.time at which the current screen started. When this is 0 or less, no span is
        /// credited.
        /// </summary>
        private float _timeCurrentScreenStarted;

        public void UpdateScreenViewData(string screenInView)
        {
            // A repeated screen keeps its original start time, so its time keeps running instead
            // of restarting.
            if (screenInView == _currentlyTrackedView)
            {
                return;
            }

            if (!_screenViewTimes.ContainsKey(screenInView))
            {
                _screenViewTimes.Add(screenInView, 0);
            }

            // Crediting must come before SetCurrentTrackedView overwrites the view and start time.
            // For example, if A started at 10 s and B arrives at 25 s, A gains 15 s and B starts
            // at 25 s.
            UpdateLastTrackedView();
            SetCurrentTrackedView(screenInView);
        }


        private void UpdateLastTrackedView()
        {
            if (_currentlyTrackedView.IsNullOrEmpty())
            {
                return;
            }

            if (_timeCurrentScreenStarted <= 0)
            {
                return;
            }

            // After a fetch clears the dictionary, the current screen has no entry, so one is
            // added before its time is credited.
            if (!_screenViewTimes.ContainsKey(_currentlyTrackedView))
            {
                _screenViewTimes.Add(_currentlyTrackedView, 0);
            }

            // Time.time is scaled game time, so changes to the time scale alter the credited
            // seconds.
            float newWindowAccumulatedTime = Time.time - _timeCurrentScreenStarted;
            _totalTrackedWindowTimeInSec += newWindowAccumulatedTime;


            float timeSpentOnWindow = _screenViewTimes[_currentlyTrackedView];
            timeSpentOnWindow += newWindowAccumulatedTime;
            _screenViewTimes[_currentlyTrackedView] = timeSpentOnWindow;
        }

        private void SetCurrentTrackedView(string screenToTrack)
        {
            _timeCurrentScreenStarted = Time.time;
            _currentlyTrackedView = screenToTrack;
        }

        public List<FirebaseAnalyticsEvent> FetchAndClearScreenTimes(string sessionID)
        {
            UpdateLastTrackedView();
            List<FirebaseAnalyticsEvent> screenEventList = ConvertScreenDataToCompressedEvents(sessionID);

            //Reset fields
            _screenViewTimes.Clear();
            _totalTrackedWindowTimeInSec = 0;
            // Restarting the clock at now keeps the span just credited from being counted again in
            // the next fetch.
            SetCurrentTrackedView(_currentlyTrackedView);

            //Send new data
            return screenEventList;
        }

        private List<FirebaseAnalyticsEvent> ConvertScreenDataToCompressedEvents(string sessionID)
        {
            List<FirebaseAnalyticsEvent> screenEventList = new List<FirebaseAnalyticsEvent>();

            foreach (KeyValuePair<DesktopScreenViewEvents, float> screenRecord in FBAPIScreenEventConverter.GetCompressedEventData(_screenViewTimes))
            {
                // Screens whose compressed total is zero or less produce no event.
                if (screenRecord.Value <= 0)
                {
                    continue;
                }

                FirebaseAnalyticsEvent analyticsEvent = new FirebaseAnalyticsEvent
                {
                    name = screenRecord.Key.ToString(),
                    @params = new Dictionary<string, object>() { { "session_id", sessionID }, { DesktopScreenViewEvent, screenRecord.Value } }
                };
                
                screenEventList.Add(analyticsEvent);
            }

            return screenEventList;
        }

        public bool TrackedWindowTimeExceedsThreshold()
        {
            // Both thresholds are strict, so exactly 60 seconds does not pass.
            return _totalTrackedWindowTimeInSec > MinTrackedTimeToReportInSec;
        }

        public bool TrackedWindowTimeIsWorthReporting()
        {
            return _totalTrackedWindowTimeInSec > MinTrackedTimeWorthRecordingInSec;
        }
    }
}
