using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Mock;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Windows;
using Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Persistence.LocalCache.Schema;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Helpers.SLIP;
using DiveCANNetwork.DiveCAN;
using DiveCANNetwork.UDS;
using QuabeRix.Modules.DiveComputer.Bluetooth.Scanning;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadLibs;
using QuabeRix.Modules.DiveComputer.Controllers.Firmware;
using QuabeRix.Modules.DiveComputer.DeviceCommunication;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveCAN.Transport;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Daemon;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers;
using QuabeRix.Modules.DiveComputer.Firmware;
using QuabeRix.Modules.DiveComputer.Persistence;
using QuabeRix.Neptune.NSQLLite;
using SWC_CONSOLE_SCHEMA.Commands;
using UnityEngine;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The app's dive computer module: the mock computers it ships and the console daemon with its
    /// Bluetooth stand-in, reached through the module's discoverer and the DiveCAN transport.
    /// </summary>
    [Collection("Engine")]
    public class DiveComputerTests
    {
        private const string Scripted = "00:13:43:0A:1B:04";

        public DiveComputerTests()
        {
            // The mock computers' scripts are read from the working directory, as the app does.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        }

        // runs the engine's frames until the task is done (the transport waits for a frame update)
        private static T Pump<T>(Func<Task<T>> start)
        {
            EngineLoop.EnsureInit();
            var task = start();
            for (int i = 0; i < 3000 && !task.IsCompleted; i++)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(2);
            }
            Assert.True(task.IsCompleted, "task did not finish");
            return task.Result;
        }

        // the communicator the app builds for a connected computer
        private static Assets.Scripts.Communication.DeviceCommunication.Application.IDiveComputerCommunicator Communicator(
            Assets.Scripts.Communication.DeviceCommunication.DataLink.IDiveComputerDataLink link, string broadcastName)
        {
            return Pump(() => DiveComputerCommunicatorFactory.Construct(1, broadcastName, link, log => { }));
        }

        // the computer's manifest, split into its dives as the manifest download does
        private static global::ManifestRecordParsers.ManifestRecord[] ReadManifest(Assets.Scripts.Communication.DeviceCommunication.Application.IDiveComputerCommunicator communicator)
        {
            var manifest = Pump(() => communicator.GetManifestAsync());
            Assert.True(manifest.Success, manifest.ErrorMessage);
            var parsed = new ManifestParser(manifest.Data).GetManifestRecords();
            Assert.Equal(ManifestParser.ManifestParserResult.ResultCodes.ParseOk, parsed.ResultCode);
            return parsed.ManifestRecords;
        }

        [Fact]
        public void Job3_MockPath_ScanFindsAndListsTheMockComputers()
        {
            var discoverer = DiscovererFactory.GetDeviceDiscoverer(null, null, true, log => { });
            var persistent = new BluetoothPersistentDeviceDiscover(discoverer);
            var seen = 0;
            persistent.SubscribeForDeviceId("MOCK-PETREL", (alert, device) => seen++);

            var result = Pump(() => persistent.StartBackgroundScan(0));

            Assert.True(result.Success);
            Assert.Equal(12, persistent.DiscoveredDeviceList.Count);
            Assert.Equal("Petrel", persistent.GetDevice("MOCK-PETREL").Name);
            // found once, then updated once
            Assert.Equal(2, seen);
            persistent.RemoveDevice("MOCK-PETREL");
            Assert.Null(persistent.GetDevice("MOCK-PETREL"));
        }

        [Fact]
        public void Job4_MockPath_ReadsIdentityAndFirmwareVersionOverTheLink()
        {
            var petrel = MockHelpers.GetMockComputers().Single(c => c.ConnectionId == "MOCK-PETREL");
            var link = new MockDataLink(petrel.ConnectionType, new MockDataLinkScript(petrel.DataLinkScript));
            var communicator = Communicator(link, "Petrel");

            Assert.Equal("10000003", Pump(() => communicator.GetSerialNumberAsync()).Data);
            Assert.Equal("09-09", Pump(() => communicator.GetFWIDCodeAsync()).Data);
            Assert.Equal(94, Pump(() => communicator.GetCurrentFirmwareVersionAsync()).Data);
            Assert.Equal("V94 DiveCAN", Pump(() => communicator.GetCurrentFirmwareVersionStringAsync()).Data);

            var dives = ReadManifest(communicator);
            Assert.Equal(new uint[] { 63, 1000 }, dives.Select(d => d.DiveNumber).ToArray());
            Assert.Equal(24.2, dives[1].MaxDepth, 3);

            // a read the computer does not answer fails with the link's error, not a value
            var unanswered = Pump(() => communicator.GetOEMAsync());
            Assert.False(unanswered.Success);
            Assert.Equal(-100, unanswered.ErrorCode);
        }

        /// <summary>Points SWC_BT_DEVICES at a file holding the scripted mock computer; returns the file.</summary>
        static string UseScriptedDevice(string script = null)
        {
            script ??= Path.Combine(AppContext.BaseDirectory, "TestData", "MockDiveComputerScripts", "petrel2.json");
            var devicesFile = Path.GetTempFileName();
            File.WriteAllText(devicesFile, "[{\"Id\":\"" + Scripted + "\",\"Name\":\"DC Scripted\",\"ConnectionType\":1,\"Pin\":\"1234\",\"Bonded\":true,\"SignalStrength\":-50,\"Protocols\":[1],\"Script\":\"" + script.Replace("\\", "\\\\") + "\"}]");
            Environment.SetEnvironmentVariable("SWC_BT_DEVICES", devicesFile);
            return devicesFile;
        }

        [Fact]
        public void Job3And4_Daemon_ScansConnectsAndReadsTheComputerThroughTheConsole()
        {
            var devicesFile = UseScriptedDevice();
            using var daemon = new BTDesktopDaemon(error => { }, log => { });
            try
            {
                var persistent = new BluetoothPersistentDeviceDiscover(DiscovererFactory.GetDeviceDiscoverer(daemon, null, false, log => { }));
                Assert.True(Pump(() => persistent.StartBackgroundScan(0)).Success);
                Assert.True(SpinWait.SpinUntil(() => persistent.GetDevice(Scripted) != null, 10000), "the device was not found");
                Assert.Equal("DC Scripted", persistent.GetDevice(Scripted).Name);

                var connection = Pump(() => daemon.ExpectResponse<ConnectionResultResponse>(20000,
                    daemon.SendCommand(new ConnectCommand { CommandName = "connect", DeviceID = Scripted, ConnectionType = 1 })));
                Assert.True(connection.Success, connection.ErrorMessage);
                var link = new ConsoleDaemonDiveComputerDataLinkAdaptor(Scripted, connection.ConnectionType, daemon);

                var communicator = Communicator(link, "Petrel 2");
                Assert.Equal("10000004", Pump(() => communicator.GetSerialNumberAsync()).Data);
                Assert.Equal(94, Pump(() => communicator.GetCurrentFirmwareVersionAsync()).Data);
                Assert.Equal(2, ReadManifest(communicator).Length);
                Assert.True(Pump(() => link.Disconnect()).Success);
            }
            finally
            {
                File.Delete(devicesFile);
            }
        }

        [Fact]
        public void Job3_ForgettingAStoredComputerRemovesItAndItsConnectionId()
        {
            var reference = new SQLiteConnectionReference(Path.GetTempFileName());
            // the tables the local cache creates for a profile's database
            reference.Connection.CreateTable<QuabeRix.Modules.DiveComputer.Persistence.StoredDiveComputer>();
            reference.Connection.CreateTable<IdToDiveComputer>();
            reference.Connection.CreateTable<QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputer>();
            var service = new StoredDiveComputerService(reference);

            service.Upsert(new CachedLinkedDevice { SerialNumber = 0x10000004, DeviceID = Scripted, DeviceName = "DC Scripted" }, Scripted);
            Assert.Equal(0x10000004, service.GetByConnectionId(Scripted).SerialNumber);

            service.Remove(0x10000004);
            Assert.Null(service.GetByConnectionId(Scripted));
            Assert.Empty(service.GetAll());
            reference.Close();
        }

        [Fact]
        public void Job5_RefreshesTheFirmwareListFromTheManifestAtTheSetAddress()
        {
            const string manifest = "<firmwareupdates>"
                + "<firmware model=\"09-09\"><url>http://127.0.0.1/fw/petrel_94.aes</url><version>94</version><language>English</language><productname>Petrel</productname></firmware>"
                + "<firmware model=\"09-09\"><url>http://127.0.0.1/fw/petrel_94_fr.aes</url><version>94</version><language>French</language><productname>Petrel</productname></firmware>"
                + "<firmware model=\"0C-0D\"><url>http://127.0.0.1/fw/perdix_80.aes</url><version>80</version><language>English</language></firmware>"
                + "</firmwareupdates>";
            using var server = Serve(Encoding.UTF8.GetBytes(manifest), out var address);
            Environment.SetEnvironmentVariable("SWC_FIRMWARE_URL", address + "liveupdates/firmwareupdate.xml");
            try
            {
                var cache = new FirmwareCache();
                Assert.True(Pump(() => cache.FetchXmlDataAsync()).Success);

                var petrel = cache.GetFirmwareFilterResponseForDiveComputer("09-09", true).FirmwareInformationList;
                Assert.Equal("Petrel", Assert.Single(petrel).ProductName);
                Assert.Equal(94, petrel[0].Version);
                Assert.Equal(2, cache.GetFirmwareFilterResponseForDiveComputer("09-09", false).FirmwareInformationList.Count);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SWC_FIRMWARE_URL", null);
            }
        }

        // a script line: the computer acknowledges exactly this write
        private static MockDataLinkLine Acknowledges(int identifier, byte[] payload)
        {
            return Answers(new WriteDataByIdentifierMessage(identifier, payload).DataGram, new WriteDataByIdentifierResponse(identifier).DataGram);
        }

        // a script line: the computer answers exactly this request
        private static MockDataLinkLine Answers(byte[] requestDataGram, byte[] replyDataGram)
        {
            var request = new DiveCANLinkMessage(0xFF, 0x80, 0, requestDataGram);
            var reply = new DiveCANLinkMessage(0x80, 0xFF, 0, replyDataGram);
            return new MockDataLinkLine
            {
                MatchMessage = DiveCANTransport.datagramHack(request), MatchIgnoreOffsets = new uint[0],
                ReplyBytes = SLIPUtil.Encode(reply.DataGram), ReflectedReplyBytes = new Tuple<uint, uint>[0]
            };
        }

        [Fact]
        public void Job6_WritesTheStartupTextAndSetsTheClock()
        {
            var petrel = MockHelpers.GetMockComputers().Single(c => c.ConnectionId == "MOCK-PETREL");
            var text = new byte[44];
            Encoding.ASCII.GetBytes("Hello").CopyTo(text, 0);
            Encoding.ASCII.GetBytes("Diver").CopyTo(text, 22);
            petrel.DataLinkScript.Insert(0, Acknowledges(0x9010, text));
            // 2024-01-01 12:00:00 on the diver's clock, as seconds since 1970
            petrel.DataLinkScript.Insert(0, Acknowledges(0x9030, new byte[] { 0x65, 0x92, 0xA9, 0x40 }));
            var communicator = Communicator(new MockDataLink(petrel.ConnectionType, new MockDataLinkScript(petrel.DataLinkScript)), "Petrel");

            Assert.True(Pump(() => communicator.SendUpdateStartupTextAsync("Hello", "Diver")).Data);
            Assert.True(Pump(() => communicator.SendSetTimeAsync(new DateTime(2024, 1, 1, 12, 0, 0))).Data);
            // a text the computer was not sent is not acknowledged
            Assert.False(Pump(() => communicator.SendUpdateStartupTextAsync("Hello", "Diver!")).Success);
        }

        [Fact]
        public void Queue_ACommandPutAtTheFrontRunsBeforeTheWaitingOnes()
        {
            var queue = new QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents.DiveComputerQueue();
            var release = new TaskCompletionSource<bool>();
            var order = new System.Collections.Concurrent.ConcurrentQueue<string>();
            queue.AddToQueue("RUNNING", () => release.Task);
            queue.AddToQueue("WAITING", () => { order.Enqueue("WAITING"); return Task.CompletedTask; });
            queue.AddToQueue("GET_UNLOCKED_FEATURES", () => { order.Enqueue("FRONT"); return Task.CompletedTask; }, addToFrontOfQueue: true);
            release.SetResult(true);
            Assert.True(SpinWait.SpinUntil(() => order.Count == 2, 5000));
            Assert.Equal(new[] { "FRONT", "WAITING" }, order.ToArray());
        }

        [Fact]
        public void Legacy_PCConnector_SortsLinkStatusCodesIntoErrorsAndInfo()
        {
            var connector = Assets.Scripts.Communication.Legacy.DeviceConnector.pc.PCConnector.instance;
            int error = 0, info = 0;
            connector.Error += (sender, e) => error = e.Code;
            connector.Info += (sender, e) => info = e.Code;
            // the in-app console command reaches the private handler the same way
            var handler = connector.GetType().GetMethod("standardHandler", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            handler.Invoke(connector, new object[] { 170, "Triggered a fake 170 error" });
            handler.Invoke(connector, new object[] { 110, "Scanning" });
            Assert.Equal(170, error);
            Assert.Equal(110, info);
        }

        [Fact]
        public void Legacy_PCConnector_ConnectsThroughTheConsoleAndReadsTheSerialNumber()
        {
            var devicesFile = UseScriptedDevice();
            using var daemon = new BTDesktopDaemon(error => { }, log => { });
            try
            {
                EngineLoop.EnsureInit();
                var connection = Assets.Scripts.Communication.Legacy.DeviceConnector.mobile.BluetoothConnection.instance;
                connection.Daemon = daemon;
                var connector = Assets.Scripts.Communication.Legacy.DeviceConnector.pc.PCConnector.instance;
                string found = null, response = null;
                bool connected = false;
                connector.DeviceDiscovered += (sender, e) => found = e.Address;
                connector.DeviceConnected += (sender, e) => connected = true;
                connector.CommandComplete += (sender, e) => response = e.Succeeded ? e.Response : "failed: " + e.Response;
                connector.Error += (sender, e) => response = "error " + e.Code + " " + e.Text;
                connector.ScanAndConnect();
                Assert.True(Pump(() => Task.Run(() => SpinWait.SpinUntil(() => found == Scripted, 10000))), "the device was not found");
                connector.ConnectTo(Scripted, Assets.Scripts.Communication.Legacy.DeviceConnector.CONNECTION_PROTOCOL.BLUETOOTH_CLASSIC);
                Assert.True(Pump(() => Task.Run(() => SpinWait.SpinUntil(() => connected, 5000))), "not connected");
                connector.SendCommand(Assets.Scripts.Communication.Legacy.DeviceConnector.Commands.ConnectorCommand.ReadSerialNumber(0x80));
                Pump(() => Task.Run(() => SpinWait.SpinUntil(() => response != null, 5000)));
                // the serial number "10000004", as the legacy transport writes its bytes
                Assert.Equal("31-30-30-30-30-30-30-34", response);
                connector.Disconnect();
            }
            finally
            {
                File.Delete(devicesFile);
            }
        }

        // a local server on this machine that answers one request with the body; gives its address
        private static HttpListener Serve(byte[] body, out string address)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(address);
            server.Start();
            _ = Task.Run(async () =>
            {
                var context = await server.GetContextAsync();
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            return server;
        }

        // the agent the app keeps for a stored computer, connected through the communicator
        private static DCDeviceAgent ConnectedAgent(Assets.Scripts.Communication.DeviceCommunication.Application.IDiveComputerCommunicator communicator)
        {
            var agent = new DCDeviceAgent(new CachedLinkedDevice { SerialNumber = 0x10000004, DeviceID = Scripted, DeviceName = "Petrel 2" }, null,
                serial => new System.Collections.Generic.List<Assets.Scripts.DiveLog.DataModel.DiveLog>());
            agent.ConnectedDevice = new ConnectedOneTimeDevice { DeviceId = Scripted, Communicator = communicator };
            return agent;
        }

        [Fact]
        public void Job5_UploadsTheFetchedFirmwareToTheComputer()
        {
            var firmware = Encoding.ASCII.GetBytes("PETREL-FW-95");
            var petrel = MockHelpers.GetMockComputers().Single(c => c.ConnectionId == "MOCK-PETREL");
            petrel.DataLinkScript.InsertRange(0, new[]
            {
                Answers(new RequestDownloadMessage(0x00, 0x08000000, (uint)firmware.Length).DataGram, new RequestDownloadResponse(0x82).DataGram),
                Answers(new TransferDataMessage(1, firmware).DataGram, new TransferDataResponse(1, null).DataGram),
                Answers(new RequestTransferExitMessage(null).DataGram, new RequestTransferExitResponse(null).DataGram),
            });
            var agent = ConnectedAgent(Communicator(new MockDataLink(petrel.ConnectionType, new MockDataLinkScript(petrel.DataLinkScript)), "Petrel"));
            using var server = Serve(firmware, out var address);
            var information = new QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager.FirmwareInformation { Uri = new Uri(address + "fw/petrel_" + Guid.NewGuid() + ".aes"), Version = 95 };

            DiveComputerResponse<bool> result = null;
            Pump(async () => { await FirmwareSupportUtil.StartFirmwareUpdate(information, agent, r => result = r); return true; });
            Assert.True(result.Success, result.ErrorMessage);

            // firmware the computer does not take back is reported as a failure
            Pump(async () => { await FirmwareSupportUtil.BeginFirmwareUpdate(agent, Encoding.ASCII.GetBytes("OTHER"), null, r => result = r); return true; });
            Assert.False(result.Success);
        }

        // the computer's selective log compression: each row XORed with the one before, a run of zeros as
        // bit 0 and its length, any other byte as bit 1 and the byte; a run of length 0 ends the data
        private static byte[] Compress(byte[] log)
        {
            var bits = new System.Collections.Generic.List<bool>();
            void Put(int value) { for (int b = 7; b >= 0; b--) bits.Add((value >> b & 1) == 1); }
            int At(int i) => i < 32 ? log[i] : log[i] ^ log[i - 32];
            for (int i = 0; i < log.Length;)
            {
                if (At(i) != 0) { bits.Add(true); Put(At(i++)); continue; }
                int run = 0;
                while (i < log.Length && run < 255 && At(i) == 0) { run++; i++; }
                bits.Add(false); Put(run);
            }
            bits.Add(false); Put(0);
            var bytes = new byte[(bits.Count + 7) / 8];
            for (int i = 0; i < bits.Count; i++) if (bits[i]) bytes[i / 8] |= (byte)(0x80 >> (i % 8));
            return bytes;
        }

        [Fact]
        public void Job4_Daemon_DownloadsTheSelectedDiveIntoTheLocalCache()
        {
            var dive = new global::ManifestRecordParsers.ManifestRecord { DiveNumber = 7, StartTime = 1704103200, OpeningRecordAddress = 0x2000, ClosingRecordAddress = 0x2000 + 18 * 32 };
            var petrel2 = MockHelpers.GetMockComputers().Single(c => c.ConnectionId == "MOCK-PETREL2");
            petrel2.DataLinkScript.InsertRange(0, new[]
            {
                Answers(new RequestUploadMessage(0x10, 0x80000000 + dive.OpeningRecordAddress, dive.MemorySize).DataGram, new RequestUploadResponse(0x100).DataGram),
                Answers(new TransferDataMessage(1, null).DataGram, new TransferDataResponse(1, Compress(DiveLogCacheTests.PnfLog(15, 2))).DataGram),
                Answers(new RequestTransferExitMessage(null).DataGram, new RequestTransferExitResponse(null).DataGram),
            });
            var script = Path.GetTempFileName();
            File.WriteAllText(script, Newtonsoft.Json.JsonConvert.SerializeObject(petrel2));
            var devicesFile = UseScriptedDevice(script);
            using var daemon = new BTDesktopDaemon(error => { }, log => { });
            var dataService = new Assets.Scripts.Persistence.LocalCache.DataService(Path.GetTempFileName());
            dataService.UpdateDbToMinVersion();
            var cache = new Assets.Scripts.Persistence.LocalCache.LocalCache(dataService);
            // the accounts folder the app's start creates
            Directory.CreateDirectory(RalbeVia.UserAccountsPersistence.DefaultUsersPath);
            try
            {
                var connection = Pump(() => daemon.ExpectResponse<ConnectionResultResponse>(20000,
                    daemon.SendCommand(new ConnectCommand { CommandName = "connect", DeviceID = Scripted, ConnectionType = 1 })));
                Assert.True(connection.Success, connection.ErrorMessage);
                var agent = ConnectedAgent(Communicator(new ConsoleDaemonDiveComputerDataLinkAdaptor(Scripted, connection.ConnectionType, daemon), "Petrel 2"));
                string added = null;
                cache.OnAddedDiveLogIds += id => added = id;

                DiveLogDownloadUtil.DownloadSelectedDives(agent, new System.Collections.Generic.List<global::ManifestRecordParsers.ManifestRecord> { dive },
                    new DiveComputerDownloadHandlerFactory(cache).GetHandler(agent, DiveComputerDownloadHandlerFactory.TypeOfHandler.PNF));
                Assert.True(Pump(() => Task.Run(() => SpinWait.SpinUntil(() => added != null, 10000))), "the dive was not stored");

                var log = cache.GetDiveLog(added);
                Assert.Equal(7, log.DiveLogHeader.DiveNumber);
                Assert.Equal(2, cache.GetRawDiveLogRecords(added).Count(s => s.RawBytes == null));
                Assert.False(agent.DownloadsManagement.IsInEitherQueue(dive.StartTime.ToString()));
            }
            finally
            {
                dataService.CloseConnection();
                File.Delete(devicesFile);
                File.Delete(script);
            }
        }

        [Fact]
        public void Job7_ThePanelsShowTheComputerAndActOnClicks()
        {
            EngineLoop.WireSerializedFields = true;
            EngineLoop.WireDepth = 5;
            Application.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
            var reference = new SQLiteConnectionReference(Path.GetTempFileName());
            reference.Connection.CreateTable<QuabeRix.Modules.DiveComputer.Persistence.StoredDiveComputer>();
            reference.Connection.CreateTable<IdToDiveComputer>();
            reference.Connection.CreateTable<QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputer>();
            var stored = new StoredDiveComputerService(reference);
            stored.Upsert(new CachedLinkedDevice { SerialNumber = 0x10000004, DeviceID = Scripted, DeviceName = "Petrel 2", ConnectionType = 1, FWID = "09-09", FirmwareVersion = 94, FirmwareLanguage = "English" }, Scripted);
            var custom = new CustomDiveComputerService(reference, 2u);
            var cache = new Assets.Scripts.Persistence.LocalCache.LocalCache(new Assets.Scripts.Persistence.LocalCache.DataService(Path.GetTempFileName()));

            // the dive computer module's controllers on the mock path, as DiveComputerModule.InitializeControllers joins them
            var firmware = new FirmwareCache();
            using (Serve(Encoding.UTF8.GetBytes("<firmwareupdates><firmware model=\"09-09\"><url>http://127.0.0.1/fw/petrel_95.aes</url><version>95</version><language>English</language></firmware></firmwareupdates>"), out var address))
            {
                Environment.SetEnvironmentVariable("SWC_FIRMWARE_URL", address + "firmwareupdate.xml");
                Assert.True(Pump(() => firmware.FetchXmlDataAsync()).Success);
                Environment.SetEnvironmentVariable("SWC_FIRMWARE_URL", null);
            }
            var downloads = new DiveComputerDownloadHandlerFactory(cache);
            var storedController = new QuabeRix.Modules.DiveComputer.Controllers.StoredDevices.StoredDiveComputerController(stored, custom);
            var discover = new BluetoothPersistentDeviceDiscover(DiscovererFactory.GetDeviceDiscoverer(null, null, true, log => { }));
            var agents = new DCAgentController(storedController, custom, firmware, serial => new System.Collections.Generic.List<Assets.Scripts.DiveLog.DataModel.DiveLog>());
            var connections = new QuabeRix.Modules.DiveComputer.Bluetooth.Connection.DeviceConnectionController(
                ConnectorFactory.GetDeviceConnector(cache, null, null, true, log => { }), discover, storedController, downloads, agents, firmware);
            var frames = new QuabeRix.TELBETEC.Frames.FrameController(new QuabeRix.TELBETEC.Frames.FrameStackController(), new QuabeRix.TELBETEC.Frames.FrameLookup());
            var panels = new QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DCPanels(frames, connections, agents, firmware, downloads, custom, discover,
                storedController.RemoveDiveComputer, storedController.GetStoredDiveComputers);
            agents.PreloadDCAgents();
            var agent = agents.GetModelByDeviceId(Scripted);

            // what the scene holds: the computers' image library, the buttons' labels
            frames.GetOrLoad("FAB_Desktop_Panel_DiveComputer", out _, out QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DveComputerView.DiveComputerPanelView view);
            var images = ScriptableObject.CreateInstance<QuabeRix.App.CommonTools.ScriptableObjects.ImageLibrarySo>();
            images.RuntimeSpriteList = new();
            SceneWire(view.gameObject, "_imageLib", images);
            foreach (var button in new[] { "FirmwareButton", "DownloadNewDives" })
                new GameObject("Text").AddComponent<TMPro.TextMeshProUGUI>().transform.SetParent(view.transform.Find(button), false);

            try
            {
                panels.ShowDiveComputerPanel(agent);
                Assert.Equal("Petrel 2", view.transform.Find("Title").GetComponent<UnityEngine.UI.Text>().text);
                // version 95 on the list is newer than the computer's 94
                Assert.Equal(I2.Loc.ScriptLocalization.update_firmware, view.transform.Find("FirmwareButton/Text").GetComponent<TMPro.TextMeshProUGUI>().text);

                view.transform.Find("_moreButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                var more = UnityEngine.Object.FindObjectOfType<QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DCMore.DCMorePanel>();
                Assert.EndsWith("10000004", more.transform.Find("_dcPanelAbout/_infoBox/_serialNumberText").GetComponent<UnityEngine.UI.Text>().text);

                // forgetting the computer removes it and its agent and goes back to the list
                more.transform.Find("_optionsPanel/_forget").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Assert.Null(stored.GetByConnectionId(Scripted));
                Assert.Equal(0, agents.AgentCount);
                Assert.NotNull(frames.GetFrameFromType<QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerList.DiveComputerScreenViewController>());
            }
            finally
            {
                EngineLoop.WireDepth = 3;
                reference.Close();
            }
        }

        // --- The jobs from the app's screens: AppHost's typed lines, the console daemon and the mock Perdix AI in its devices file ---

        private const string Landing = "FAB_Frame_Desktop_OverlayPanel_Right(Clone)/FrameDisplay/_gameObject/";
        private const string Window = "FAB_Desktop_DiveComputer_DualView (Instantiated)/Target/";
        private const string Panel = Window + "FAB_Desktop_Panel_DiveComputer (Instantiated)/";
        private const string More = Window + "FAB_Desktop_Panel_DCMore (Instantiated)/";
        private const string Scan = Window + "FAB_Desktop_Panel_AddComputer (Instantiated)/_discoveredDevicesList/_discoveredDeviceTemplate";
        private const string PinPrompt = "DialogManager/DialogPrompt/";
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
            var output = RunApp(data, NewAccountOpensTheWindow, new[] { "click FAB_Desktop_Panel_DiveComputerList (Instantiated)/_addButton", "frames 700", "tree",
                "click " + Scan + "#2", "frames 120", "type " + PinPrompt + "FirstInputField 9999", "click " + PinPrompt + "Buttons/AffirmativeButton", "frames 500",
                "click " + Scan + "#2", "frames 120", "type " + PinPrompt + "FirstInputField 1234", "click " + PinPrompt + "Buttons/AffirmativeButton", "frames 500", "tree" });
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
            var first = RunApp(data, NewAccountOpensTheWindow, AddThePerdix, new[] { "click " + Panel + "_moreButton", "frames 20", "tree",
                "click FAB_Desktop_Panel_DiveComputerList (Instantiated)/_addButton", "frames 120", "click " + Scan + "#1", "frames 120",
                "type " + PinPrompt + "FirstInputField 0000", "click " + PinPrompt + "Buttons/AffirmativeButton", "frames 500", "tree" });
            // serial, model and firmware as the computer gave them
            Assert.Contains("_modelText: Perdix AI", first);
            Assert.Contains("_serialNumberText: Serial number: 10000007", first);
            Assert.Contains("_firmwareText: Firmware version: 94 English", first);
            Assert.Contains("_connectionText: Connected", first);
            Assert.Matches("m_DiveComputerName: > Teric\\s+_mDeviceState: Connected", first);

            // a restart, the computers still paired: the LE one connects by itself (auto-connect is on for LE computers),
            // the classic one waits for Connect
            File.WriteAllText(data + "-devices.json", ("[" + Teric + "," + Perdix + "]").Replace("\"Bonded\": false", "\"Bonded\": true"));
            var again = RunApp(data, new[] { "frames 200", "click Main/HeaderMenu/ConnectButton/Button", "frames 500", "tree",
                "click FAB_Desktop_Panel_DiveComputerList (Instantiated)/_linkedDevicesList/_discoveredDeviceTemplate#2", "frames 20", "tree",
                "click " + Panel + "ConnectButton", "frames 500", "tree" }).Split("\nInternetVerifier\n");
            Assert.Matches("Perdix AI\\s+_mDeviceState: Connected", again[1]);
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
            var output = RunApp(NewData(), NewAccountOpensTheWindow, AddThePerdix, DownloadBoth, new[] { "tree" });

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
            File.WriteAllText(Path.Combine(folder, "firmwareupdate.xml"), "<firmwareupdates><firmware model=\"0D-0D\"><url>" + server.BaseUrl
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
                "click " + cropper + "CaptureButton", "frames 600", "tree", "lockai", "frames 100" });

            // the text the computer took is kept: the dialog opens with it
            Assert.Matches("LineOneText: Hello\\s+LineTwoText: Diver", output);
            Assert.Contains("Releasing Transfer Notification", output);
            Assert.DoesNotContain("Label: Error", output);
            // lockai: the computer takes the AI-disable write
            Assert.DoesNotContain("Negative Response", output);
            // options and about
            Assert.Contains("_autoConnectToggle", output);
            Assert.Contains("_serialNumberText: Serial number: 10000007", output);
        }

        // sets a reference the scene would hold on every component below root that has the field
        static void SceneWire(GameObject root, string field, object value)
        {
            foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
                c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.SetValue(c, value);
        }
    }
}
