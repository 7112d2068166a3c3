/*
 * Tests the app's UI classes under xUnit in the "Engine" collection, so its tests do not run in
 * parallel with others in that collection. Frames are advanced by hand through EngineLoop, and key
 * state is faked through Input. Some tests build a component on fresh GameObjects, then check its
 * state after simulated clicks and keys. Others run the whole app through AppTests.RunApp with a
 * script of frames, clicks, keys and "tree" dumps, then check the dumps. NewLogbook sets the
 * static _root that NewDesktopDiveList builds its paths from, so a logbook must exist before a
 * dive list in the same test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Autocomplete.LuceneIntegration;
using System.IO;
using System.Reflection;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.ImportExport;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using Assets.QuabeRix.TELBETEC.Animators;
using Assets.QuabeRix.TELBETEC.ControlBar;
using Assets.QuabeRix.TELBETEC.Overlays;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI;
using Assets.Scripts.UI.GUI;
using Assets.Scripts.UI.GUI.Desktop;
using Assets.Scripts.UI.ViewState;
using QuabeRix.Neptune.NSQLLite;
using Assets.Scripts.UI.GUI.CommonUI;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using EnhancedUI.EnhancedScroller;
using MaterialUI;
using QuabeRix.Modules.DesktopPanels;
using QuabeRix.TELBETEC.Widgets;
using QuabeRix.TELBETEC.Widgets.Notification;
using UnityEngine;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The UI shell, dive list, dive details and autocomplete, through the app's own classes.
    /// </summary>
    [Collection("Engine")]
    public class UiTests : IDisposable
    {
        /// <summary>The dive lists made here stay subscribed to the static dive-site event, as the app's one list is: drop them.</summary>
        public void Dispose() => typeof(DiveSiteRepository).GetField(nameof(DiveSiteRepository.DiveSitesUpdated), BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

        /// <summary>
        /// Runs once, before the first test of this class, so every panel built here gets its
        /// serialized references wired.
        /// </summary>
        static UiTests()
        {
            // The scene would wire the panels' serialized references.
            EngineLoop.WireSerializedFields = true;
        }

        /// <summary>
        /// Data folder of the most recent NewLogbook call; static and shared, so it holds only
        /// while tests of this collection run one at a time.
        /// </summary>
        private static string _root;

        /// <summary>A logbook in a fresh data folder holding imported UDDF dives numbered 1..n at these sites, each
        /// a day later, 5 m deeper and 10 minutes shorter than the one before.</summary>
        private static LocalCache NewLogbook(params string[] sites)
        {
            // A new GUID-named folder per call, so every logbook starts with no database or
            // preferences from an earlier test.
            _root = Path.Combine(Path.GetTempPath(), "ui-tests-" + Guid.NewGuid().ToString("N"));
            Application.DataRoot = _root;
            Directory.CreateDirectory(Application.persistentDataPath);
            // The database sits in _root, and the dive list's computer service opens the same
            // file; it is brought to the minimum schema before any log is stored.
            var dataService = new DataService(Path.Combine(_root, "dive_data.db"));
            dataService.UpdateDbToMinVersion();
            // For ("Reef", "Wreck", "Cave"), i = 0..2 gives dive numbers 1..3, dates
            // 2024-01-01..03, depths 10, 15 and 20 m, and durations 3000, 2400 and 1800 s (50, 40,
            // 30 min). Each dive links its site through id s{i}. The single-digit day format holds
            // for at most nine sites. Names go into the XML unescaped.
            var uddf = "<?xml version=\"1.0\" encoding=\"utf-8\"?><uddf xmlns=\"http://www.streit.cc/uddf/3.2/\" version=\"3.2.3\"><divesite>" +
                string.Concat(sites.Select((site, i) => $"<site id=\"s{i}\"><name>{site}</name><geography><location>Bay</location></geography></site>")) + "</divesite><profiledata><repetitiongroup id=\"r1\">" +
                string.Concat(sites.Select((site, i) => $"<dive id=\"d{i}\"><informationbeforedive><link ref=\"s{i}\"/><divenumber>{i + 1}</divenumber>" +
                    $"<datetime>2024-01-0{i + 1}T09:00:00</datetime></informationbeforedive><samples><waypoint><depth>{10 + 5 * i}</depth><divetime>10</divetime></waypoint></samples>" +
                    $"<informationafterdive><greatestdepth>{10 + 5 * i}</greatestdepth><diveduration>{3000 - 600 * i}</diveduration></informationafterdive></dive>")) +
                "</repetitiongroup></profiledata></uddf>";
            // Each part the splitter yields is stored as its own "uddf" log under the same file
            // name.
            foreach (var part in Assets.QuabeRix.Modules.UDDF.UDDFFormatting.UDDFFormatSplitter.Split(uddf))
                dataService.UpsertLogData("uddf", part, "dives.uddf");
            var cache = new LocalCache(dataService);
            // Frames are pumped until the load task reports completion, so the cache is fully
            // loaded on return; the loop has no frame limit.
            var load = cache.LoadAllDivesAsync();
            while (!load.IsCompleted) EngineLoop.RunFrame();
            return cache;
        }

        /// <summary>The desktop dive list as DesktopPlatformUiController starts it, its column component on the scene's object.</summary>
        private static DesktopDiveList NewDesktopDiveList(ILocalCache cache)
        {
            var list = new GameObject("DiveList").AddComponent<DesktopDiveList>();
            // The column component goes onto the list's own column object before Initialize, where
            // the scene would have it.
            list.ColumnComponentGameObject.AddComponent<DiveListColumnComponent>();
            var computers = new QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputerService(new SQLiteConnectionReference(Path.Combine(_root, "dive_data.db")), 2u);
            // SelectionState.Instance is a process-wide singleton, so selections made through this
            // list persist between tests unless cleared.
            list.Initialize(cache, computers, SelectionState.Instance, new DiveSiteRepository(new DiveSiteDB(Path.Combine(_root, "sites.db"))));
            return list;
        }

        /// <summary>
        /// Element 0 of each row's data is the dive number, read in the table's current display
        /// order.
        /// </summary>
        private static string[] RowNumbers(DesktopDiveList list) => list.Table.data.Select(d => d.elements[0]).ToArray();

        private static void Click(Component root, string path)
        {
            EngineLoop.RunFrame();  // the redrawn table replaces its rows at the end of the frame
            root.transform.Find(path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        }

        [Fact]
        public void DiveList_SortsByTheClickedColumnSelectsWithCtrlAndArrowsAndKeepsTheSortOverARestart()
        {
            var cache = NewLogbook("Reef", "Wreck", "Cave");
            // Clears any selection left in the shared singleton by an earlier test.
            SelectionState.Instance.ClearSelectedDives();
            var list = NewDesktopDiveList(cache);

            // Depths 10, 15 and 20 m for dives 1..3 give 3, 2, 1 on the first click; the second
            // click on the same header reverses the order.
            Click(list.Table, "Header/Column5");  // max depth: deepest first, then shallowest first
            Assert.Equal(new[] { "3", "2", "1" }, RowNumbers(list));
            Click(list.Table, "Header/Column5");
            Assert.Equal(new[] { "1", "2", "3" }, RowNumbers(list));
            // Durations of 50, 40 and 30 minutes put dives 1, 2, 3 longest first.
            Click(list.Table, "Header/Column6");  // duration: longest first
            Assert.Equal(new[] { "1", "2", "3" }, RowNumbers(list));
            // The site names Wreck, Reef, Cave are in Z to A order, giving dives 2, 1, 3.
            Click(list.Table, "Header/Column4");  // location: Wreck, Reef, Cave
            Assert.Equal(new[] { "2", "1", "3" }, RowNumbers(list));

            // Row objects are named "Row" plus the row's uid, so these ids, in display order,
            // address the rows.
            var ids = list.Table.data.Select(d => d.uid).ToArray();
            Click(list.Table, "Rows/Row" + ids[0]);
            Input.HeldKeys.Add(KeyCode.LeftControl);
            // With Ctrl held, ids[1] and ids[2] are added, and the second click on ids[1] removes
            // it again. That leaves ids[0] and ids[2].
            foreach (var id in new[] { ids[1], ids[2], ids[1] }) Click(list.Table, "Rows/Row" + id);
            Input.HeldKeys.Clear();
            Assert.Equal(new[] { ids[0], ids[2] }, SelectionState.Instance.SelectedDives);
            // The last row clicked was ids[1], and one row up from it in display order is ids[0].
            // The Up key therefore collapses the selection to ids[0]. The handler is called
            // directly, with the key only present in KeysDown for that call.
            Input.KeysDown.Add(KeyCode.UpArrow);
            list.TableOnUpdateSelected(null);
            Input.KeysDown.Clear();
            Assert.Equal(new[] { ids[0] }, SelectionState.Instance.SelectedDives);
            // One frame lets the redrawn rows replace the old ones before the Selected marker is
            // read.
            EngineLoop.RunFrame();
            Assert.Equal("*", list.Table.transform.Find("Rows/Row" + ids[0] + "/Selected").GetComponent<UnityEngine.UI.Text>().text);

            // A restart: the settings are read again from the stored preferences.
            typeof(Settings).GetField("_sortSetting", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // Assigning the property to itself still runs its setter, which the restart relies on.
            Application.DataRoot = Application.DataRoot;
            var restarted = NewDesktopDiveList(cache);
            // The fresh list comes up in the location order set before the restart, with column
            // 4's header still carrying the direction marker.
            Assert.Equal(new[] { "2", "1", "3" }, RowNumbers(restarted));
            Assert.EndsWith("▴", restarted.Table.columns[4].headerValue);
        }

        [Fact]
        public void CardFeedSort_EachChoiceOrdersTheFeedAsItsNameSays()
        {
            // Dive numbers are strings, compared here as "1".."3". Dates ascend with the number,
            // and durations fall from 50 to 30 minutes.
            var dives = NewLogbook("Reef", "Wreck", "Cave").GetDiveLogList(null);
            string[] Order(CalraTo.SettingDefinitions.SORT_SETTINGS sort) =>
                Assets.QuabeRix.Modules.CardFeedDiveLogs.DiveLogListSorting.Sort(dives, sort).Select(d => d.DiveLogDetails.DiveNumber.Value).ToArray();

            Assert.Equal(new[] { "3", "2", "1" }, Order(CalraTo.SettingDefinitions.SORT_SETTINGS.NEWEST_FIRST));
            Assert.Equal(new[] { "1", "2", "3" }, Order(CalraTo.SettingDefinitions.SORT_SETTINGS.OLDEST_FIRST));
            Assert.Equal(new[] { "3", "2", "1" }, Order(CalraTo.SettingDefinitions.SORT_SETTINGS.DIVE_NUMBER_HIGHEST_FIRST));
            Assert.Equal(new[] { "1", "2", "3" }, Order(CalraTo.SettingDefinitions.SORT_SETTINGS.LENGTH_LONGEST_FIRST));
            // SORT_SITE1 gives Cave, Reef, Wreck (A to Z); SORT_SITE2 gives Wreck, Reef, Cave (Z
            // to A).
            Assert.Equal(new[] { "3", "1", "2" }, Order(CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_SITE1));
            Assert.Equal(new[] { "2", "1", "3" }, Order(CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_SITE2));
        }

        [Fact]
        public void MobileShell_TheTabsSwitchWindows_FromTheAppsStart()
        {
            // Both app runs below share this folder, so the second run starts from whatever the
            // first left there.
            var data = Path.Combine(Path.GetTempPath(), "mobile-shell-" + Guid.NewGuid().ToString("N"));
            // Appending a tab index and "/Button" addresses that tab's button, for example
            // NavigationWidgets1/Button for the stats tab.
            const string tabs = "click Main/HomeNavigationController/NavigationWidgets";

            // The back key (Escape) at the feed, then the stats tab and the feed's tab again.
            var stats = AppTests.RunApp("--mobile", data, "frames 200", "key Escape", "frames 5", tabs + "1/Button", "frames 20", "tree", tabs + "0/Button", "frames 20", "tree")
                .Split("\nInternetVerifier\n").Skip(1).ToArray();
            Assert.Contains("FAB_Frame_Mobile_Root_LogStats", stats[0]);
            // The fixed frames stay: the feed is back in its container, the notifications' frame is there.
            Assert.Contains("FAB_Frame_Mobile_Root_TabletDualColumn", stats[1]);
            Assert.Contains("FAB_Frame_Mobile_Root_DiveFeed", stats[1]);
            Assert.Contains("FAB_NotificationController_Desktop", stats[1]);

            var settings = "click FAB_Frame_Mobile_Root_More (Instantiated)/SettingsButton";
            // Opens stats, tab 3 and More (tab 4), then Settings from More; then dumps after
            // Settings, the feed tab, More and Settings again.
            var more = AppTests.RunApp("--mobile", data, "frames 200", tabs + "1/Button", "frames 20", tabs + "3/Button", "frames 20", tabs + "4/Button", "frames 20",
                settings, "frames 20", "tree", tabs + "0/Button", "frames 20", "tree", tabs + "4/Button", "frames 20", "tree", settings, "frames 20", "tree");
            // Checked over the whole output, including the log between dumps, not just the trees.
            Assert.DoesNotContain("Exception", more);
            Assert.Contains("MetricToggle [x]", more);
            // The tabs left are closed: gone from the screen; the feed's tab closes the Settings opened from More.
            var moreTrees = more.Split("\nInternetVerifier\n").Skip(1).ToArray();
            // The first dump is taken with Settings open: the stats frame and the profile-status
            // overlay opened earlier are no longer in the tree.
            Assert.DoesNotContain("FAB_Frame_Mobile_Root_LogStats", moreTrees[0]);
            Assert.DoesNotContain("FAB_Frame_Desktop_OverlayPanel_ProfileStatus", moreTrees[0]);
            Assert.DoesNotContain("FAB_Frame_Mobile_Root_Settings", moreTrees[1]);
            Assert.Contains("FAB_Frame_Mobile_Root_DiveFeed", moreTrees[1]);
            Assert.Contains("FAB_Frame_Mobile_Root_More", moreTrees[2]);
            Assert.Contains("MetricToggle [x]", moreTrees[3]);
        }

        /// <summary>A data folder whose local account "diver one" is made through the landing screen and holds one UDDF dive a day
        /// from 2024-01-01 for each greatest depth given; gives the folder and the dives' ids.</summary>
        private static (string data, string[] ids) DesktopAccountWithDives(params string[] depths)
        {
            // One UDDF document per depth, dated 2024-01-0{i+1}. Each has three samples: 5 m at 10
            // s, the given depth at 20 s and 3 m at 30 s, with a 2400 s duration. The single-digit
            // day again limits this to nine dives.
            return AppTests.DesktopAccountWithLogs("uddf", depths.Select((depth, i) => "<?xml version=\"1.0\" encoding=\"utf-8\"?><uddf xmlns=\"http://www.streit.cc/uddf/3.2/\" version=\"3.2.3\">" +
                $"<profiledata><repetitiongroup id=\"r1\"><dive id=\"d{i}\"><informationbeforedive><datetime>2024-01-0{i + 1}T10:00:00</datetime></informationbeforedive><samples>" +
                $"<waypoint><depth>5</depth><divetime>10</divetime></waypoint><waypoint><depth>{depth}</depth><divetime>20</divetime></waypoint>" +
                $"<waypoint><depth>3</depth><divetime>30</divetime></waypoint></samples><informationafterdive><greatestdepth>{depth}</greatestdepth>" +
                "<diveduration>2400</diveduration></informationafterdive></dive></repetitiongroup></profiledata></uddf>").ToArray());
        }

        [Fact]
        public void DesktopApp_ClickingADiveRowShowsItInTheDetailsAndGraphPanels()
        {
            var (data, ids) = DesktopAccountWithDives("30.5");
            // Roughly 300 frames let the desktop app load the account's dives before the row is
            // clicked; the tree is dumped after the panels update.
            var shown = AppTests.RunApp("--desktop", data, "frames 300", "click Main/_desktopDiveList/Table/Rows/Row" + ids[0], "frames 100", "tree");
            Assert.Contains("_maxDepthValue: <color=#E8E8E8>30.5", shown);
            Assert.Contains("LabelPrefab: Depth [m]", shown);
            Assert.DoesNotContain("Exception", shown);
        }

        [Fact]
        public void DesktopApp_TypingADivesBuddyStoresItWhenTheFieldLosesFocus()
        {
            var (data, ids) = DesktopAccountWithDives("30.5");
            var row = "click Main/_desktopDiveList/Table/Rows/Row" + ids[0];
            // The first run only types; the second run, on the same folder, reads the value back,
            // which proves it was stored and not just shown.
            AppTests.RunApp("--desktop", data, "frames 300", row, "frames 50", "type Main/_diveDisplayPanelController/DiveSummaryPanel/_buddyInputField Jane Doe", "frames 50");

            var again = AppTests.RunApp("--desktop", data, "frames 300", row, "frames 50", "tree");
            Assert.Contains("_buddyInputField: Jane Doe", again);
        }

        [Fact]
        public void DesktopApp_ShiftClickingADiveRowSelectsTheRangeFromTheLastClicked()
        {
            // Dates ascend with the depths, so the newest-first table shows ids[2], ids[1], ids[0]
            // from the top.
            var (data, ids) = DesktopAccountWithDives("10", "20", "30");
            const string rows = "Main/_desktopDiveList/Table/Rows/Row";
            var shown = AppTests.RunApp("--desktop", data, "frames 300", "click " + rows + ids[0], "hold LeftShift", "click " + rows + ids[2], "release LeftShift", "frames 20", "tree",
                "click " + rows + ids[2], "key DownArrow", "key LeftShift+End", "frames 5", "tree", "key Home", "frames 5", "tree");
            // The rows selected in each tree (newest first): the range; after a click on the first, DownArrow and Shift+End the second
            // to the last; Home the first.
            var selected = shown.Split("\nInternetVerifier\n").Skip(1).Select(tree => System.Text.RegularExpressions.Regex.Matches(tree, @"Row(\S+) \[button\]\n\s*Selected: \*")
                .Select(m => m.Groups[1].Value).ToArray()).ToArray();
            // The Shift-click range lists all three, newest first. After clicking ids[2] at the
            // top, Down moves to ids[1], and Shift+End extends to ids[0]. Home leaves only ids[2].
            Assert.Equal(new[] { ids.Reverse().ToArray(), new[] { ids[1], ids[0] }, new[] { ids[2] } }, selected);
        }

        [Fact]
        public void DesktopShell_HeaderButtonsOpenOneMenuAtATime()
        {
            var header = new GameObject("HeaderMenu").AddComponent<HeaderMenu>();
            // Views 0..6 are passed to Initialize in the order named below, so views[5] is
            // Settings and views[3] Accounts.
            var views = Enumerable.Range(0, 7).Select(i => new GameObject("Menu" + i).AddComponent<BasicMenuView>()).ToArray();
            // File, Profile, Connect, Accounts, Layout, Settings, About
            header.Initialize(views[0], views[1], views[2], views[3], views[4], views[5], views[6]);
            Assert.All(views, v => Assert.False(v.IsOpen()));

            header.FileButton.Button.onClick.Invoke();
            Assert.True(views[0].IsOpen());
            Assert.True(header.OverlayClosePanel.gameObject.activeSelf);

            // Opening a second menu closes the first, so no more than one of the seven views is
            // ever open.
            header.SettingsButton.Button.onClick.Invoke();
            Assert.True(views[5].IsOpen());
            Assert.False(views[0].IsOpen());

            header.AccountManager.Button.onClick.Invoke();
            Assert.True(views[3].IsOpen());
            // One click on the shared overlay panel closes every view and hides the panel itself.
            header.OverlayClosePanel.onClick.Invoke();
            Assert.All(views, v => Assert.False(v.IsOpen()));
            Assert.False(header.OverlayClosePanel.gameObject.activeSelf);
        }

        [Fact]
        public void ControlBar_EscapeWithAMenuOpenClosesOnlyTheMenu_TheNextEscapeLeaves()
        {
            var bar = new GameObject("ControlBar").AddComponent<TELBETEC_ControlBarForTextButtons>();
            // The button array is set before Init, the one control button index 0 refers to.
            SetField(bar, bar.GetType(), "_controlButtons", new[] { new GameObject("Button0").AddComponent<TELBETEC_ControlBarTextButton>() });
            // The back button child already exists under the bar; only its Image is added here.
            bar.transform.Find("_backButton").gameObject.AddComponent<UnityEngine.UI.Image>();
            var menu = new GameObject("Menu");
            menu.transform.SetParent(bar.transform, false);
            // The scale animator goes onto the menu before the overlay component that is
            // registered as the controller's only menu overlay.
            menu.AddComponent<TELBETEC_ScaleAnimator>();
            SetField(bar.GetComponentInChildren<TELBETEC_OverlayController>(), typeof(TELBETEC_OverlayController), "_menuOverlays", new[] { menu.AddComponent<TELBETEC_MenuOverlay>() });
            int exits = 0, passedOn = 0;
            Action passOn = () => passedOn++;
            TELBETEC_OverlayController.OverlayControllerBackButtonPressed += passOn;
            bar.Init(new string[0]);
            bar.SetExitAction(() => exits++);
            // Button 0 pressed opens the menu that the first Escape must close.
            bar.TextButtonPressed(0, true);
            // Press, frame, release, frame: the key is down for exactly one frame, then up for the
            // next.
            void Escape() { Input.Press(KeyCode.Escape); EngineLoop.RunFrame(); Input.Release(KeyCode.Escape); EngineLoop.RunFrame(); }

            Escape();
            Assert.False(menu.activeSelf);
            Assert.Equal((0, 0), (exits, passedOn));
            Escape();
            // The counter is removed before the last assertion, so a failure there does not leave
            // it on the static event.
            TELBETEC_OverlayController.OverlayControllerBackButtonPressed -= passOn;
            Assert.Equal((1, 0), (exits, passedOn));
        }

        [Fact]
        public void Autocomplete_IndexSuggestsEarlierValuesByPrefix()
        {
            var lucene = new LuceneIntegrationController();
            lucene.OpenWriter(createIndex: true);
            var when = new DateTime(2024, 5, 1, 10, 0, 0);
            // All three documents share one date; Site3 is edited a day later.
            lucene.AddOrUpdateDocument(new DocumentModel { Id = "Site1", FieldName = "Site", Value = "Blue Hole", LastEditedDateTime = when, DiveDate = when });
            lucene.AddOrUpdateDocument(new DocumentModel { Id = "Site2", FieldName = "Site", Value = "Coral Garden", LastEditedDateTime = when, DiveDate = when });
            // A dive without the field gives no document; the index build goes on.
            lucene.AddOrUpdateDocument(null);
            lucene.AddOrUpdateDocument(new DocumentModel { Id = "Site3", FieldName = "Site", Value = "Blue Lagoon", LastEditedDateTime = when.AddDays(1), DiveDate = when });
            lucene.CloseWriter();

            // The lowercase "blu" matches the capitalised values; "Coral Garden" has no matching
            // prefix.
            var suggestions = lucene.PerformSearch("Site", "blu", 100, 5);

            // Compared as sets, so the order of the suggestions does not matter.
            Assert.Equal(new HashSet<string> { "Blue Hole", "Blue Lagoon" }, new HashSet<string>(suggestions));
            // Text holding query-syntax characters is searched as typed.
            Assert.Equal(new HashSet<string> { "Blue Hole", "Blue Lagoon" }, new HashSet<string>(lucene.PerformSearch("Site", "blue (", 100, 5)));
        }
    
        [Fact]
        public void FilterDialog_NarrowsTheOptionsByTextAndConfirmsThePick()
        {
            // Points resource lookups at the Resources folder beside the test binaries before the
            // dialog is shown.
            Application.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
            var template = new GameObject("OptionTemplate");
            template.AddComponent<UnityEngine.UI.Button>();
            var cellTemplate = template.AddComponent<EnhancedScrollerCellView>();
            string picked = null;

            var dialog = FilterDialogue.Show("Dive site", new[] { "Blue Hole", "Coral Garden", "Blue Lagoon" }, cellTemplate,
                (view, option) => view.name = option, option => picked = option);
            // Upper-case "LAG" still finds "Blue Lagoon", and no second cell is left.
            dialog.GetComponentInChildren<UnityEngine.UI.InputField>(true).text = "LAG";
            var scroller = dialog.GetComponentInChildren<EnhancedScroller>(true);
            var only = scroller.GetCellViewAtDataIndex(0);
            Assert.Equal("Blue Lagoon", only.name);
            Assert.Null(scroller.GetCellViewAtDataIndex(1));

            // Picking a cell alone does not fire the callback; OK confirms the pick.
            only.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            dialog.transform.Find("ButtonArea/OkButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal("Blue Lagoon", picked);
        }

        [Fact]
        public void Notifications_ShowTheCallersTextAndGoAwayWhenClicked()
        {
            // The notification prefab as the scene holds it: a mover and a label/value view with its border line.
            var prefab = new GameObject("NotiPrefab");
            prefab.AddComponent<NotiMover>();
            var view = new GameObject("View");
            view.transform.SetParent(prefab.transform, false);
            var labelView = view.AddComponent<SelectViewLabelValue>();
            // The field is declared on the base LabelValueWidget, so it is looked up on that type,
            // not on the view's own type.
            SetField(labelView, typeof(LabelValueWidget), "_disableOnEmptyValue", false);
            new GameObject("LeftBorderLine").transform.SetParent(view.transform, false);
            view.transform.Find("LeftBorderLine").gameObject.AddComponent<UnityEngine.UI.Image>();
            // The template is kept inactive so it never shows itself.
            prefab.SetActive(false);

            var controller = new GameObject("Notifications").AddComponent<NotificationController>();
            // The prefab is set before Init.
            SetField(controller, typeof(NotificationController), "_notiPrefab", prefab);
            controller.Init();

            var notification = controller.Show("3 dives downloaded");
            Assert.Equal("3 dives downloaded", notification.View.Label.text);
            Assert.True(notification.GameObject.activeSelf);

            notification.OnClick();
            // Waits up to 600 frames for the notice to slide out, rather than for a fixed frame
            // count.
            EngineLoop.RunUntil(() => !notification.GameObject.activeSelf, 60 * 10);
            Assert.False(notification.GameObject.activeSelf);

            // clicked twice while it slides out: the next notice, shown in its place, stays with its own text
            var twice = controller.Show("Sync complete");
            twice.OnClick();
            EngineLoop.RunFrames(30);
            // The second click comes 30 frames into the slide-out started by the first.
            twice.OnClick();
            EngineLoop.RunUntil(() => !twice.GameObject.activeSelf, 60 * 10);
            var next = controller.Show("2 dives downloaded");
            EngineLoop.RunFrames(60);
            // Sixty frames after showing, the new notice must still be active with its own text.
            Assert.True(next.GameObject.activeSelf);
            Assert.Equal("2 dives downloaded", next.View.Label.text);
        }

        /// <summary>
        /// Looks the field up on the given type, not the target's runtime type, so fields declared
        /// on a base class are reachable. An unknown name makes GetField return null and the call
        /// throw.
        /// </summary>
        private static void SetField(object target, Type type, string name, object value)
        {
            type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
