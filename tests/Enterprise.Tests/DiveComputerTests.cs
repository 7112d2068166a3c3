using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The dive computer jobs from the app's screens: AppHost's typed lines, the console daemon and the
    /// mock Perdix AI in its Bluetooth stand-in's devices file.
    /// </summary>
    [Collection("Engine")]
    public class DiveComputerTests
    {
        public DiveComputerTests()
        {
            // The mock computers' scripts are read from the working directory, as the app does.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        }

        private const string Landing = "FAB_Frame_Desktop_OverlayPanel_Right(Clone)/FrameDisplay/_gameObject/";
        private const string Window = "FAB_Desktop_DiveComputer_DualView (Instantiated)/Target/";
        private const string Panel = Window + "FAB_Desktop_Panel_DiveComputer (Instantiated)/";
        private const string More = Window + "FAB_Desktop_Panel_DCMore (Instantiated)/";
        private const string Scan = Window + "FAB_Desktop_Panel_AddComputer (Instantiated)/_discoveredDevicesList/_discoveredDeviceTemplate";
        private const string PinPrompt = "DialogManager/DialogPrompt/";
        private const string Queue = Window + "FAB_Desktop_Panel_DCQueue (Instantiated)/_sliders/_progressSlider0/";
        private const string Classic = "{ \"Id\": \"00:13:43:0A:1B:01\", \"Name\": \"Tordefen DC Classic\", \"ConnectionType\": 1, \"Pin\": \"0000\", \"Bonded\": false, \"SignalStrength\": -61, \"Protocols\": [1] }";

        // the mock Perdix AI, answering from its script
        private static string Perdix => "{ \"Id\": \"C4:7F:51:22:0B:06\", \"Name\": \"Perdix AI\", \"ConnectionType\": 2, \"Pin\": \"1234\", \"Bonded\": false, \"SignalStrength\": -55, \"Protocols\": [1], \"Script\": \""
            + Path.Combine(AppContext.BaseDirectory, "TestData", "MockDiveComputerScripts", "perdixai.json") + "\" }";

        // a classic computer, the mock Teric
        private static string Teric => "{ \"Id\": \"00:13:43:0A:1B:09\", \"Name\": \"Teric\", \"ConnectionType\": 1, \"Pin\": \"0000\", \"Bonded\": false, \"SignalStrength\": -60, \"Protocols\": [1], \"Script\": \""
            + Path.Combine(AppContext.BaseDirectory, "TestData", "MockDiveComputerScripts", "teric_dc.json") + "\" }";

        // a new local account, then the dive computer window
        private static readonly string[] NewAccountOpensTheWindow =
            AppTests.NewLocalAccount.Concat(new[] { "click Main/HeaderMenu/ConnectButton/Button", "frames 100" }).ToArray();

        // Add, the Perdix AI of the scan (the second row), its pin; then the new account's new-app notice closed
        private static readonly string[] AddThePerdix =
        {
            "click FAB_Desktop_Panel_DiveComputerList (Instantiated)/_addButton", "frames 120", "click " + Scan + "#2", "frames 120",
            "type " + PinPrompt + "FirstInputField 1234", "click " + PinPrompt + "Buttons/AffirmativeButton", "frames 500",
            "click DialogManager/DialogAlert/Buttons/AffirmativeButton",
        };

        // the app on a data folder of its own, the Bluetooth stand-in's devices file beside it (written on the first run)
        private static readonly string[] DownloadBoth =
        {
            "click " + Panel + "DownloadDivesButton", "frames 20", "click " + Window + "FAB_Frame_Desktop_DC_ManifestList (Instantiated)/_selectDivesButton",
            "frames 300", "tree", "click DialogManager/DialogCheckboxList/List/Option0", "click DialogManager/DialogCheckboxList/List/Option1",
            "click DialogManager/DialogCheckboxList/Buttons/AffirmativeButton", "frames 600",
        };

        // the same, the queue panel opened as the download starts
        private static readonly string[] DownloadBothQueueOpen = DownloadBoth.SkipLast(1).Append("click " + Panel + "_queueButton").ToArray();

        // On the phone, dives come into the logbook from the dive computer tab: the same window adds and downloads.
        [Fact]
        public void App_Mobile_TheDiveComputerTabDownloadsTheChosenDivesIntoTheFeed()
        {
            var output = RunApp("--mobile", NewData(), new[] { "frames 200", "click Main/HomeNavigationController/NavigationWidgets2/Button", "frames 60" },
                AddThePerdix, DownloadBoth, new[] { "click Main/HomeNavigationController/NavigationWidgets0/Button", "frames 100", "tree" });
            Assert.Contains("TotalDivesCount: Visible of <color=#E8E8E8>2</color> <color=#E8E8E8>2</color>", output);
        }

        private static string RunApp(string data, params string[][] lines) => RunApp("--desktop", data, lines);
        private static string RunApp(string platform, string data, params string[][] lines)
        {
            var devices = data + "-devices.json";
            if (!File.Exists(devices)) File.WriteAllText(devices, "[" + Classic + "," + Perdix + "]");
            Environment.SetEnvironmentVariable("SWC_BT_DEVICES", devices);
            try
            {
                return AppTests.RunApp(platform, data, lines.SelectMany(l => l).ToArray());
            }
            finally
            {
                Environment.SetEnvironmentVariable("SWC_BT_DEVICES", null);
            }
        }

        private static string NewData() => Path.Combine(Path.GetTempPath(), "dc-app-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public async Task App_Job1_TheScanListsTheDevices_AWrongPinIsRefused_TheRightOneAddsTheComputer()
        {
            var data = NewData();
            // a computer switched on while the wizard scans
            var late = Task.Run(async () =>
            {
                await Task.Delay(15000);
                File.WriteAllText(data + "-devices.json", "[" + Classic + "," + Perdix + "," + Classic.Replace("1B:01", "1B:02").Replace("Classic", "Late") + "]");
            });
            // the firmware list server takes the request and never answers: the computer is added all the same
            var silentFirmwareServer = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silentFirmwareServer.Start();
            Environment.SetEnvironmentVariable("SWC_FIRMWARE_URL", "http://127.0.0.1:" + ((System.Net.IPEndPoint)silentFirmwareServer.LocalEndpoint).Port + "/firmwareupdate.xml");
            string output;
            try
            {
                output = RunApp(data, NewAccountOpensTheWindow, new[] { "click FAB_Desktop_Panel_DiveComputerList (Instantiated)/_addButton", "frames 700", "tree",
                    "click " + Scan + "#2", "frames 120", "type " + PinPrompt + "FirstInputField 9999", "click " + PinPrompt + "Buttons/AffirmativeButton", "frames 500",
                    "click " + Scan + "#2", "frames 120", "type " + PinPrompt + "FirstInputField 1234", "click " + PinPrompt + "Buttons/AffirmativeButton", "frames 500", "tree" });
            }
            finally
            {
                Environment.SetEnvironmentVariable("SWC_FIRMWARE_URL", null);
                silentFirmwareServer.Stop();
            }
            await late;

            var scan = output.Substring(0, output.IndexOf("Pairing failed"));
            Assert.Contains("_diveComputerName: Perdix AI", scan);
            Assert.Contains("_diveComputerName: Tordefen DC Late", scan);
            // the wrong pin is refused with the app's notification; the right one pairs, connects and stores the computer
            Assert.Contains("Value: Pairing failed: Wrong pin", output);
            var added = output.Substring(output.LastIndexOf("FAB_Desktop_DiveComputer_DualView"));
            Assert.Contains("m_DiveComputerName: > Perdix AI", added);
            Assert.Contains("_mDeviceState: Connected", added);
            Assert.DoesNotContain("FAB_Desktop_Panel_AddComputer", added);
        }

        [Fact]
        public void App_Job2_ThePanelShowsTheComputer_AfterARestartTheLeOneConnectsItselfAndTheClassicOneOnConnect_AddWhileTheStartUpScanRuns_Forget()
        {
            var data = NewData();
            File.WriteAllText(data + "-devices.json", "[" + Teric + "," + Perdix + "]");
            var first = RunApp(data, NewAccountOpensTheWindow, AddThePerdix, DownloadBothQueueOpen, new[] { "click " + Queue + "CancelButton", "frames 2", "tree",
                "frames 600", "click " + Panel + "_moreButton", "frames 20", "tree", "click " + More + "_optionsPanel/_forget", "frames 60",
                "click FAB_Desktop_Panel_DiveComputerList (Instantiated)/_addButton", "frames 120", "click " + Scan + "#1", "frames 120",
                "type " + PinPrompt + "FirstInputField 0000", "click " + PinPrompt + "Buttons/AffirmativeButton", "frames 500", "tree" });
            // serial, model and firmware as the computer gave them
            Assert.Contains("_modelText: Perdix AI", first);
            Assert.Contains("_serialNumberText: Serial number: 10000007", first);
            Assert.Contains("_firmwareText: Firmware version: 94 English", first);
            Assert.Contains("_connectionText: Connected", first);
            // the queue's cancel at once leaves the running download alone; forget is refused while the computer is connected
            Assert.Contains("Text: Download dives (1)", first);
            Assert.Contains("Cell5: 18.5 m", first);
            Assert.DoesNotContain("Cell5: 24.2 m", first);
            Assert.Contains("not interactable: _forget", first);
            Assert.Matches("m_DiveComputerName: > Teric\\s+_mDeviceState: Connected", first);

            // a restart, the computers still paired (the Bluetooth stand-in keeps the bonds): the LE one connects by itself
            // (auto-connect is on for LE computers) with no pin asked, the classic one waits for Connect
            var again = RunApp(data, new[] { "frames 200", "click Main/HeaderMenu/ConnectButton/Button", "frames 500", "tree",
                "click FAB_Desktop_Panel_DiveComputerList (Instantiated)/_linkedDevicesList/_discoveredDeviceTemplate#2", "frames 20", "tree",
                "click " + Panel + "ConnectButton", "frames 500", "tree" }).Split("\nInternetVerifier\n");
            Assert.Matches("Perdix AI\\s+_mDeviceState: Connected", again[1]);
            Assert.DoesNotContain("Type in the pin", string.Concat(again));
            var classicPanel = again[2].Substring(again[2].IndexOf("Title: Teric"));
            Assert.Contains("ConnectButton [button]", classicPanel.Substring(0, classicPanel.IndexOf("FrameStack")));
            Assert.Matches("Teric\\s+_mDeviceState: Connected", again[3]);

            // Add while the start-up scan runs (the Perdix AI is stored, out of range): the list fills, no error alert;
            // then the classic one, the last connected, is forgotten: the other one stays
            File.WriteAllText(data + "-devices.json", "[" + Teric.Replace("\"Bonded\": false", "\"Bonded\": true") + "," + Classic + "]");
            var forgot = RunApp(data, new[] { "frames 60", "click Main/HeaderMenu/ConnectButton/Button", "frames 20",
                "click FAB_Desktop_Panel_DiveComputerList (Instantiated)/_addButton", "frames 120", "tree",
                "click " + Window + "FAB_Desktop_Panel_AddComputer (Instantiated)/_cancelButton", "frames 30", "click " + Panel + "_moreButton", "frames 20",
                "click " + More + "_optionsPanel/_forget", "frames 60", "tree" });
            Assert.Contains("_diveComputerName: Tordefen DC Classic", forgot);
            Assert.DoesNotContain("Title: Error", forgot);
            var window = forgot.Substring(forgot.LastIndexOf("FAB_Desktop_DiveComputer_DualView"));
            Assert.DoesNotMatch("m_DiveComputerName: .*Teric", window);
            Assert.Matches("m_DiveComputerName: .*Perdix AI", window);
        }

        [Fact]
        public void App_Job3_TheChosenDivesOfTheManifestAreDownloadedIntoTheDiveList()
        {
            var output = RunApp(NewData(), NewAccountOpensTheWindow, AddThePerdix, DownloadBothQueueOpen, new[] { "frames 2", "tree" },
                Enumerable.Repeat(new[] { "frames 2", "tree" }, 40).SelectMany(l => l).ToArray(), new[] { "frames 600", "tree" });

            // the queue panel shows the download with its count, and stays open while the second dive downloads
            Assert.Contains("Text: Download dives (2)", output);
            Assert.Contains("Text: Download dives (1)", output);

            Assert.Contains("Label: Dive number 63 08-04-2019 18.5m (2min)", output);
            var list = output.Substring(output.LastIndexOf("_desktopDiveList"));
            // depth and time from the logs the computer sent
            Assert.Matches("Cell0: 63\\s+Cell1: 2019-08-04 3:23 PM\\s+Cell2: Teric \\(D08F69C1\\)\\s+Cell3: \\S+\\s+Cell4: *\\s+Cell5: 18.5 m\\s+Cell6: 00:02:00", list);
            Assert.Contains("Cell5: 24.2 m", list);
        }

        [Fact]
        public void App_Job4_TheFirmwareListComesFromTheServer_TheNewFirmwareIsUploaded()
        {
            var folder = Directory.CreateDirectory(NewData() + "-firmware").FullName;
            var requests = new System.Collections.Concurrent.ConcurrentQueue<string>();
            using var server = new FirmwareServer.LocalFirmwareServer(folder) { Log = requests.Enqueue }.Start();
            File.WriteAllBytes(Path.Combine(folder, "perdix_ai_v95.aes"), new byte[9000]);
            // the list names another model's newer firmware first: the computer is offered its own model's
            File.WriteAllText(Path.Combine(folder, "firmwareupdate.xml"), "<firmwareupdates><firmware model=\"0C-0D\"><url>" + server.BaseUrl
                + "/perdix_v99.aes</url><version>99</version><language>English</language></firmware><firmware model=\"0D-0D\"><url>" + server.BaseUrl
                + "/perdix_ai_v95.aes</url><version>95</version><language>English</language></firmware></firmwareupdates>");
            Environment.SetEnvironmentVariable("SWC_FIRMWARE_URL", server.BaseUrl + "/firmwareupdate.xml");
            try
            {
                var output = RunApp(NewData(), NewAccountOpensTheWindow, AddThePerdix, new[] { "tree", "click " + Panel + "FirmwareButton", "frames 20",
                    "click " + Window + "FAB_Desktop_Panel_DCFirmwareUpdate (Instantiated)/FirmwareUpdateButton", "frames 20", "tree",
                    "click DialogManager/DialogAlert/Buttons/AffirmativeButton", "frames 300" });

                // version 95 of the list is newer than the computer's 94
                Assert.Contains("Text: " + I2.Loc.ScriptLocalization.update_firmware, output);
                Assert.Contains("Body: Update firmware with new version 95 Perdix AI", output);
                // the list, then the firmware it names, from the server
                var served = requests.Select(r => string.Join(" ", r.Split(' ').Take(3))).ToList();
                Assert.Equal("GET /firmwareupdate.xml 200", served.First());
                Assert.Equal("GET /perdix_ai_v95.aes 200", served.Last());
                // the upload ran (its transfer notification came and went) and the computer took it
                Assert.Contains("Releasing Transfer Notification", output);
                Assert.DoesNotContain("Label: Error", output);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SWC_FIRMWARE_URL", null);
            }
        }

        // The list names a firmware file the server has not got: the failed download is not sent to the computer.
        [Fact]
        public void App_Job4_AFirmwareThatFailsToDownloadIsNotUploaded()
        {
            var folder = Directory.CreateDirectory(NewData() + "-firmware").FullName;
            var requests = new System.Collections.Concurrent.ConcurrentQueue<string>();
            using var server = new FirmwareServer.LocalFirmwareServer(folder) { Log = requests.Enqueue }.Start();
            File.WriteAllText(Path.Combine(folder, "firmwareupdate.xml"), "<firmwareupdates><firmware model=\"0D-0D\"><url>" + server.BaseUrl
                + "/perdix_ai_v95.aes</url><version>95</version><language>English</language></firmware></firmwareupdates>");
            Environment.SetEnvironmentVariable("SWC_FIRMWARE_URL", server.BaseUrl + "/firmwareupdate.xml");
            try
            {
                var output = RunApp(NewData(), NewAccountOpensTheWindow, AddThePerdix, new[] { "click " + Panel + "FirmwareButton", "frames 20",
                    "click " + Window + "FAB_Desktop_Panel_DCFirmwareUpdate (Instantiated)/FirmwareUpdateButton", "frames 20",
                    "click DialogManager/DialogAlert/Buttons/AffirmativeButton", "frames 300" });

                Assert.Equal("GET /perdix_ai_v95.aes 404", string.Join(" ", requests.Last().Split(' ').Take(3)));
                // no empty firmware goes to the computer's upload
                Assert.DoesNotContain("DOWNLOAD_FIRMWARE failed", output);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SWC_FIRMWARE_URL", null);
            }
        }

        [Fact]
        public void App_Job5_TheStartupTextAndPictureAreSent_OptionsAndAboutOpen()
        {
            var data = NewData();
            var picture = new Texture2D(4, 3);
            File.WriteAllBytes(data + "-picture.png", picture.EncodeToPNG());
            const string customize = More + "_customPanelToggle/Body/_customizePanel/";
            const string dialog = "DialogManager/FAB_Modal_DiveComputer_StartupText(Clone)/";
            const string cropper = Window + "FAB_Frame_Desktop_ImageCropper (Instantiated)/";
            var output = RunApp(data, NewAccountOpensTheWindow, AddThePerdix, new[] { "click " + Panel + "_moreButton", "frames 20",
                "click " + customize + "_startupTextButton", "type " + dialog + "LineOneText Hello", "type " + dialog + "LineTwoText Diver",
                "click " + dialog + "ConfirmButton", "frames 200", "click " + customize + "_startupTextButton", "frames 10", "tree",
                "click " + customize + "_startupImageButton", "frames 10", "click " + cropper + "LoadImageButton", data + "-picture.png", "frames 20",
                "click " + cropper + "CaptureButton", "frames 600", "tree", "lockai", "frames 100",
                "click " + More + "_optionsPanel/_autoConnectToggle/_toggleSwitch", "frames 20", "tree" });

            // the text the computer took is kept: the dialog opens with it
            Assert.Matches("LineOneText: Hello\\s+LineTwoText: Diver", output);
            Assert.Contains("Releasing Transfer Notification", output);
            Assert.DoesNotContain("Label: Error", output);
            // lockai: the computer takes the AI-disable write
            Assert.DoesNotContain("Negative Response", output);
            // options and about
            Assert.Contains("_autoConnectToggle", output);
            Assert.Contains("_serialNumberText: Serial number: 10000007", output);
            // a tap on the auto-connect switch itself turns the row off
            var autoConnect = output.Substring(output.LastIndexOf("_autoConnectToggle"));
            Assert.StartsWith("_value: Off", autoConnect.Substring(autoConnect.IndexOf("_value: ")));
        }

        // A paired computer is kept as its identity line and read back on the next start, and the DiveCAN device list
        // gives the same line: the hex id and maker code come back as written (80 the gateway, 12 eighteen, maker A or 10).
        [Fact]
        public void PairedComputerReadsBackWithItsHexIdAndMakerCode()
        {
            var paired = new QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveComputer { Id = 0x80, ManufacturerId = 0x0A,
                SerialNumber = "D08F69C1", Description = "Teric", SoftwareVersion = "94", HardwareType = "0A-0A", FirmwareLanguage = "0",
                BluetoothID = "00:13:43:0A:1B:09", BluetoothProtocol = "Classic", FriendlyName = "Mine" };
            var read = new QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveComputer(paired.ToString());
            Assert.Equal((0x80, 0x0A, "Teric", "Mine"), (read.Id, read.ManufacturerId, read.Description, read.FriendlyName));
            var gateway = new QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveComputer("405,12, D08F69C1, 10 Teric, 94, DF=1 0 0, UL=1 0 0 HT=0A-0A LANG=0");
            Assert.Equal((0x12, 0x10, "Teric"), (gateway.Id, gateway.ManufacturerId, gateway.Description));
        }
    }
}
