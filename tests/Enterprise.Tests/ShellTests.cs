/*
 * These tests drive the desktop and mobile shell by typed command lines and check the printed
 * object trees, settings files and output. NewAccountWithDives builds a data folder whose logbook
 * holds one generated dive per site. Each test passes that folder to one or more AppTests.RunApp
 * runs. Tests that run the app twice on one folder check what survived a restart. Trees splits one
 * run's output into the trees printed by each "tree" command, and Rows counts the dive-list rows
 * in one of them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Persistence.LocalCache;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The shell's jobs (settings and language, filter, layout, mobile feed, in-app commands) from AppHost's typed lines.
    /// </summary>
    [Collection("Engine")]
    public class ShellTests
    {
        /// <summary>
        /// Path prefixes of the landing panel, settings overlay and radio-list dialog, joined with
        /// a child path to form click and type targets.
        /// </summary>
        const string Landing = "FAB_Frame_Desktop_OverlayPanel_Right(Clone)/FrameDisplay/_gameObject/";
        const string Settings = "FAB_Frame_Desktop_Overlay_Settings(Clone)/";
        const string Dialog = "DialogManager/DialogRadioList/";

        /// <summary>A data folder with a local account made on the landing panel; its logbook holds UDDF dives 1..n at
        /// these sites, dive n on day 2(n-1) of month n, 10 + 5n m deep.</summary>
        static string NewAccountWithDives(params string[] sites)
        {
            // Builds one UDDF file per site, where i is the zero-based index: dive number i + 1,
            // month "0" plus i + 1, day "2" plus i, and greatest depth 15 + 5i m, so three sites
            // give depths of 15, 20 and 25 m. The month stays two digits only while there are at
            // most nine sites.
            return AppTests.DesktopAccountWithLogs("uddf", sites.Select((site, i) => "<?xml version=\"1.0\" encoding=\"utf-8\"?><uddf xmlns=\"http://www.streit.cc/uddf/3.2/\" version=\"3.2.3\">" +
                    $"<divesite><site id=\"s{i}\"><name>{site}</name><geography><location>Bay</location></geography></site></divesite><profiledata><repetitiongroup id=\"r1\"><dive id=\"d{i}\"><informationbeforedive>" +
                    $"<link ref=\"s{i}\"/><divenumber>{i + 1}</divenumber><datetime>2024-0{i + 1}-2{i}T10:00:00</datetime></informationbeforedive><samples>" +
                    $"<waypoint><depth>3</depth><divetime>10</divetime></waypoint><waypoint><depth>{15 + 5 * i}</depth><divetime>600</divetime></waypoint></samples>" +
                    $"<informationafterdive><greatestdepth>{15 + 5 * i}</greatestdepth><diveduration>1800</diveduration></informationafterdive></dive></repetitiongroup></profiledata></uddf>").ToArray()).data;
        }

        /// <summary>The trees the run printed (each starts at the scene's first root).</summary>
        static string[] Trees(string output) => output.Split("\nInternetVerifier\n").Skip(1).ToArray();

        /// <summary>
        /// Counts lines that start with exactly eight spaces and then "Rowd" and a digit. That
        /// indentation is the dive-list row level, so deeper nodes with similar names are not
        /// counted.
        /// </summary>
        static int Rows(string tree) => Regex.Matches(tree, @"^        Rowd\d", RegexOptions.Multiline).Count;

        /// <summary>
        /// The first run makes the choices; the second run on the same folder shows which were
        /// persisted.
        /// </summary>
        [Fact]
        public void Settings_UnitsFormatsTextSizeAndLanguageChosenOnTheScreenAreKeptAndUsedAfterARestart()
        {
            var data = NewAccountWithDives("Reef");
            // The clicks set imperial depth, PSI, day-month-year dates and a 24-hour clock, then
            // choose option 2 in the text-size dialog and option 1 in the language dialog. Each
            // dialog choice is confirmed with the affirmative button.
            var chosen = AppTests.RunApp("--desktop", data, "frames 300", "click Main/HeaderMenu/SettingsButton/Button", "frames 10",
                "click " + Settings + "Depth/ImperialToggle", "click " + Settings + "Pressure/PSIToggle", "click " + Settings + "DateFormat/DMYToggle",
                "click " + Settings + "TimeFormat/Clock24HourToggle",
                "click " + Settings + "TextSize/_button", "click " + Dialog + "List/Option2", "click " + Dialog + "Buttons/AffirmativeButton",
                "click " + Settings + "Language/_button", "click " + Dialog + "List/Option1", "click " + Dialog + "Buttons/AffirmativeButton", "tree");
            // The German labels in the same run show the language applies without a restart.
            Assert.Contains("Depth: Tiefeneinheit", chosen);
            Assert.Contains("_label: Computersprache", chosen);

            // A fresh start on the same data folder must restore every toggle, the medium text
            // size and the language.
            var again = AppTests.RunApp("--desktop", data, "frames 300", "click Main/HeaderMenu/SettingsButton/Button", "frames 10", "tree");
            foreach (var on in new[] { "ImperialToggle [x]", "PSIToggle [x]", "DMYToggle [x]", "Clock24HourToggle [x]", "_textState: Medium", "Depth: Tiefeneinheit" })
                Assert.Contains(on, again);
            // The one dive, at index 0, is shown day first with a 24-hour time, which proves both
            // format choices are used.
            Assert.Contains("Cell1: 20/01/2024 10:00", again);
            // 15 m converted to feet is about 49.2, so the depth column uses the imperial unit.
            Assert.Contains("Cell5: 49.2 ft", again);
        }

        [Fact]
        public void Filter_TypedWordsNarrowTheDiveList_TextMatchingNothingEmptiesIt()
        {
            // Only "Blue Reef" and "Reef" contain "reef", and only "Blue Reef" contains both
            // "reef" and "blue".
            var data = NewAccountWithDives("Blue Reef", "Wreck", "Reef");
            // The trailing space separates the target path from the text typed into it.
            const string filter = "type Main/_desktopDiveList/Header/Filter/FilterInputField ";
            var trees = Trees(AppTests.RunApp("--desktop", data, "frames 300", filter + "reef", "frames 20", "tree",
                filter + "reef blue", "frames 20", "tree", filter + "zzz", "frames 20", "tree"));
            // Expected rows: 2 for "reef", 1 for "reef blue" (every word must match), and 0 for
            // "zzz".
            Assert.Equal(new[] { 2, 1, 0 }, trees.Select(Rows));
        }

        [Fact]
        public void Layout_SavedToAFileAndLoadedBackFromTheLayoutMenu()
        {
            var data = NewAccountWithDives("Reef");
            var file = Path.Combine(data, "mine.layout");
            const string menu = "click FAB_Frame_Desktop_Overlay_Layout(Clone)/";
            // The file path follows the save click as its own line and answers the save prompt.
            // Loading the fullscreen layout and then reloading the saved file gives two trees to
            // compare.
            var trees = Trees(AppTests.RunApp("--desktop", data, "frames 300", "click Main/HeaderMenu/LayoutButton/Button", menu + "_saveLayoutButton", file,
                "frames 20", menu + "_loadFullscreenLayoutButton", "tree", menu + "_loadLayoutButton", file, "frames 20", "tree"));
            // The file must exist before the load is judged, or the second tree would only show
            // the default layout.
            Assert.True(File.Exists(file));
            // The fullscreen layout hides the dive list but keeps the dive display panel.
            Assert.DoesNotContain("\n  _desktopDiveList\n", trees[0]);
            Assert.Contains("\n  _diveDisplayPanelController\n", trees[0]);
            // Loading the saved file brings the dive list back.
            Assert.Contains("\n  _desktopDiveList\n", trees[1]);
        }

        [Fact]
        public void MobileFeed_ShowsTheDivesAsCardsWithTheirGraphs_ACardOpensItsDetails()
        {
            var data = NewAccountWithDives("Reef", "Wreck", "Cave");
            // Path prefix of the dive feed inside the left column of the tablet dual-column root.
            const string feed = "click FAB_Frame_Mobile_Root_TabletDualColumn (Instantiated)/_tabletDualColumn/LeftColumn/FAB_Frame_Mobile_Root_DiveFeed (Instantiated)/";
            const string ok = "click DialogManager/DialogAlert/Buttons/AffirmativeButton";  // the new-app notice, then the delete question
            const string delete = "click FAB_Frame_Mobile_Root_TabletDualColumn (Instantiated)/_tabletDualColumn/RightColumn/FAB_Frame_Mobile_Root_DiveDetails (Instantiated)/DeleteButton";
            // Tree order: 0 is the start, 1 is card #2's details, 2 is sorted by site, 3 is sorted
            // by depth, 4 is small cards, 5 is after a cancelled delete, and 6 is after a
            // confirmed delete. The first "ok" closes the new-app notice before the first delete
            // question appears.
            var trees = Trees(AppTests.RunApp("--mobile", data, "frames 300", "tree", feed + "EnhancedScroller/m_Content/Template_DiveCard#2/MainButton", "frames 60", "tree",
                feed + "_sortOderType/Site", "frames 30", "tree", feed + "_sortOderType/Depth", "frames 30", "tree", feed + "_diveButtonTypeGroupController/Small", "frames 30", "tree",
                ok, delete, "frames 5", "click DialogManager/DialogAlert/Buttons/DismissiveButton", "frames 30", "tree", delete, "frames 5", ok, "frames 60", "tree"));
            // Every one of the three cards has a rendered graph image.
            Assert.Equal(3, Regex.Matches(trees[0], @"GraphImage \[image \d+x\d+\]").Count);
            Assert.DoesNotContain("NoGraphAvailable", trees[0]);
            Assert.Contains("DiveNumberText: 2", trees[0]);
            // Card #2 opened dive 2, whose greatest depth is 15 + 5 × 1 = 20 m.
            Assert.Contains("_maxDepthValue: <color=#E8E8E8>20.0<", trees[1]);
            Assert.Contains("_labels0: Model: ", trees[1]);
            // The cards in the order of the sort field chosen (site, then depth: shallowest first, as the stored direction says), then small;
            // the choices are stored for the next start.
            string[] Cards(string tree) => Regex.Matches(tree, @"DiveNumberText: (\d+)").Select(m => m.Groups[1].Value).ToArray();
            // By site the order is Wreck, Reef, Cave, which are dives 2, 1 and 3.
            Assert.Equal(new[] { "2", "1", "3" }, Cards(trees[2]));
            // By depth the order is 15, 20, 25 m, which are dives 1, 2 and 3.
            Assert.Equal(new[] { "1", "2", "3" }, Cards(trees[3]));
            // All three cards are redrawn with the small template, whose name is matched as it
            // stands.
            Assert.Equal(3, Regex.Matches(trees[4], @"Tempalate_DiveCardSmall\n").Count);
            var prefs = File.ReadAllText(Path.Combine(data, "playerprefs.json"));
            // The sort choice and card size are written to the prefs file, so the next start
            // reuses them.
            Assert.Contains("\"SortSetting\": \"SORT_DEPTH2\"", prefs);
            Assert.Contains("\"DiveListType\": 1", prefs);
            // The shown dive is deleted from its details after the question; cancel keeps it.
            Assert.Equal(new[] { "1", "2", "3" }, Cards(trees[5]));
            // Dive 2, the one shown in the details column, is removed once the question is
            // confirmed.
            Assert.Equal(new[] { "1", "3" }, Cards(trees[6]));
        }

        [Fact]
        public void SupportCommands_OpenForAUserWhoseCloudStatusCarriesDeveloperOptions()
        {
            // A unique root keeps the cloud folder and the two app data folders apart from other
            // runs.
            var root = Path.Combine(Path.GetTempPath(), "shell-" + Guid.NewGuid().ToString("N"));
            // A local cloud server stores its files under root/cloud and is disposed when the test
            // ends.
            using var cloud = new CloudServer.LocalCloudServer(Path.Combine(root, "cloud"));
            cloud.Start();
            // The cloud status for this account carries developer options, which makes the
            // developer button work after login.
            File.WriteAllText(Path.Combine(root, "cloud", "dev_options.json"), "{\"dev@example.com\": \"MCPLevel:5\"}");
            // the latest release is this one: the update check at start says nothing, the About panel's button says it is up to date
            File.WriteAllText(Path.Combine(root, "cloud", "latest.json"), "{\"Version\": \"1.0.0\", \"Description\": \"Faster downloads\"}");
            const string about = "click FAB_Frame_Desktop_Overlay_About(Clone)/";
            const string register = Landing + "FAB_Frame_Desktop_RegisterUserPanel (Instantiated)/", login = Landing + "FAB_Frame_Desktop_ProfileUserLogin (Instantiated)/";
            const string ok = "click DialogManager/DialogAlert/Buttons/AffirmativeButton", commands = "FAB_Frame_Desktop_SupportCommands (Instantiated)/Commands/";
            // Points the app at the local server for the runs below.
            Environment.SetEnvironmentVariable(Assets.Scripts.Communication.Cloud.CloudEndpoints.SETTING_NAME, cloud.BaseUrl);
            try
            {
                // The first run, in its own "phone" folder, only registers the cloud account that
                // the second run signs in to.
                AppTests.RunApp("--desktop", Path.Combine(root, "phone"), "frames 200", "click " + Landing + "FAB_Desktop_NoUser (Instantiated)/_createCloudAccountButton",
                    $"type \"{register}_emailInputField\" dev@example.com", $"type \"{register}_passwordInputField\" Abcdef1!",
                    $"type \"{register}_passwordConfirmInputField\" Abcdef1!", "click " + register + "_agreeToPolicyToggle", "click " + register + "_createAccountButton", "frames 200");
                // The second run uses a separate folder, so the account exists only in the cloud.
                // The two "ok" clicks close alerts that interrupt the first login attempt before
                // it is retried. The developer command list is then filtered to "version" and its
                // command is run, and after that the About panel's two buttons are pressed, each
                // followed by a tree.
                var output = AppTests.RunApp("--desktop", Path.Combine(root, "desk"), "frames 200", $"click \"{Landing}FAB_Desktop_NoUser (Instantiated)/_signInButton\"",
                    $"click \"{Landing}FAB_Frame_Desktop_SignInChoice (Instantiated)/_loginAddAccountButton\"", $"type \"{login}EmailInputField\" dev@example.com",
                    $"type \"{login}PasswordInputField\" Abcdef1!", $"click \"{login}LogInButton\"", "frames 100", ok, "frames 100", ok, $"click \"{login}LogInButton\"",
                    "frames 300", "click Main/HeaderMenu/DeveloperButton", $"type \"{commands}FilterInputField\" version", $"click \"{commands}Scroller/CommandView/_selectButton\"", "frames 5",
                    "click Main/HeaderMenu/AboutButton/Button", "frames 20", about + "ContactUs", "frames 100", "tree", about + "CloudUpdate", "frames 100", "tree");
                // No click may miss its target object, so every step of the flow was reachable.
                Assert.DoesNotContain("no active object", output);
                Assert.Contains("Version: 1.0.0", output);
                // About: contact us opens only the contact page, the update button runs only the check
                var trees = Trees(output);
                // Exactly one URL is opened, and it is the contact page with its extra-information
                // query.
                Assert.Single(Regex.Matches(output, @"Application.OpenURL: \S*contact/\?additional-information="));
                // The update result is absent before the update button is pressed, so contact-us
                // did not run the check.
                Assert.DoesNotContain("Body: 1.0.0", trees[0]);
                Assert.Contains("Body: 1.0.0", trees[1]);
            }
            finally
            {
                // Cleared in finally so later tests in the "Engine" collection do not reach this
                // stopped server.
                Environment.SetEnvironmentVariable(Assets.Scripts.Communication.Cloud.CloudEndpoints.SETTING_NAME, null);
            }
        }

        [Fact]
        public void Commands_VerSharedbAndResetdbLeaveAWorkingEmptyLogbook()
        {
            var data = NewAccountWithDives("Reef", "Wreck");
            // The trees come before and after resetdb, so the row counts can be compared.
            var output = AppTests.RunApp("--desktop", data, "frames 300", "ver", "sharedb", "tree", "resetdb", "frames 60", "tree");
            Assert.Contains("Version: 1.0.0", output);
            // sharedb leaves exactly one copy of the dive database anywhere under
            // persistent/Shared.
            Assert.Single(Directory.GetFiles(Path.Combine(data, "persistent", "Shared"), "dive_data.db", SearchOption.AllDirectories));
            // The two dives are listed before the reset and none after.
            Assert.Equal(new[] { 2, 0 }, Trees(output).Select(Rows));
            Assert.DoesNotContain("Exception", output);

            // A restart must open the emptied logbook again without errors, so the reset was
            // persisted as a usable database.
            var again = AppTests.RunApp("--desktop", data, "frames 300", "tree");
            Assert.Equal(0, Rows(Trees(again).Single()));
            Assert.DoesNotContain("Exception", again);
        }
    }
}
