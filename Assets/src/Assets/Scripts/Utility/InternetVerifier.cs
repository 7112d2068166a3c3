/*
 * Tracks online status in static state that every instance shares. That state combines the
 * device's network type, read from Unity, with a flag for whether the last server contact
 * succeeded. SetOnline and the AppSync keep-alive handler wired in Setup update the flag. Once
 * StartReachableRoutine is called, ReachabilityRoutine polls both inputs every two seconds and
 * raises both events only when the combined result changes. IsServerAvailable reads the same two
 * inputs on demand.
 */
using System;
using System.Collections;
using Sre.AppSyncLite;
using UnityEngine;
using CalraTo;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// Verfies if internet and server are reachable. As software we are interested about the software being offline.
    /// If Internet is on but long blocking timeout are occuring (aws/gateway blocked) we want to treat it as offline.
    /// </summary>
    public class InternetVerifier : MonoBehaviour
    {
        public static Action<bool> OnAvailabilityChange;
        public static Action<bool> OnRechabilityChange;
        /// <summary>
        /// Holds the last combined result seen by ReachabilityRoutine. It starts false, so the
        /// first poll that finds both network and server up raises both events.
        /// </summary>
        private static bool _isReachable;

        /// <summary>
        /// Reflects only whether the device has a local-area or carrier network, not whether any
        /// host answers.
        /// </summary>
        public static bool IsInternetAvailable => IsTopologyReachable();
        static bool WasServerLastContactSuccessfull = false;
        public static bool IsServerAvailable => IsInternetOn() && WasServerLastContactSuccessfull;
        private static bool IsTopologyReachable()
        {
            var netReachability = Application.internetReachability;

            var localAreaData = netReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
            var carrierData = netReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
            return (localAreaData || carrierData);
        }
        public static bool IsInternetOn()
        {
           return IsInternetAvailable;
        }

        public static void SetOnline(bool isOnline)
        {
            WasServerLastContactSuccessfull = isOnline;
            // Raises only OnAvailabilityChange, and does so on every call, even when the value has
            // not changed.
            OnAvailabilityChange?.Invoke(isOnline);
        }

        public void StartReachableRoutine()
        {
            StartCoroutine(ReachabilityRoutine());
        }

        IEnumerator ReachabilityRoutine()
        {
            while (true)
            {
                //Check / refress every 2 seconds BY DEFAULT.
                yield return new WaitForSeconds(2);
                var isReachable = IsTopologyReachable() && WasServerLastContactSuccessfull;
                // Despite its name, wasReachable is true when the state changed since the last
                // poll.
                var wasReachable = _isReachable != isReachable;
                _isReachable = isReachable;
                if (wasReachable)
                {
                    OnAvailabilityChange?.Invoke(isReachable);
                    OnRechabilityChange?.Invoke(isReachable);
                }
            }
        }

        private void Setup(AppSyncSubscriber subscriber)
        {
            // one event that just periodically sends a message to say it's OK
            subscriber.onKeepAlive += info =>
            {
                UpdateConnectionStatus(true);
            };

            // want to know if our websocket connection gets closed as we will need to reopen a connection in that case
            subscriber.onConnectionError += errorString =>
            {
                // Errors are only logged; the server flag and the events are left untouched.
                LogManager.Trace("Observe what error are throw to catch if it's a loss of internet \n" + errorString, LogManager.LOGLEVEL.ERROR);
            };
        }

        private void UpdateConnectionStatus(bool status)
        {
            // Events fire here only when the network type and the status disagree. Status true
            // with no detected network raises true, and status false with a network raises false;
            // when the two agree, nothing is raised.
            if (!IsInternetAvailable)
            {
                if(status)
                    OnAvailabilityChange.Invoke(true);
            }
            if (IsInternetAvailable && !status)
            {
                //can't use this socket for sending message to QuabeRix
                OnAvailabilityChange.Invoke(false);
            }
            WasServerLastContactSuccessfull = status;
        }
    }
}
