/*
 * Front door for app-behaviour analytics: each static method forwards its arguments to
 * FirebaseAnalyticsTracker and adds nothing beyond two input checks. Only TrackActiveWindow and
 * RegisterBluetoothEvent filter first, dropping a None window and a null dive computer. Every
 * other argument passes through unchanged, including the default customValue of -1 or the empty
 * string.
 */
using Assets.Scripts.FirebaseAnalytics;
using QuabeRix.Modules.DiveComputer.Persistence;
using RalbeVia;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour
{
    public static class AppBehaviourAnalyticsTracker
    {
        public static void InitializeAnalytics()
        {
            FirebaseAnalyticsTracker.InitializeAnalytics();
        }

        public static void TrackActiveWindow(TrackableWindows trackableWindow)
        {
            // None marks a window that is not tracked, so no screen view is recorded for it.
            if (trackableWindow == TrackableWindows.None) return;

            FirebaseAnalyticsTracker.TrackActiveWindow(trackableWindow);
        }

        public static void RegisterBluetoothEvent(BluetoothEvents bluetoothEvent, CachedLinkedDevice diveComputer, bool isLegacy, int customValue = -1)
        {
            // Without a device there is nothing to report, so the event is dropped silently
            // instead of being forwarded.
            if (diveComputer == null) return;

            FirebaseAnalyticsTracker.RegisterBluetoothEvent(bluetoothEvent, diveComputer, isLegacy, customValue);
        }

        public static void RegisterError(string errorEventName, string errorCode)
        {
            FirebaseAnalyticsTracker.RegisterError(errorEventName, errorCode);
        }

        public static void RegisterUserLogin(UserActions userAction, UserAccount userAccountInfo)
        {
            FirebaseAnalyticsTracker.RegisterUserLogin(userAction, userAccountInfo);
        }

        public static void RegisterUserEvent(UserActions profileAction, string customValue = "")
        {
            FirebaseAnalyticsTracker.RegisterUserEvent(profileAction, customValue);
        }

        public static void RegisterLanguageChanged()
        {
            FirebaseAnalyticsTracker.RegisterLanguageChanged();
        }

        public static void RegisterDiveView(bool edited)
        {
            FirebaseAnalyticsTracker.RegisterDiveView(edited);
        }
    }
}
