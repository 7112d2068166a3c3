/*
 * Collapses per-screen viewing times into a fixed set of DesktopScreenViewEvents buckets. The
 * three static arrays hold TrackableWindows names grouped by panel family. GetCompressedEventData
 * adds each screen's time to the bucket its name belongs to, so many screen names are reported as
 * a few totals.
 */
using Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.AnalyticsAPI.Models;
using Castle.Core.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.AnalyticsAPI.Trackers
{
    static class FBAPIScreenEventConverter
    {
        /// <summary>
        /// Names are built from enum ToString once, at type initialization, and are compared
        /// case-sensitively against the screen keys.
        /// </summary>
        static string[] DiveDetailsWindows = new string[] { TrackableWindows.EnvironmentPanel.ToString(), TrackableWindows.GasPanel.ToString(), TrackableWindows.GearPanel.ToString(), TrackableWindows.ProblemsPanel.ToString(),
        TrackableWindows.SummaryPanel.ToString(), TrackableWindows.ComputerPanel.ToString(), TrackableWindows.DiveDetailsTop.ToString() };

        static string[] FullScreenInteractablePanels = new string[] { TrackableWindows.GraphPanel.ToString(), TrackableWindows.LocationPanel.ToString() };

        static string[] ProfilePanels = new string[] { TrackableWindows.CreateAccount.ToString(), TrackableWindows.KnownAccounts.ToString(), TrackableWindows.ManageAccounts.ToString(), TrackableWindows.Profile.ToString(), TrackableWindows.SignIn.ToString() };


        /// <summary>
        /// Returns every DesktopScreenViewEvents value as a key, with zero when no screen mapped to
        /// it; an empty input yields all zeros. For example, GasPanel 12.5 and SummaryPanel_debug
        /// 7.5 give DS_DiveDetails 20.
        /// </summary>
        public static Dictionary<DesktopScreenViewEvents, float> GetCompressedEventData(Dictionary<string, float> screenViewTimes)
        {
            Dictionary<DesktopScreenViewEvents, float> payloadToSend = new Dictionary<DesktopScreenViewEvents, float>();

            //Initializing the comrpession dictionary with 0 values.
            foreach(DesktopScreenViewEvents eventType in Enum.GetValues(typeof(DesktopScreenViewEvents)))
            {
                // Pre-filling every key lets the branches below add through the indexer, which
                // would throw KeyNotFoundException on a missing key.
                payloadToSend.Add(eventType, 0);
            }

            foreach (KeyValuePair<string, float> screenView in screenViewTimes)
            {
                var screenName = screenView.Key;
                // Debug builds append _debug to names, and stripping it lets those keys match the
                // same buckets, so DiveList and DiveList_debug both add to DS_DiveList. Replace
                // removes every occurrence, not just a trailing one.
                if (screenName.Contains("_debug")) screenName = screenName.Replace("_debug", "");

                if (screenName == TrackableWindows.DiveList.ToString())
                {
                    var compiledTime = payloadToSend[DesktopScreenViewEvents.DS_DiveList];
                    compiledTime += screenView.Value;
                    payloadToSend[DesktopScreenViewEvents.DS_DiveList] = compiledTime;
                }
                else if (screenName == TrackableWindows.ConnectPanel.ToString())
                {
                    var compiledTime = payloadToSend[DesktopScreenViewEvents.DS_Connect];
                    compiledTime += screenView.Value;
                    payloadToSend[DesktopScreenViewEvents.DS_Connect] = compiledTime;
                }

                else if (DiveDetailsWindows.Contains(screenName))
                {
                    var compiledTime = payloadToSend[DesktopScreenViewEvents.DS_DiveDetails];
                    compiledTime += screenView.Value;
                    payloadToSend[DesktopScreenViewEvents.DS_DiveDetails] = compiledTime;
                }

                else if (FullScreenInteractablePanels.Contains(screenName))
                {
                    var compiledTime = payloadToSend[DesktopScreenViewEvents.DS_FullScreenInteractable];
                    compiledTime += screenView.Value;
                    payloadToSend[DesktopScreenViewEvents.DS_FullScreenInteractable] = compiledTime;
                }
                else if (ProfilePanels.Contains(screenName))
                {
                    payloadToSend[DesktopScreenViewEvents.DS_Profile] += screenView.Value;
                }
                else
                {
                    // Any name not matched above, including one that differs only in casing, is
                    // summed into DS_Other, so no time is lost.
                    payloadToSend[DesktopScreenViewEvents.DS_Other] += screenView.Value ;
                }
            }

            return payloadToSend;
        }
    }
}
