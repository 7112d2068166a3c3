using System.Diagnostics;
using System.IO;
using System.Linq;
using I2.Loc;
using IngameDebugConsole;
using MaterialUI;
using QuabeRix.App.Support;
using QuabeRix.Modules.SWCConsole;
using QuabeRix.Modules.SWCConsole.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The jobs whose classes reach Main (Settings' analytics, the console commands), and the helpers that start the app.
    /// </summary>
    public partial class AppTests
    {
        [Fact]
        public void ConsoleCommands_RunByName()
        {
            PlayerPrefs.SetString("I2 Language", "German");
            Assert.True(DebugLogConsole.ExecuteCommand("clearlanguage"));
            Assert.False(PlayerPrefs.HasKey("I2 Language"));

            PlayerPrefs.SetInt("LengthUnits", 1);
            Assert.True(DebugLogConsole.ExecuteCommand("wipesettings"));
            Assert.False(PlayerPrefs.HasKey("LengthUnits"));

            var hidden = new GameObject("HiddenPanel");
            hidden.SetActive(false);
            Assert.True(DebugLogConsole.ExecuteCommand("ogo HiddenPanel"));
            Assert.True(hidden.activeSelf);
        }

        [Fact]
        public void SupportCommandsView_ListsTheCommandsOnlyWhenUnlocked()
        {
            DeveloperMenu.MCPLevel = 0;
            Assert.Empty(SWConsoleFunctions.CollectCommands());

            File.WriteAllText(Path.Combine(Application.persistentDataPath, DeveloperMenu.UNLOCK_FILE_NAME), "");
            var commands = SWConsoleFunctions.CollectCommands();

            Assert.Contains(commands, c => c.Command == "expireuser");
        }

        [Fact]
        public void ContactUs_OpensTheContactPageWithTheDeviceDetails_OrSaysTheNetworkIsMissing()
        {
            // The About panel's own contact button.
            Application.ResourcesRoot = Path.Combine(System.AppContext.BaseDirectory, "Resources");
            var button = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("FAB_Frame_Desktop_Overlay_About"))).transform.Find("ContactUs").GetComponent<Button>();

            Application.internetReachability = NetworkReachability.NotReachable;
            button.onClick.Invoke();
            Assert.Equal(ScriptLocalization.profile.no_network_detected,
                Object.FindObjectOfType<DialogAlert>().titleSection.text.text);
            Assert.False(Logged("contact/?additional-information="));

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            button.onClick.Invoke();
            Assert.True(Logged("contact/?additional-information=Device%20Model-"));
            Assert.True(Logged("Tordefen%20DeviceId-" + Settings.DeviceUniqueIdentifier));
        }

        internal const string Landing = "FAB_Frame_Desktop_OverlayPanel_Right(Clone)/FrameDisplay/_gameObject/";

        /// <summary>The typed lines that make the local account "diver one" on the landing panel of a fresh data folder (README's example).</summary>
        internal static readonly string[] NewLocalAccount =
        {
            "frames 200", "click " + Landing + "FAB_Desktop_NoUser (Instantiated)/_createLocalAccountButton",
            "type \"" + Landing + "FAB_Frame_Desktop_RegisterUserPanel (Instantiated)/_usernameInputField\" diver one",
            "click " + Landing + "FAB_Frame_Desktop_RegisterUserPanel (Instantiated)/_createAccountButton", "frames 100",
        };

        /// <summary>A desktop data folder whose local account "diver one" is made through the landing panel and holds these logs
        /// as the app stores them (log data of that format); gives the folder and the dives' ids.</summary>
        internal static (string data, string[] ids) DesktopAccountWithLogs(string format, params string[] logs)
        {
            var data = Path.Combine(Path.GetTempPath(), "desktop-" + System.Guid.NewGuid().ToString("N"));
            RunApp("--desktop", data, NewLocalAccount);
            var dataService = new Assets.Scripts.Persistence.LocalCache.DataService(Path.Combine(data, "persistent", "users", "diver one", "dive_data.db"));
            dataService.UpdateDbToMinVersion();
            var ids = logs.Select((log, i) => dataService.UpsertLogData(format, System.Text.Encoding.UTF8.GetBytes(log), "dive" + i + "." + format)).ToArray();
            dataService.CloseConnection();
            return (data, ids);
        }

        /// <summary>Starts the app through AppHost, as README says, feeding it stdin; gives what it printed.</summary>
        internal static string RunApp(string platform, string dataFolder, params string[] lines)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            foreach (var arg in new[] { Path.Combine(System.AppContext.BaseDirectory, "AppHost.dll"), platform, "--data", dataFolder }) start.ArgumentList.Add(arg);
            using var app = Process.Start(start);
            var error = app.StandardError.ReadToEndAsync();
            foreach (var line in lines) app.StandardInput.WriteLine(line);
            app.StandardInput.WriteLine("quit");
            // The app may refuse to quit (it asks first); the end of its input ends it then.
            app.StandardInput.Close();
            var output = app.StandardOutput.ReadToEndAsync();
            // A run that hangs ends the test, not the whole test run.
            if (!app.WaitForExit(300_000)) app.Kill(true);
            return output.Result + error.Result;
        }

        [Fact]
        public void AppStart_ReachesTheLastActiveUser_OnDesktopAndMobile_FreshAndAgain()
        {
            var data = Path.Combine(Path.GetTempPath(), "apphost-" + System.Guid.NewGuid().ToString("N"));
            // a name shorter than five characters is refused on the register panel before "diver one" is taken
            var register = "\"" + Landing + "FAB_Frame_Desktop_RegisterUserPanel (Instantiated)/";
            var first = RunApp("--desktop", data, NewLocalAccount.Take(2).Concat(new[] { "type " + register + "_usernameInputField\" Bob",
                "click " + register + "_createAccountButton\"", "tree" }).Concat(NewLocalAccount.Skip(2)).Append("tree").ToArray());
            Assert.Contains("TextLine: " + string.Format(ScriptLocalization.validation.f_minimum_number_of_chars, 5), first);
            // once the account is made, the landing panel and the blocker behind it are gone
            var made = first.Substring(first.LastIndexOf("\nInternetVerifier\n"));
            Assert.DoesNotContain("FAB_Desktop_NoUser", made);
            Assert.DoesNotContain("FAB_Frame_Root_Desktop_Empty", made);
            Assert.Contains("StartLastActiveUser", first);
            Assert.DoesNotContain("Exception", first);
            Assert.Equal("diver one", File.ReadAllText(Path.Combine(data, "persistent", "users", "active_account")));

            var again = RunApp("--desktop", data, "frames 200", "tree");
            Assert.Contains("StartLastActiveUser", again);
            Assert.DoesNotContain("Exception", again);
            Assert.DoesNotContain("FAB_Desktop_NoUser", again);
            Assert.Contains("Dive num hash", again);

            foreach (var run in new[] { RunApp("--mobile", data + "-mobile", "frames 200", "tree"), RunApp("--mobile", data + "-mobile", "frames 200") })
            {
                Assert.Contains("StartLastActiveUser", run);
                Assert.DoesNotContain("Exception", run);
            }
        }
    }
}
