using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Mock;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Windows;
using Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10;
using DiveCANNetwork.UDS;
using QuabeRix.Modules.DiveComputer.Bluetooth.Scanning;
using QuabeRix.Modules.DiveComputer.DeviceCommunication;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveCAN.Transport;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Daemon;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers;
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

        private static string Text(DiveCANResponse<ReadDataByIdentifierResponse> response)
        {
            Assert.True(response.Success, response.ErrorMessage);
            return Encoding.ASCII.GetString(response.Response.DataRecords);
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

            Assert.Equal("10000003", Text(Pump(() => DiveCANTransport.SendRDBIAsync(0x80, 0x8010, link))));
            Assert.Equal("V94 DiveCAN", Text(Pump(() => DiveCANTransport.SendRDBIAsync(0x80, 0x8011, link))));
            var fwid = Pump(() => DiveCANTransport.SendRDBIAsync(0x80, 0x8050, link));
            Assert.Equal(new byte[] { 0x09, 0x09 }, fwid.Response.DataRecords);

            // an identifier the computer does not answer fails with the link's error, not a reply
            var unanswered = Pump(() => DiveCANTransport.SendRDBIAsync(0x80, 0x1234, link));
            Assert.False(unanswered.Success);
            Assert.Equal(-100, unanswered.ErrorCode);
        }

        [Fact]
        public void Job3And4_Daemon_ScansConnectsAndReadsTheComputerThroughTheConsole()
        {
            var script = Path.Combine(AppContext.BaseDirectory, "TestData", "MockDiveComputerScripts", "petrel2.json");
            var devicesFile = Path.GetTempFileName();
            File.WriteAllText(devicesFile, "[{\"Id\":\"" + Scripted + "\",\"Name\":\"DC Scripted\",\"ConnectionType\":1,\"Pin\":\"1234\",\"Bonded\":true,\"SignalStrength\":-50,\"Protocols\":[1],\"Script\":\"" + script.Replace("\\", "\\\\") + "\"}]");
            Environment.SetEnvironmentVariable("SWC_BT_DEVICES", devicesFile);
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

                Assert.Equal("10000004", Text(Pump(() => DiveCANTransport.SendRDBIAsync(0x80, 0x8010, link))));
                Assert.Equal("V94 DiveCAN", Text(Pump(() => DiveCANTransport.SendRDBIAsync(0x80, 0x8011, link))));
                Assert.True(Pump(() => link.Disconnect()).Success);
            }
            finally
            {
                File.Delete(devicesFile);
            }
        }
    }
}
