using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.Integrations.DataService;
using Assets.QuabeRix.Modules.Location.LocationCore.GeoHashing;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.GeocodingSearch.PositionStack;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.DiveLogMapUtils;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.DiveLog.DataModel;
using MapServer;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Enterprise.Tests
{
    [Collection("Engine")]
    public class LocationTests : IDisposable
    {
        private readonly LocalMapServer _mapServer;

        public LocationTests()
        {
            _mapServer = new LocalMapServer().Start();
            Environment.SetEnvironmentVariable("SWC_GEOCODING_URL", _mapServer.GeocodingUrl);
            Environment.SetEnvironmentVariable("SWC_MAP_TILE_URL", _mapServer.TileUrlTemplate);
        }

        public void Dispose()
        {
            _mapServer.Dispose();
        }

        // runs the engine's frames until the task is done (web requests finish on the frame loop)
        private static T Pump<T>(Func<Task<T>> start)
        {
            EngineLoop.EnsureInit();
            var task = start();
            for (int i = 0; i < 2000 && !task.IsCompleted; i++)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(5);
            }
            Assert.True(task.IsCompleted, "task did not finish");
            return task.Result;
        }

        private static string NewDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "location-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static GeolocationSite Site(string name, double latitude, double longitude) => new GeolocationSite
        {
            Name = name, Latitude = latitude, Longitude = longitude, UniqueId = GeolocationSiteUtil.CreateUniqueGeoSiteId(),
            GeoHash = GeoHasher.Encode(latitude, longitude, 7)
        };

        // a dive as the cloud database stores it, with its GNSS entry and exit fixes
        private static string UpsertDive(DataService dataService, int number, double latitude, double longitude)
        {
            var dive = new DiveLog();
            dive.DiveLogHeader.ComputerSerialNumber = 0x1234;
            dive.DiveLogHeader.Timestamp = (uint)(1704067200 + number * 7200);
            dive.DiveLogHeader.DiveNumber = number;
            dive.DiveLogHeader.SampleRateMs = 10000;
            dive.DiveLogHeader.GnssStatus = dive.DiveLogFooter.GnssStatus = 2;
            dive.DiveLogHeader.GnssLatitude = latitude;
            dive.DiveLogHeader.GnssLongitude = longitude;
            dive.DiveLogFooter.GnssLatitude = latitude + 0.001;
            dive.DiveLogFooter.GnssLongitude = longitude + 0.001;
            dive.DiveLogFooter.Timestamp = dive.DiveLogHeader.Timestamp + 3600;
            dive.DiveLogFooter.MaxDiveDepth = 20f;
            dive.DiveLogFooter.DiveTimeInSeconds = 3600;
            dive.DiveLogSamples = Enumerable.Range(0, 3).Select(i => new DiveLogSample { Depth = i * 3 }).ToList();
            return dataService.UpsertLogData("sw-clouddb", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(dive)), "dive.json");
        }

        [Fact]
        public void DiveSiteRepositoryKeepsSitesPerProfileAndTheUpsertedDiveGetsItsSite()
        {
            var dir = NewDir();
            var profileDb = Path.Combine(dir, DiveSiteDBFactory.DiveSiteDatabaseName);
            var repository = new DiveSiteRepository(NeptuneDiveSiteStoreInterface.CreateDiveSiteStore(profileDb));
            var reef = Site("Coral Garden", 49.3722, -123.2917);
            repository.InsertOrUpdateDiveSite(reef);
            repository.InsertOrUpdateDiveSite(Site("Sand Flats", 10, 10));

            Assert.Same(reef, repository.GetDiveSiteWithID(reef.UniqueId));
            Assert.Equal(new[] { reef }, Pump(() => repository.GetLocationsWithName("garden coral")));
            reef.Name = "Coral Garden North";
            repository.InsertOrUpdateDiveSite(reef);

            // a profile switch moves the repository to the other profile's store and back
            repository.UpdatePersistencePath(NeptuneDiveSiteStoreInterface.CreateDiveSiteStore(Path.Combine(dir, "other.db")));
            Assert.Empty(repository.GetAllUserDiveSites());
            repository.UpdatePersistencePath(NeptuneDiveSiteStoreInterface.CreateDiveSiteStore(profileDb));
            Assert.Equal(new[] { "Coral Garden North", "Sand Flats" }, repository.GetAllUserDiveSites().Select(site => site.Name).OrderBy(n => n));

            // an upserted dive's entry waypoint is linked to the stored site beside it
            var dataService = new DataService(Path.Combine(dir, "dive_data.db"));
            Assert.Equal(0, dataService.UpdateDbToMinVersion().Code);
            var cache = new LocalCache(dataService);
            var integrator = new UpsertDiveLogIntegrator(cache, repository);
            DataService.OnUpsertDiveDetailsSiteUpdate += integrator.UpdateSiteDataOnUpsertedLog;
            try
            {
                var id = UpsertDive(dataService, 7, 49.3723, -123.2916);
                Pump(async () => { await cache.LoadAllDivesAsync(); return 0; });
                var entry = Pump(async () =>
                {
                    for (int i = 0; i < 100; i++, await Task.Delay(20))
                    {
                        var waypoint = DiveLogWaypointUtils.GetEntryWaypoint(dataService.GetDiveLog(id));
                        if (waypoint?.LinkRefID.Length > 0) return waypoint;
                    }
                    return null;
                });
                Assert.Equal(reef.UniqueId, entry.LinkRefID);
            }
            finally
            {
                DataService.OnUpsertDiveDetailsSiteUpdate -= integrator.UpdateSiteDataOnUpsertedLog;
                dataService.CloseConnection();
            }
        }

        [Fact]
        public void GeoHashEncodesAndFindsTheEightNeighbours()
        {
            Assert.Equal("u4pruydqqvj", GeoHasher.Encode(57.64911, 10.40744, 11));

            var neighbors = GeoHasher.GetNeighbors("u4pruyd");
            Assert.Equal(8, neighbors.Distinct().Count());
            Assert.Contains("u4pruy9", neighbors); // south
            Assert.Contains("u4pruyf", neighbors); // north
            // across the antimeridian the east neighbour wraps to the western edge
            Assert.Contains(GeoHasher.Encode(0.1, -179.9, 3), GeoHasher.GetNeighbors(GeoHasher.Encode(0.1, 179.9, 3)));
        }

        [Fact]
        public void TypedCoordinatesParseWithCommaOrSpaceInAnyCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                foreach (var typed in new[] { "49.372369, -123.291491", "49.372369,-123.291491", "49,372369 -123,291491" })
                {
                    var coordinates = GeocoordinateHelperUtil.GetCoordinatesFromString(typed);
                    Assert.Equal(49.372369, coordinates.Latitude);
                    Assert.Equal(-123.291491, coordinates.Longitude);
                }
                Assert.True(GeocoordinateHelperUtil.IsNullIsland(GeocoordinateHelperUtil.GetCoordinatesFromString("95 10")));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GeocodingSearchFindsPlacesByNameAndByCoordinates()
        {
            var search = new LocationDataSearch(new PositionStackFramework(), null);

            var byName = Pump(() => search.GetLocationsWithNameAsync("blue hole"));
            Assert.Equal(new[] { "Blue Hole", "Great Blue Hole" }, byName.Select(site => site.Name).OrderBy(n => n));
            var egypt = byName.Single(site => site.Name == "Blue Hole");
            Assert.Equal(28.5722, egypt.Latitude, 4);
            Assert.NotNull(egypt.BoundingBox);

            var nearby = Pump(() => search.GetLocationsForCoordinatesAsync(new GPSCoordinates(49.37, -123.29)));
            Assert.Equal("Whytecliff Park", nearby.First().Name);
        }
        [Fact]
        public void WaypointWithoutKnownSiteGetsANewDiveSiteFromTheNearestPlace()
        {
            var savedSites = new List<GeolocationSite>();
            var generator = new WaypointDiveSiteGenerator(new LocationDataSearch(new PositionStackFramework(), null), savedSites.Add);
            var entry = new MapWaypoint(49.3722, -123.2917);

            var waypoint = Pump(() => generator.AddDiveSiteToWaypoint(entry));

            var site = Assert.Single(savedSites);
            Assert.Equal("Whytecliff Park", site.Name);
            Assert.Equal(site.UniqueId, waypoint.LinkRefID);
            Assert.Same(site, waypoint.MapWaypointInfo.SiteInfo);
            Assert.Equal(GeoHasher.Encode(site.Latitude, site.Longitude, 7), site.GeoHash);
        }
        [Fact]
        public void GeocodingSearchGivesNoPlacesWhenTheServerIsUnreachable()
        {
            Environment.SetEnvironmentVariable("SWC_GEOCODING_URL", "http://127.0.0.1:1/v1");
            var search = new LocationDataSearch(new PositionStackFramework(), null);

            Assert.Empty(Pump(() => search.GetLocationsWithNameAsync("blue hole")));
        }
    }
}
