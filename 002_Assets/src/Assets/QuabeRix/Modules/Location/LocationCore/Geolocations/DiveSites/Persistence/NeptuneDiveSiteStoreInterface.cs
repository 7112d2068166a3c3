using System;
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence
{
    // opens the dive-site store at a path and tells listeners when synced dive-site items change
    public static class NeptuneDiveSiteStoreInterface
    {
        public static event Action<IEnumerable<string>> OnSyncItemUpdatedEvent;

        public static IStoreDiveSites CreateDiveSiteStore(string dbPath)
        {
            return new DiveSiteDB(dbPath);
        }
    }
}
