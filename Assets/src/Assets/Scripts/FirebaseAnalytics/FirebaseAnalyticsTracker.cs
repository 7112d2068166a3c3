/*
 * Sends app usage events to a Firebase analytics queue. Each Register method builds a parameter
 * dictionary, often through the assembler helpers, and passes it to PushEvent. PushEvent drops
 * empty dictionaries, prefixes event names in beta builds and forwards an event only when the
 * active account has granted analytics consent. The active account is static state set only by
 * RegisterUserLogin, so nothing is sent before a login. Screen views go through the same consent
 * check directly.
 */
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.AnalyticsAPI;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.ParameterAssemblers;
using Assets.Scripts.Persistence.LocalCache;
using Castle.Core.Internal;
using QuabeRix.App;
using QuabeRix.Modules.DiveComputer.Persistence;
using RalbeVia;
using CalraTo;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.FirebaseAnalytics
{
    internal static class FirebaseAnalyticsTracker
    {
        /// <summary>
        /// Set only on login; until then no event or screen time passes the consent check.
        /// </summary>
        private static UserAccount ActiveUserAccount = default;

        internal static void InitializeAnalytics()
        {
            FirebaseAnalyticsAPI.InitializeAPI();
        }

        internal static void TrackActiveWindow(TrackableWindows trackableWindow)
        {
            // Screen times go out in the same payloads as the events, so they need the same consent.
            if (!(ActiveUserAccount?.Config?.AnalyticsAgreement?.IsGranted() ?? false))
            {
                return;
            }

            FirebaseAnalyticsAPI.AddScreenViewEvent(FBParamDebugUtil.ModifyStringForDebugBuild(trackableWindow.ToString()));
        }

        /// <summary>
        /// customValue carries a dive count, and -1 means none. A dive download always gets the
        /// dive count stats, a successful connection gets them only when a count was given, and
        /// other Bluetooth events never get them.
        /// </summary>
        internal static void RegisterBluetoothEvent(BluetoothEvents bluetoothEvent, CachedLinkedDevice diveComputer, bool isLegacy, int customValue = -1)
        {
            if(bluetoothEvent == BluetoothEvents.BT_DiveDownload)
            {
                var targetParameters = FBBluetoothParameterAssembler.AssembleBluetoothDiveDownloadParams(bluetoothEvent, diveComputer, isLegacy);
                FBCommonParameterAssembler.AddDiveCountStats(targetParameters, customValue);
                PushEvent(bluetoothEvent.ToString(), targetParameters);
            }
            else
            {
                var targetParameters = FBBluetoothParameterAssembler.AssembleBluetoothConnectedParams(bluetoothEvent, diveComputer, isLegacy);
                if (bluetoothEvent == BluetoothEvents.BT_ConnectedSuccess && customValue > -1)
                {
                    FBCommonParameterAssembler.AddDiveCountStats(targetParameters, customValue);
                }
                PushEvent(bluetoothEvent.ToString(), targetParameters);
            }
        }

        internal static void RegisterError(string errorEventName, string errorCode)
        {
            var targetParameters = new Dictionary<string, object>();
            // The error code key is always added, so this dictionary is never empty and PushEvent
            // does not drop it for that reason.
            targetParameters.Add(FBQualitativeParams.errorCode.ToString(), errorCode);

            FBCommonParameterAssembler.AddPlatformAsParam(targetParameters);
            PushEvent(errorEventName, targetParameters);
        }

        internal static void RegisterUserLogin(UserActions userAction, UserAccount userAccountInfo)
        {
            // The account is stored before the event is pushed, so the login event itself already
            // passes the consent check in PushEvent.
            ActiveUserAccount = userAccountInfo;
            var targetParameters = FBUserParameterAssembler.AssembleUserLoginParams(userAction);
            // The dive count is read from the database file configured for this account and added
            // as dive count stats.
            int diveCount = DiveLogExternalDatabaseUtil.GetDiveCountFromDatabase(userAccountInfo.Config.DatabaseFilePath);
            FBCommonParameterAssembler.AddDiveCountStats(targetParameters, diveCount);
            PushEvent(userAction.ToString(), targetParameters);
        }

        internal static void RegisterUserEvent(UserActions userActionEvent, string customValue = "")
        {
            var targetParameters = FBUserParameterAssembler.CreateParametersForUserAction(customValue);
            PushEvent(userActionEvent.ToString(), targetParameters);
        }

        internal static void RegisterLanguageChanged()
        {
            string language = "Language Changed";
            // The label changes when the active username, lowercased, contains a fixed name; with
            // no active account the default label is used.
            if (ActiveUserAccount?.Username.ToLower().Contains("marisol") ?? false)
            {
                language = "Language Changed Marisol";
            }

            var targetParameters = new Dictionary<string, object>() { { "languageChanged", language } };
            PushEvent("Language Change Event", targetParameters);
        }

        internal static void RegisterDiveView(bool Edited)
        {
            // The flag maps to the text "edited" or "viewed", which is sent under one fixed event
            // name.
            string view = Edited ? "edited" : "viewed";

            var targetParameters = new Dictionary<string, object>() { { "diveView", view } };
            PushEvent("Dive Edit Event", targetParameters);
        }

        private static void PushEvent(string eventName, Dictionary<string, object> targetParameters)
        {
            // An event without parameters is never sent.
            if (targetParameters.IsNullOrEmpty())
            {
                return;
            }

            if (SWCApp.IsBeta)
            {
                // Beta builds send names of the form Beta_<version>_<event>, which keeps their
                // events apart from release ones.
                eventName = "Beta_" + SWCApp.AppVersion + "_" + eventName;
            }

            // A missing account, config or agreement counts as no consent.
            if (!(ActiveUserAccount?.Config?.AnalyticsAgreement?.IsGranted() ?? false))
            {
                return;
            }

            // The parameters are written as JSON to the debug line, together with the event name
            // and username, before the event is queued.
            FBParamDebugUtil.ShowDebugParamLine(eventName, ActiveUserAccount?.Username ?? "", ObjectExtensions.ToJson(targetParameters, false));
            FirebaseAnalyticsAPI.AddEventToQueue(eventName, targetParameters);
        }
    }

}
