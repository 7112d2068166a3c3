/*
 * Tests for the location module: the dive-site store and how upserted dives are linked to sites,
 * the summary panel's map with its tile disk cache, and place search and map clicks driven through
 * scripted app runs. They also cover editing a waypoint on one of several dives, coordinate
 * parsing under another culture, and geocoding with no reachable server. Each test gets a fresh
 * local map server, and the constructor points the geocoding and tile URLs at it through
 * environment variables. Work that finishes on the engine's frame loop is awaited with Pump or
 * RunFrames. Dispose stops the server and puts back the engine wiring depth that the panel tests
 * raise.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.Integrations;
using Assets.QuabeRix.Modules.Location.Integrations.DataService;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.SummaryPanelIntegration;
using Assets.QuabeRix.Modules.Location.Integrations.SearchUI;
using Assets.QuabeRix.Modules.Location.Map.Common;
using Assets.QuabeRix.Modules.Location.MapUI.Menus;
using Assets.QuabeRix.Modules.Location.MapUI.SearchUI;
using Assets.QuabeRix.Modules.Location.MapUI.MapClick;
using Assets.QuabeRix.Modules.Location.MapUI.ControlBar;
using Assets.QuabeRix.Modules.Location.Map;
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Map;
using Assets.QuabeRix.TELBETEC.Animators;
using Assets.QuabeRix.TELBETEC.Buttons;
using Assets.QuabeRix.TELBETEC.ControlBar;
using Assets.QuabeRix.TELBETEC.Common;
using Assets.QuabeRix.TELBETEC.Helpers;
using Assets.QuabeRix.TELBETEC.Overlays;
using UnityEngine.EventSystems;
using Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Utils;
using Assets.QuabeRix.Modules.Location.LocationCore.GeoHashing;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.GeocodingSearch.PositionStack;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.DiveLog.DataModel;
using MapServer;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// xUnit runs classes in the same named collection one at a time. That matters here because
    /// EngineLoop, the environment variables, Application's roots and the current culture are all
    /// shared by the whole process.
    /// </summary>
    [Collection("Engine")]
    public class LocationTests : IDisposable
    {
        /// <summary>
        /// One server per test, because xUnit builds a new instance of this class for every test
        /// and disposes it afterwards.
        /// </summary>
        private readonly LocalMapServer _mapServer;

        public LocationTests()
        {
            // The URLs are set from the running server before any test code makes a request. Each
            // constructor sets them again, so a URL one test overrides is restored when the next
            // test starts.
            _mapServer = new LocalMapServer().Start();
            Environment.SetEnvironmentVariable("SWC_GEOCODING_URL", _mapServer.GeocodingUrl);
            Environment.SetEnvironmentVariable("SWC_MAP_TILE_URL", _mapServer.TileUrlTemplate);
        }

        public void Dispose()
        {
            // DataFolderWithADive raises WireDepth to 8, and this puts it back to 3 so later tests
            // start from that value.
            EngineLoop.WireDepth = 3;
            _mapServer.Dispose();
        }

        // runs the engine's frames until the task is done (web requests finish on the frame loop)
        private static T Pump<T>(Func<Task<T>> start)
        {
            // The engine is initialised before start() runs, so the task can be created on a ready
            // loop.
            EngineLoop.EnsureInit();
            var task = start();
            // At most 2000 frames with a 5 ms sleep after each, so a task that never finishes
            // fails after at least ten seconds instead of hanging the run.
            for (int i = 0; i < 2000 && !task.IsCompleted; i++)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(5);
            }
            // Checking completion first turns a stalled task into a clear assertion failure. If
            // the task faulted, reading Result rethrows its error wrapped in an
            // AggregateException.
            Assert.True(task.IsCompleted, "task did not finish");
            return task.Result;
        }

        private static string NewDir()
        {
            // The GUID's "N" format is 32 hex digits with no dashes, so every call gets its own
            // folder and tests never share a store file.
            var dir = Path.Combine(Path.GetTempPath(), "location-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Every call draws a new unique id, so two sites built with the same name and position are
        /// still distinct records. The geohash is encoded to 7 characters.
        /// </summary>
        private static GeolocationSite Site(string name, double latitude, double longitude) => new GeolocationSite
        {
            Name = name, Latitude = latitude, Longitude = longitude, UniqueId = GeolocationSiteUtil.CreateUniqueGeoSiteId(),
            GeoHash = GeoHasher.Encode(latitude, longitude, 7)
        };

        // a dive as the cloud database stores it, with its GNSS entry and exit fixes
        private static string UpsertDive(DataService dataService, int number, double latitude, double longitude) =>
            dataService.UpsertLogData("sw-clouddb", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(GnssDive(number, latitude, longitude))), "dive.json");

        /// <summary>
        /// Builds a dive whose header holds the entry fix and whose footer holds the exit fix. The
        /// header timestamp moves 7200 seconds per dive number, and the dive lasts 3600 of them, so
        /// consecutive numbers never overlap.
        /// </summary>
        private static DiveLog GnssDive(int number, double latitude, double longitude)
        {
            var dive = new DiveLog();
            dive.DiveLogHeader.ComputerSerialNumber = 0x1234;
            dive.DiveLogHeader.Timestamp = (uint)(1704067200 + number * 7200);
            dive.DiveLogHeader.DiveNumber = number;
            dive.DiveLogHeader.SampleRateMs = 10000;
            // The chained assignment gives the header and the footer the same status value.
            dive.DiveLogHeader.GnssStatus = dive.DiveLogFooter.GnssStatus = 2;
            dive.DiveLogHeader.GnssLatitude = latitude;
            dive.DiveLogHeader.GnssLongitude = longitude;
            // The exit is 0.001 degrees north and east of the entry. For example, dive 8 entered
            // at 28.5722 exits at 28.5732, which is the latitude the waypoint-edit test expects to
            // find unchanged.
            dive.DiveLogFooter.GnssLatitude = latitude + 0.001;
            dive.DiveLogFooter.GnssLongitude = longitude + 0.001;
            // The footer timestamp adds the same 3600 seconds that DiveTimeInSeconds states, so
            // the two agree.
            dive.DiveLogFooter.Timestamp = dive.DiveLogHeader.Timestamp + 3600;
            dive.DiveLogFooter.MaxDiveDepth = 20f;
            dive.DiveLogFooter.DiveTimeInSeconds = 3600;
            // Three samples, at depths 0, 3 and 6.
            dive.DiveLogSamples = Enumerable.Range(0, 3).Select(i => new DiveLogSample { Depth = i * 3 }).ToList();
            return dive;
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

            // Same checks reference identity, so the repository must hand back the very object
            // that was inserted, not a copy read back from the store.
            Assert.Same(reef, repository.GetDiveSiteWithID(reef.UniqueId));
            // The query has the words reversed and lower-cased, yet it must match "Coral Garden"
            // alone and not "Sand Flats". The search is asynchronous, so Pump drives it.
            Assert.Equal(new[] { reef }, Pump(() => repository.GetLocationsWithName("garden coral")));
            reef.Name = "Coral Garden North";
            // Same UniqueId, new name. The listing below must show the renamed site once, so this
            // updates the record rather than adding a second one.
            repository.InsertOrUpdateDiveSite(reef);

            // a profile switch moves the repository to the other profile's store and back
            repository.UpdatePersistencePath(NeptuneDiveSiteStoreInterface.CreateDiveSiteStore(Path.Combine(dir, "other.db")));
            // other.db is a new file in the test folder, so switching to it must show no sites.
            Assert.Empty(repository.GetAllUserDiveSites());
            repository.UpdatePersistencePath(NeptuneDiveSiteStoreInterface.CreateDiveSiteStore(profileDb));
            // Names are sorted before comparing, so the assertion does not depend on the order the
            // store returns them in.
            Assert.Equal(new[] { "Coral Garden North", "Sand Flats" }, repository.GetAllUserDiveSites().Select(site => site.Name).OrderBy(n => n));

            // an upserted dive's entry waypoint is linked to the stored site beside it
            var dataService = new DataService(Path.Combine(dir, "dive_data.db"));
            // The test requires the migration to report code 0 before it uses the database.
            Assert.Equal(0, dataService.UpdateDbToMinVersion().Code);
            var cache = new LocalCache(dataService);
            var integrator = new UpsertDiveLogIntegrator(cache, repository);
            // The event is static, so the handler stays attached across tests until it is removed
            // in the finally block.
            DataService.OnUpsertDiveDetailsSiteUpdate += integrator.UpdateSiteDataOnUpsertedLog;
            try
            {
                // The entry at 49.3723, -123.2916 is 0.0001 degrees from the reef on both axes and
                // far from Sand Flats at 10, 10. The reef is therefore the site expected on the
                // link.
                var id = UpsertDive(dataService, 7, 49.3723, -123.2916);
                Pump(async () => { await cache.LoadAllDivesAsync(); return 0; });
                var entry = Pump(async () =>
                {
                    // The link appears some time after the upsert returns, so the dive is read
                    // again up to 100 times, 20 ms apart: about two seconds in all.
                    for (int i = 0; i < 100; i++, await Task.Delay(20))
                    {
                        var waypoint = DiveLogWaypointUtils.GetEntryWaypoint(dataService.GetDiveLog(id));
                        // A null waypoint makes the whole comparison null, and null counts as not
                        // greater than 0, so polling simply goes on.
                        if (waypoint?.LinkRefID.Length > 0) return waypoint;
                    }
                    return null;
                });
                Assert.Equal(reef.UniqueId, entry.LinkRefID);
            }
            finally
            {
                // Detaching the handler here keeps later upserts in this process from reaching
                // this test's integrator and repository.
                DataService.OnUpsertDiveDetailsSiteUpdate -= integrator.UpdateSiteDataOnUpsertedLog;
                dataService.CloseConnection();
            }
        }

        // a data folder with the app's Resources, a dive-site store holding one site and a dive imported beside it
        private static (DiveSiteRepository, LocalCache, DataService, GeolocationSite) DataFolderWithADive()
        {
            // Resets the engine before the scene is built. The wiring settings below stay in force
            // for the rest of the test, apart from the depth that Dispose restores.
            EngineLoop.Reset();
            EngineLoop.WireSerializedFields = true;
            EngineLoop.WireDepth = 8;
            Application.DataRoot = NewDir();
            var root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "Assets", "Resources"))) root = Path.GetDirectoryName(root);
            Application.ResourcesRoot = Path.Combine(root, "Assets", "Resources");
            var repository = new DiveSiteRepository(NeptuneDiveSiteStoreInterface.CreateDiveSiteStore(Path.Combine(Application.DataRoot, "divesites.db")));
            var site = Site("Coral Garden", 49.3722, -123.2917);
            site.Location = "Horseshoe Bay";
            repository.InsertOrUpdateDiveSite(site);
            var dataService = new DataService(Path.Combine(Application.DataRoot, "dive_data.db"));
            Assert.Equal(0, dataService.UpdateDbToMinVersion().Code);
            // The same dive 7 as the first test, placed beside the stored site so it can be linked
            // to it.
            UpsertDive(dataService, 7, 49.3723, -123.2916);
            var cache = new LocalCache(dataService);
            // The cache is loaded before returning, so GetDiveLogList already holds the dive when
            // callers use it.
            Pump(async () => { await cache.LoadAllDivesAsync(); return 0; });
            return (repository, cache, dataService, site);
        }

        // the summary's location section as the details panel holds it: the full-screen swapper and its panel beside it
        private static (DiveLogSummaryPanelLocation, DesktopDynamicPanelLocationSwapper) SummaryLocationPanel(DiveSiteRepository repository)
        {
            // Builds SummaryLocation holding the swapper, and under the swapper the
            // DiveLogLocationPanel controller. The panel component goes on the section only after
            // the swapper is parented under it.
            var swapper = new GameObject("LocationSwapper").AddComponent<DesktopDynamicPanelLocationSwapper>();
            new GameObject("DiveLogLocationPanel").AddComponent<DiveLogLocationPanelController>().transform.SetParent(swapper.transform, false);
            var section = new GameObject("SummaryLocation");
            section.AddComponent<DiveLogFullScreenLocationInitializer>();
            swapper.transform.SetParent(section.transform, false);
            var panel = section.AddComponent<DiveLogSummaryPanelLocation>();
            // the lists the scene fills: search result rows, placement menu buttons, control bar buttons and their icons
            SceneList<LocationSearchColumnButton>(section.GetComponentInChildren<GPSSearchColumnResults>(true), "_rowButtons", 5);
            SceneList<TELBETEC_ColumnTextButton>(section.GetComponentInChildren<RightClickMenu>(true), "_buttons", 3);
            var controlBar = section.GetComponentInChildren<GPSControlBar>(true);
            SceneList<GPSControlBarButton>(controlBar, "_controlBarButtons", 3);
            // One sprite slot per control bar button. All three slots are null.
            typeof(GPSControlBar).GetField("_desktopSprites", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controlBar, new Sprite[3]);
            new GameObject("CameraStack").AddComponent<Assets.Scripts.CameraStack>();
            // Runs after the lists are created, so the new row and menu buttons get their
            // companion components too.
            CompleteScene(section);
            // the panel's overlay controller holds its two edit menus
            var overlays = section.GetComponentsInChildren<TELBETEC_MenuOverlay>(true);
            typeof(TELBETEC_OverlayController).GetField("_menuOverlays", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(section.GetComponentInChildren<DiveLogLocationPanelController>(true).transform.Find("_overlayController").GetComponent<TELBETEC_OverlayController>(), overlays);
            // The panel is initialised last, once every part it looks up is in place.
            panel.InitDisplayPanel(repository);
            return (panel, swapper);
        }

        // what the scene gives the panel's parts beside their scripts (looked up on the same object), by script or object name
        private static readonly (string name, Type part)[] ScenePartsBeside =
        {
            (nameof(LocationSearchColumnButton), typeof(TELBETEC_ColumnTextButton)),
            (nameof(TELBETEC_ColumnTextButton), typeof(UnityEngine.UI.Button)),
            (nameof(WaypointEditMenu), typeof(TELBETEC_MenuOverlay)),
            (nameof(DiveSiteEditMenu), typeof(TELBETEC_MenuOverlay)),
            (nameof(TELBETEC_MenuOverlay), typeof(TELBETEC_ScaleAnimator)),
            ("_searchRect", typeof(CloseOnOutsideClick)),
            ("_searchTextField", typeof(EventTrigger)),
            ("_searchOptionsPanel", typeof(CloseOnOutsideClick)),
        };

        /// <summary>
        /// The field must be declared on the owner's own runtime type. Reflection does not return
        /// private fields declared on a base class, and a missing field makes SetValue throw a
        /// NullReferenceException.
        /// </summary>
        private static void SceneList<T>(Component owner, string field, int count) where T : Component
        {
            var items = Enumerable.Range(0, count).Select(i => new GameObject(field + i).AddComponent<T>()).ToArray();
            foreach (var item in items) item.transform.SetParent(owner.transform, false);
            // Assigns the array straight to the private field, as the scene would have serialised
            // it.
            owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, items);
        }

        private static void CompleteScene(GameObject root)
        {
            // The transforms are copied to a list before any component is added. A part matches by
            // object name or by the simple type name of any of its components. The type is added
            // only when it is missing, so running this again adds nothing.
            foreach (var part in root.GetComponentsInChildren<Transform>(true).ToList())
                foreach (var (name, type) in ScenePartsBeside)
                    if ((part.name == name || part.GetComponents<Component>().Any(c => c.GetType().Name == name)) && part.GetComponent(type) == null)
                        part.gameObject.AddComponent(type);
        }

        /// <summary>
        /// Unlike Pump, this runs a fixed number of frames and checks for no result.
        /// </summary>
        private static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(2);
            }
        }

        [Fact]
        public void LocationPanelShowsTheDiveOnServerTilesThroughTheDiskCacheAndOpensFullScreen()
        {
            var (repository, cache, dataService, site) = DataFolderWithADive();
            // Emptying the disk cache first means every tile file found later was fetched from the
            // server during this test.
            PersistentMapTileCache.ClearPersistentStorage();
            var (panel, swapper) = SummaryLocationPanel(repository);

            panel.DisplayDives(cache.GetDiveLogList());
            RunFrames(100);

            var markers = UnityEngine.Object.FindObjectsOfType<MapWaypointMarker>().Where(marker => marker.IsActive).Select(marker => marker.GetMarkerWaypoint()).ToList();
            // Ordering by the enum value makes the check exactly one entry and one exit, whatever
            // order the markers are found in.
            Assert.Equal(new[] { MapWaypointType.DiveEntry, MapWaypointType.DiveExit }, markers.Select(w => w.MapWaypointInfo.MapWaypointType).OrderBy(t => t));
            Assert.Equal(site.UniqueId, markers.Single(w => w.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveEntry).LinkRefID);
            Assert.Contains(panel.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true), text => text.text.StartsWith("Coral Garden"));
            var requested = _mapServer.TileRequests;
            Assert.True(requested > 0);
            // The count of tile files must equal the count of server requests, so each fetched
            // tile is written to the cache once.
            Assert.Equal(requested, Directory.GetFiles(PersistentMapTileCache.CacheFolder, "*.tile").Length);

            // full screen opens from the map image and closes with its back button
            panel.transform.Find("_mapImageButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(swapper.gameObject.activeSelf);
            swapper.transform.Find("_backButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.False(swapper.gameObject.activeSelf);
            dataService.CloseConnection();
        }

        // Place search from the app's full-screen map, by typed lines: by name and by coordinates the server's places show as rows,
        // picking one moves the map (its tiles) there; a search that finds nothing shows no row and no error.
        [Fact]
        public void PlaceSearchFromTheAppListsPlacesAndThePickMovesTheMap()
        {
            // The dive is the same one placed beside the repository's stored site in the other
            // tests.
            var (data, row) = GraphsTests.DesktopAccountWithADive(GnssDive(7, 49.3723, -123.2916));
            const string location = "Main/_diveDisplayPanelController/DiveSummaryPanel/_summaryPanelLocation";
            const string search = location + "/_desktopPanelLocationSwapper/_searchUI";
            // Output is split on the InputVerifier marker line, and the asserts treat part n as
            // the output of the n-th "tree" command.
            var trees = AppTests.RunApp("--desktop", data, "frames 300", "click " + row, "frames 100", "click " + location + "/_mapImageButton", "frames 50",
                "type " + search + "/_searchTextField blue hole", "frames 250", "tree", "click " + search + "/_searchColumnResults/LocationSearchColumnButton", "frames 250", "tree",
                "type " + search + "/_searchTextField -35.4667 174.7333", "frames 250", "tree", "click " + search + "/_searchColumnResults/LocationSearchColumnButton", "frames 250",
                "type " + search + "/_searchTextField qqqxx", "frames 250", "tree").Split("\nInternetVerifier\n");

            Assert.Contains("_buttonText: Blue Hole, EGY", trees[1]);
            Assert.Contains("_buttonText: Great Blue Hole, BLZ", trees[1]);
            Assert.Contains("_searchTextField: Blue Hole, EGY", trees[2]);
            // After the pick, tile object names carry 28.5 after their first number, matching the
            // place that was chosen.
            Assert.Matches(@"OSM_tile_\d+_28\.5", trees[2]);
            // (each key typed starts a search, and the answer shown last may be an earlier key's: the typed point leads the places)
            Assert.Matches(@"LocationSearchColumnButton \[button\]\n +_buttonText: -35\.46670 1[\d.]+\n +LocationSearchColumnButton \[button\]\n +_buttonText: \w", trees[3]);
            Assert.Matches(@"OSM_tile_\d+_-35\.4", trees[4]);
            // The nonsense query qqqxx must leave the result column with no rows at all.
            Assert.DoesNotContain("LocationSearchColumnButton", trees[4]);
            Assert.DoesNotContain("Exception", string.Join("", trees));
        }

        // Map clicks from the app's full-screen map, by typed lines: a click places the selected dive's entry (the nearest place
        // becomes its new dive site) and its exit, each opening its waypoint menu alone; a click makes a new dive site named after the
        // nearest place, renamed and moved beside the entry in its menu; the entry's menu then picks that site in its dropdown; the
        // control bar zooms the map's tiles in and out.
        [Fact]
        public void MapClicksFromTheAppPlaceWaypointsAndSitesAndTheControlBarZooms()
        {
            // Entry and exit at 0, 0, with the status GnssDive gave both header and footer
            // overwritten with 0.
            var dive = GnssDive(7, 0, 0);
            dive.DiveLogHeader.GnssStatus = dive.DiveLogFooter.GnssStatus = 0;
            var (data, row) = GraphsTests.DesktopAccountWithADive(dive);
            const string location = "Main/_diveDisplayPanelController/DiveSummaryPanel/_summaryPanelLocation";
            const string panel = location + "/_desktopPanelLocationSwapper", waypoint = panel + "/_waypointEditMenu", site = panel + "/_diveSiteEditMenu";
            // With no suffix, with #2 and with #3, these clicks choose different menu buttons. The
            // asserts show they place the entry, the exit and a new site.
            const string place = "click " + panel + "/_mapClickController/_clickMarkerPlacementMenu/_rightClickmenu/TELBETEC_ColumnTextButton";
            const string zoom = "click " + panel + "/_controlBar/_controlBarButtons";
            // Each placement opens a menu that is closed before the next click, so every tree
            // shows only the menu its own click opened.
            var trees = AppTests.RunApp("--desktop", data, "frames 300", "click " + row, "frames 100", "click " + location + "/_mapImageButton", "frames 50",
                "mouse 960 540 0 click", "frames 5", place + "#2", "frames 150", "tree", "click " + waypoint + "/_closeButton",
                "mouse 1000 500 0 click", "frames 5", place + "#3", "frames 150", "tree", "click " + waypoint + "/_closeButton",
                "mouse 930 570 0 click", "frames 5", place, "frames 150", "tree", "type " + site + "/_siteEditField/InputField Northern Arch",
                "type " + site + "/_latitudeInputField/InputField 49.3724", "type " + site + "/_longitudeInputField/InputField -123.2915",
                "click " + site + "/_overwriteButton", "frames 150", "click " + site + "/_closeButton",
                "click " + location + "/_summaryWaypointPool/_waypointInfoPrefab(Clone)/_editButton", "frames 100",
                "pick " + waypoint + "/_diveSiteContainer/_diveSiteDropdown 1", "click " + waypoint + "/_saveButton", "frames 150", "tree",
                zoom + "1/_button", "frames 30", zoom + "1/_button", "frames 30", "tree", zoom + "2/_button", "frames 30", zoom + "2/_button", "frames 30", "tree")
                .Split("\nInternetVerifier\n");

            Assert.Contains("_waypointName: Dive 7: Gps entry", trees[1]);
            Assert.Contains("_waypointInfo: Whytecliff Park", trees[1]);
            Assert.DoesNotContain("_diveSiteEditMenu", trees[1]);
            Assert.Contains("_waypointName: Dive 7: Gps exit", trees[2]);
            Assert.DoesNotContain("_diveSiteDropdown", trees[2]);
            Assert.Contains("InputField: Whytecliff Park", trees[3]);
            Assert.DoesNotContain("_waypointEditMenu", trees[3]);
            Assert.Contains("_waypointInfo: Northern Arch", trees[4]);
            // After two clicks on button 1 the tiles carry zoom level 17. After two on button 2
            // they carry 16 and none carry 17.
            Assert.Contains("OSM_tile_17_", trees[5]);
            Assert.Contains("OSM_tile_16_", trees[6]);
            Assert.DoesNotContain("OSM_tile_17_", trees[6]);
            Assert.DoesNotContain("Exception", string.Join("", trees));
        }

        [Fact]
        public void EditingOneSelectedDivesWaypointLeavesTheOtherDivesWaypointsAlone()
        {
            var (repository, cache, dataService, site) = DataFolderWithADive();
            // The second dive exits at 28.5732, far from the first dive's exit at 49.3733.
            var other = UpsertDive(dataService, 8, 28.5722, 34.5372);
            Pump(async () => { await cache.LoadAllDivesAsync(); return 0; });
            var (panel, swapper) = SummaryLocationPanel(repository);
            panel.DisplayDives(cache.GetDiveLogList().OrderBy(dive => dive.DiveLogHeader.DiveNumber).ToList());
            RunFrames(20);

            // the first dive's exit opened from its marker and moved
            var exit = UnityEngine.Object.FindObjectsOfType<MapWaypointMarker>().Where(marker => marker.IsActive).Select(marker => marker.GetMarkerWaypoint())
                .Single(w => w.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveExit && w.Latitude > 40);
            // The menu is opened directly on the chosen waypoint rather than through a marker
            // click.
            swapper.GetComponentInChildren<DiveLogLocationPanelController>(true).OpenWaypointEditMenu(exit);
            RunFrames(20);
            var waypointMenu = swapper.GetComponentInChildren<WaypointEditMenu>(true);
            waypointMenu.transform.Find("_latitudeInputField").GetComponent<TELBETEC_InputField>().InputField.text = "49.4";
            waypointMenu.transform.Find("_saveButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

            // The dives are read back from the database and sorted by number, so dives[0] is dive
            // 7 and dives[1] is dive 8.
            var dives = dataService.GetDiveLogsByIds(dataService.GetAllIds().ToList()).OrderBy(dive => dive.DiveLogHeader.DiveNumber).ToList();
            Assert.Equal(49.4, DiveLogWaypointUtils.GetExitWaypoint(dives[0]).Latitude);
            // Compared to 4 decimal places: the untouched exit keeps its offset of 0.001 from the
            // entry.
            Assert.Equal(28.5732, DiveLogWaypointUtils.GetExitWaypoint(dives[1]).Latitude, 4);
            dataService.CloseConnection();
        }

        [Fact]
        public void TypedCoordinatesParseWithCommaOrSpaceInAnyCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // German formatting uses the comma as its decimal separator, so parsing must not
                // take its number format from the current culture. The third input uses commas as
                // decimals, with a space between the two values.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                foreach (var typed in new[] { "49.372369, -123.291491", "49.372369,-123.291491", "49,372369 -123,291491" })
                {
                    var coordinates = GeocoordinateHelperUtil.GetCoordinatesFromString(typed);
                    Assert.Equal(49.372369, coordinates.Latitude);
                    Assert.Equal(-123.291491, coordinates.Longitude);
                }
                // A latitude of 95 is out of range, and the coordinates parsed from it are ones
                // IsNullIsland reports true for.
                Assert.True(GeocoordinateHelperUtil.IsNullIsland(GeocoordinateHelperUtil.GetCoordinatesFromString("95 10")));
            }
            finally
            {
                // Restoring the culture keeps later tests on this thread formatting and parsing
                // numbers as before.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GeocodingSearchGivesNoPlacesWhenTheServerIsUnreachable()
        {
            // A loopback address at port 1, where no server is expected to answer. The next test's
            // constructor resets the variable.
            Environment.SetEnvironmentVariable("SWC_GEOCODING_URL", "http://127.0.0.1:1/v1");
            var search = new LocationDataSearch(new PositionStackFramework(), null);

            // An unreachable server must give an empty result, not an exception or a task that
            // never completes.
            Assert.Empty(Pump(() => search.GetLocationsWithNameAsync("blue hole")));
        }
    }
}
