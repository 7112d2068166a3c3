/*
 * Queues analytics events and batches them, together with accumulated screen times, into one JSON
 * payload for FBAPIPayloadSender. InitializeAPI must run first: it creates the screen and session
 * trackers, starts a session and subscribes to focus changes. Before that, screen views are
 * rejected and ShouldSendPayload returns false, so queued events only pile up. Each added event or
 * screen view triggers a send check, and losing focus forces one.
 */
using Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.AnalyticsAPI.Models;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.AnalyticsAPI.Trackers;
using Assets.Scripts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Castle.Core.Internal;
using UnityEngine;
using Object = System.Object;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.AnalyticsAPI
{
    static class FirebaseAnalyticsAPI
    {
        private static FBAPIScreenViewTracker _screenViewTracker;
        private static FBAPISessionTracker _sessionTracker;

        /// <summary>
        /// Shared queue of events waiting for the next payload; it is emptied whenever a payload is
        /// built.
        /// </summary>
        static List<FirebaseAnalyticsEvent> _unsentEvents = new List<FirebaseAnalyticsEvent>();

        static bool _desktopEditorDebug = false;
        static bool _debugStatements = false;

        /// <summary>
        /// Queue length that triggers a send without force; a forced check on focus loss needs only
        /// 3.
        /// </summary>
        private const int MinEventsToSend = 5;


        internal static void InitializeAPI()
        {
            _screenViewTracker = new FBAPIScreenViewTracker();
            _sessionTracker = new FBAPISessionTracker();
            _sessionTracker.CreateNewSession();

            Assets.Scripts.Main.ApplicationFocusChanged += ApplicationFocusChanged;
        }

        private static void ApplicationFocusChanged(bool hasFocus)
        {
            _sessionTracker.AppFocusChanged(hasFocus);

            // Losing focus forces a send check, which lowers the queue threshold from 5 to 3
            // events; with fewer events it still sends nothing unless screen time qualifies.
            if (!hasFocus) { SendEventPayload(true); }
        }

        public static void AddScreenViewEvent(string screenName)
        {
            //The screen tracker is not always initalized immediately, therefore calls to this function will likely fail on app loading.
            if (_screenViewTracker == null)
            {
                Debug.LogError("FirebaseAnalyticsAPI not initialized. Call InitializeAPI() first. ScreenName: " + screenName);
                return;
            }

            if (_debugStatements) PrintDebugInfo("Screen added " + screenName);
            _screenViewTracker.UpdateScreenViewData(screenName);
            SendEventPayload(false);
        }

        public static void AddEventToQueue(string eventName, Dictionary<string, object> eventParameters)
        {
            if (_debugStatements) PrintDebugInfo("Event Added " + eventName);

            //This line adds the current session-ID to the parameters. We do this as we bundle the events into payload.
            eventParameters.Add("session_id", _sessionTracker?.GetSessionID()); 

            var myPayload = new FirebaseAnalyticsEvent();
            myPayload.name = eventName;
            myPayload.@params = eventParameters;
            _unsentEvents.Add(myPayload);

            SendEventPayload(false);
        }

        /// <summary>
        /// Screen times are merged into the queue only when a send is due. The queue is then
        /// emptied and the JSON posted; a failed post is not retried.
        /// </summary>
        private static void SendEventPayload(bool requestForcePush = false)
        {
            if (!ShouldSendPayload(requestForcePush)) return;

            // Screen times are fetched only after the send decision, so they stay in the tracker
            // when no payload goes out. For example, 5 queued events plus 2 screen events give a
            // payload of 7 events.
            var screenEvents = _screenViewTracker.FetchAndClearScreenTimes(_sessionTracker.GetSessionID());
            if(!screenEvents.IsNullOrEmpty()) _unsentEvents.AddRange(screenEvents);

            var payload = new FirebaseAnalyticsPayload();
            payload.client_id = SystemInfo.deviceUniqueIdentifier;
            payload.events = _unsentEvents.ToArray();
            _unsentEvents.Clear();

            var mandatoryPayload = JsonConvert.SerializeObject(payload);
            if (_debugStatements) PrintDebugInfo("Payload = " + mandatoryPayload);
            // The returned task is not awaited, so this method returns before the post finishes
            // and its result only reaches the log.
            FBAPIPayloadSender.FirePayloadWebRequest(mandatoryPayload);
        }

        private static bool ShouldSendPayload(bool forceRequest)
        {
            if (_screenViewTracker == null) return false;

            // A forced check needs at least 3 queued events, while screen time worth reporting
            // sends regardless of force or queue length.
            if ((forceRequest && _unsentEvents.Count >= 3) || _screenViewTracker.TrackedWindowTimeIsWorthReporting()) return true;

            if (_screenViewTracker.TrackedWindowTimeExceedsThreshold()) return true;

            if (_unsentEvents.Count >= MinEventsToSend) return true;

            return false;
        }

        private static void PrintDebugInfo(string details)
        {
            Debug.Log("FBAnalyticTrack: " + details);
        }
    }
}
