/*
 * Data shapes for an analytics upload: a client id plus an array of events, each made of a name
 * and a parameter dictionary.
 */
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.AnalyticsAPI.Models
{
    internal class FirebaseAnalyticsEvent
    {
        public string name;
        public Dictionary<string, object> @params;
    }

    internal class FirebaseAnalyticsPayload
    {
        public string client_id;
        public FirebaseAnalyticsEvent[] events;
    }
}
