using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.LocationCore.GeoHashing;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.GeocodingSearch.PositionStack;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using MapServer;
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
