/*
 * Defines a stored and synced dive-site row. Guid is at once the SQLite primary key, the Neptune
 * id and the sync id, and it is named "guid" in JSON and in sync properties, so renaming it
 * affects all of them.
 */
using Assets.Scripts.Persistence;
using quaritor.Neptune;
using quaritor.Neptune.Integrations.Sync;
using Newtonsoft.Json;
using SQLite;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence
{
    internal class dive_site : SyncableObject
    {
        [PrimaryKey, quaritor.Neptune.NeptuneId, SyncId("guid"), SyncProperty("guid"), JsonProperty("guid")]
        public string Guid { get; set; }
        public string GeoHash { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public string Region { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
