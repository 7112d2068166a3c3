/*
 * Runs the console daemon, SWCConsole.dll, as a child process through ConsoleRun, in human mode
 * or, with --json, in JSON mode. Each run writes Devices to a temporary file and names it in
 * SWC_BT_DEVICES before the process starts. Send writes one line to stdin, then polls the captured
 * stdout until the expected text appears after what was already printed, failing after 20 seconds.
 * Quit sends the quit command and requires the process to exit. Dispose kills a process still
 * running and deletes the devices file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Runs the console daemon (003) as the user does, on stdin and stdout, with its Bluetooth stand-in
    /// reading the devices below.
    /// </summary>
    [Collection("Engine")]
    public class ConsoleDaemonTests
    {
        private const string Classic = "00:13:43:0A:1B:01";
        private const string Le = "C4:7F:51:22:0B:02";
        /// <summary>
        /// The first device (ConnectionType 1) is unbonded with pin 1234, so it must be paired. The
        /// second (ConnectionType 2) is already bonded, and the tests connect to it with no pair
        /// step.
        /// </summary>
        private const string Devices = "[{\"Id\":\"" + Classic + "\",\"Name\":\"DC Classic\",\"ConnectionType\":1,\"Pin\":\"1234\",\"Bonded\":false,\"Protocols\":[1]},"
                                     + "{\"Id\":\"" + Le + "\",\"Name\":\"DC LE\",\"ConnectionType\":2,\"Pin\":\"0000\",\"Bonded\":true,\"Protocols\":[1,2]}]";

        [Fact]
        public void HumanMode_PairsConnectsAndReadsTheDevicesAnswer()
        {
            using var console = new ConsoleRun();
            // Pairing replies by asking for the pin. The pin command then completes it with the
            // 1234 given for this device in Devices.
            console.Send("pair " + Classic + " 1", "Use the pin command");
            console.Send("pin 1234", "Paired:");
            console.Send("connect " + Classic + " 1", "Connected:");
            // A second connect to a device that is already connected is answered with Already
            // Connected, not an error.
            console.Send("connect " + Classic + " 1", "Already Connected:");
            // a connected device no longer advertises: the scan finds the other one alone, and this one once it is disconnected
            var scanned = console.Output.Length;
            console.Send("scan 4", "\"Name\":\"DC LE\"");
            Assert.DoesNotContain("DC Classic", console.Output.Substring(scanned));
            // Frame data is hex text: six digits make three bytes.
            console.Send("sendframe " + Classic + " 34f354", "Sent:");
            console.Send("frames " + Classic, "Frames ready to read: 1");
            // The read gives back the sent frame in upper-case hex. 2000 is the timeout argument.
            console.Send("readframe " + Classic + " 2000", "read:34F354");
            // Once disconnected, the device is found by the running scan again, so its name shows
            // up after this command.
            console.Send("disconnect " + Classic, "\"Name\":\"DC Classic\"");
            Assert.Contains("Disconnected:" + Classic, console.Output);
            console.Send("stopscan", "scanfinished");
            // Once the only connection is closed, the devices command prints an empty array.
            console.Send("devices", "[]");
            console.Quit();
        }

        [Fact]
        public void JsonMode_RepliesCarryTheirReceiptAndEventsAreNamed()
        {
            using var console = new ConsoleRun("--json");
            console.Send("{\"CommandName\":\"scan\",\"ReceiptNumber\":1,\"ConnectionType\":4}", "\"EventName\":\"devicediscovered\"");
            console.Send("{\"CommandName\":\"stopscan\",\"ReceiptNumber\":2}", "\"EventName\":\"scanfinished\"");
            // Replies echo the command's ReceiptNumber ahead of their Payload. Events such as
            // frameready carry an EventName and no receipt.
            console.Send("{\"CommandName\":\"connect\",\"ReceiptNumber\":3,\"DeviceID\":\"" + Le + "\",\"ConnectionType\":2}", "{\"ReceiptNumber\":3,\"Payload\":{\"Success\":true");
            console.Send("{\"CommandName\":\"sendframe\",\"ReceiptNumber\":4,\"DeviceID\":\"" + Le + "\",\"Data\":\"NPNU\"}", "{\"EventName\":\"frameready\",\"Payload\":\"" + Le + "\"}");
            console.Send("{\"CommandName\":\"readframe\",\"ReceiptNumber\":5,\"DeviceID\":\"" + Le + "\",\"Timeout\":2000}", "{\"ReceiptNumber\":5,\"Payload\":{\"Data\":\"NPNU\",\"Success\":true");
            console.Send("{\"CommandName\":\"version\",\"ReceiptNumber\":6}", "{\"ReceiptNumber\":6,\"Payload\":2}");
            console.Send("{\"CommandName\":\"unpair\",\"ReceiptNumber\":7,\"DeviceID\":\"" + Le + "\",\"ConnectionType\":2}", "{\"ReceiptNumber\":7,\"Payload\":{\"Success\":true");
            console.Send("{\"CommandName\":\"disconnect\",\"ReceiptNumber\":8,\"DeviceID\":\"" + Le + "\"}", "{\"EventName\":\"devicedisconnected\"");
            console.Quit("{\"CommandName\":\"quit\",\"ReceiptNumber\":9}");
        }

        [Fact]
        public void HumanMode_OddLengthOrNonHexIsRefusedAndNothingIsSent()
        {
            using var console = new ConsoleRun();
            console.Send("connect " + Le + " 2", "Connected:");
            // 34f35 has an odd number of digits and 34zz holds non-hex letters. The count of 0
            // below shows that neither frame was sent.
            console.Send("sendframe " + Le + " 34f35", "Frame data is invalid");
            console.Send("sendframe " + Le + " 34zz", "Frame data is invalid");
            console.Send("frames " + Le, "Frames ready to read: 0");
            console.Quit();
        }

        [Fact]
        public void ReadFrame_TimesOutWhenTheDeviceSentNothing()
        {
            using var console = new ConsoleRun();
            console.Send("connect " + Le + " 2", "Connected:");
            // No frame was sent, so the 200 ms read times out, and its reply carries ErrorCode 10.
            console.Send("readframe " + Le + " 200", "Could not read:");
            Assert.Contains("\"ErrorCode\":10", console.Output);
            console.Quit();
        }

        [Fact]
        public void JsonMode_MalformedIsError1AndUnknownNameIsError2()
        {
            using var console = new ConsoleRun("--json");
            // The line breaks off mid-object and cannot be parsed, so error 1 comes back with no
            // receipt to echo.
            console.Send("{\"CommandName\": \"scan\", oops", "{\"ErrorCode\":1,");
            console.Send("{\"CommandName\":\"frobnicate\",\"ReceiptNumber\":12}", "{\"ReceiptNumber\":12,\"Payload\":{\"ErrorCode\":2,");
            console.Quit("{\"CommandName\":\"quit\",\"ReceiptNumber\":13}");
        }

        private sealed class ConsoleRun : IDisposable
        {
            private readonly Process _process;
            private readonly StringBuilder _output = new StringBuilder();
            /// <summary>
            /// GetTempFileName creates an empty file. The constructor fills it before the daemon
            /// starts.
            /// </summary>
            private readonly string _devicesFile = Path.GetTempFileName();

            public ConsoleRun(params string[] args)
            {
                File.WriteAllText(_devicesFile, Devices);
                var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
                start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "SWCConsole.dll"));
                foreach (var arg in args)
                {
                    start.ArgumentList.Add(arg);
                }
                // The daemon reads its device list from the file this variable names.
                start.Environment["SWC_BT_DEVICES"] = _devicesFile;
                _process = Process.Start(start);
                // The handler runs on another thread while Send polls Output, so both lock the
                // builder. At end of stream e.Data is null, which appends just a line break.
                _process.OutputDataReceived += (sender, e) => { lock (_output) { _output.AppendLine(e.Data); } };
                _process.BeginOutputReadLine();
            }

            public string Output
            {
                get { lock (_output) { return _output.ToString(); } }
            }

            /// <summary>
            /// Sends a line, then waits until the output holds the expected text after what was there before.
            /// </summary>
            public void Send(string line, string expected)
            {
                // Searching from the earlier length means text printed by previous commands cannot
                // satisfy this wait.
                var from = Output.Length;
                _process.StandardInput.WriteLine(line);
                var deadline = DateTime.Now.AddSeconds(20);
                // Polls every 20 ms. Once the deadline passes, the assert fails and reports the
                // whole output.
                while (Output.IndexOf(expected, from, StringComparison.Ordinal) < 0)
                {
                    Assert.True(DateTime.Now < deadline, $"'{expected}' not printed after '{line}'. Output:\n{Output}");
                    Thread.Sleep(20);
                }
            }

            public void Quit(string quit = "quit")
            {
                _process.StandardInput.WriteLine(quit);
                // The quit text is a parameter so JSON mode can send its own quit object with a
                // receipt.
                Assert.True(_process.WaitForExit(20000), "the console did not end on quit");
            }

            public void Dispose()
            {
                // Kills a process left running when a test failed before Quit, so that it does not
                // outlive the test.
                if (!_process.HasExited)
                {
                    _process.Kill();
                }
                _process.Dispose();
                File.Delete(_devicesFile);
            }
        }
    }
}
