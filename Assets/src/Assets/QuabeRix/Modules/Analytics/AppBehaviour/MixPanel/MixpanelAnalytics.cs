/*
 * Reports a user login to Mixpanel as a "UserLogin" event with a fixed platform property.
 */
using RalbeVia;
using mixpanel;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.MixPanel
{
    internal static class MixPanelAnalytics
    {
        internal static void InitializeAnalytics()
        {
        }

        #region LOGIN ANALYTICS
        public static void RegisterUserLogin(UserActions userAction, UserAccount userAccountInfo)
        {
            Value properties = new Value();

            properties["CloudPlatform"] = "desktop";

            Mixpanel.Track("UserLogin", properties);
            // Flushing right after tracking sends the queued event now instead of waiting for a
            // later batch.
            Mixpanel.Flush(null);
        }
        #endregion
    }
}
