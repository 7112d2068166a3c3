/*
 * Starts the console daemon as a child process and talks to it one JSON line at a time.
 * SendCommand writes a command stamped with a fresh receipt number. ExpectResponse then waits on a
 * completion source held in _replies under that number. OnLine reads each output line and either
 * raises one of the named events or completes the matching reply. A static list of every started
 * process lets KillConnectors end them all. Dispose asks the one daemon to quit.
 */
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SWC_CONSOLE_SCHEMA.Commands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10
{
    /// <summary>
    /// Runs the console daemon (SWCConsole) in JSON mode: each command goes out as one line with a new
    /// ReceiptNumber, replies are matched back by that number, and the daemon's named events are raised here,
    /// on the thread that started the daemon. The daemon ends when this program's end closes its input.
    /// </summary>
    public class BTDesktopDaemon : IDisposable
    {
        /// <summary>
        /// The daemon's path: the SWC_CONSOLE_PATH setting, else SWCConsole.dll beside this program.
        /// </summary>
        public static string SWC_ConsolePath =>
            Environment.GetEnvironmentVariable("SWC_CONSOLE_PATH") ?? Path.Combine(AppContext.BaseDirectory, "SWCConsole.dll");

        /// <summary>
        /// Shared by all instances and guarded by a lock on itself. Entries are only removed by
        /// KillConnectors, so processes that have already exited stay listed until then.
        /// </summary>
        private static readonly List<Process> _started = new List<Process>();

        private readonly Process _process;
        private readonly Action<string> _errorAction;
        private readonly Action<string> _logAction;
        /// <summary>
        /// Receipt number to pending reply. The entry is created by whichever comes first: the
        /// waiting ExpectResponse, or the reply line in OnLine. A reply that arrives before anyone
        /// waits is therefore kept, not lost.
        /// </summary>
        private readonly Dictionary<int, TaskCompletionSource<JToken>> _replies = new Dictionary<int, TaskCompletionSource<JToken>>();
        /// <summary>
        /// Raised with Interlocked.Increment, so the first command gets receipt 1 and concurrent
        /// senders never share a number.
        /// </summary>
        private int _lastReceipt;
        private int _logLevel;

        public event EventHandler<DiscoveredDevice> DeviceDiscovered;
        public event EventHandler<DiscoveredDevice> DeviceRemoved;
        public event EventHandler<DiscoveredDevice> DeviceUpdated;
        public event EventHandler<ScanFinishedEventArgs> ScanFinished;
        public event EventHandler<string> DeviceDisconnected;
        public event EventHandler<string> OnFrameReady;
        public event EventHandler<string> PairingPinRequested;

        public BTDesktopDaemon(Action<string> errorAction, Action<string> logAction)
        {
            _errorAction = errorAction;
            _logAction = logAction;
            var path = SWC_ConsolePath;
            // A path ending in .dll is run through the dotnet host, with the path as its first
            // argument. For the default path the command becomes "dotnet SWCConsole.dll --json".
            // Any other path is started as the executable itself.
            var start = new ProcessStartInfo(path.EndsWith(".dll") ? "dotnet" : path)
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, CreateNoWindow = true
            };
            if (path.EndsWith(".dll"))
            {
                start.ArgumentList.Add(path);
            }
            start.ArgumentList.Add("--json");
            // All three streams are redirected, and UseShellExecute must be false for that.
            _process = Process.Start(start);
            lock (_started)
            {
                _started.Add(_process);
            }
            // Replies and events are handed to the thread that started the daemon (the main thread), as
            // the engine's own callbacks are, in the order the daemon wrote them.
            var context = SynchronizationContext.Current;
            // Captured before the handlers are attached, so the context is that of the
            // constructing thread, not of the reader thread that raises these events.
            _process.OutputDataReceived += (sender, e) =>
            {
                // A null Data marks the end of the output stream, not an empty line.
                if (e.Data == null) return;
                // Without a context, OnLine and every event it raises run on the process reader
                // thread.
                if (context == null) OnLine(e.Data);
                else context.Post(_ => OnLine(e.Data), null);
            };
            // Standard error lines skip OnLine and the context and go straight to the error action
            // on the reader thread.
            _process.ErrorDataReceived += (sender, e) => { if (e.Data != null) _errorAction?.Invoke(e.Data); };
            // Reading starts only after both handlers are attached, so no early line is missed.
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        /// <summary>
        /// Ends the daemons this program started that are still running.
        /// </summary>
        public static void KillConnectors()
        {
            lock (_started)
            {
                foreach (var process in _started)
                {
                    // Only processes still running are killed; exited ones are just dropped by the
                    // Clear below.
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                }
                _started.Clear();
            }
        }

        /// <summary>
        /// Level 1 or more passes every line sent to and read from the daemon to the log action.
        /// </summary>
        public void SetLogLevel(int level)
        {
            _logLevel = level;
        }

        public int SendCommand(Command command)
        {
            command.ReceiptNumber = Interlocked.Increment(ref _lastReceipt);
            var line = JsonConvert.SerializeObject(command);
            Log("> " + line);
            // Locking the process keeps lines from two callers from interleaving on standard
            // input. The flush makes the daemon see each command at once.
            lock (_process)
            {
                _process.StandardInput.WriteLine(line);
                _process.StandardInput.Flush();
            }
            // The caller passes this number to ExpectResponse to receive the reply.
            return command.ReceiptNumber;
        }

        /// <summary>
        /// The reply's payload as T; when none comes within timeoutMs, a T with Success false.
        /// </summary>
        public async Task<T> ExpectResponse<T>(int timeoutMs, int receiptNumber) where T : IResponseDTO, new()
        {
            // Called after SendCommand has already written the line. If the reply has come in,
            // Reply returns the source OnLine has already completed and the await below finishes
            // at once.
            var reply = Reply(receiptNumber).Task;
            // Races the reply against a delay. When the delay finishes first the entry is dropped
            // and a failed T is built locally, without any exception.
            if (await Task.WhenAny(reply, Task.Delay(timeoutMs)) != reply)
            {
                lock (_replies)
                {
                    _replies.Remove(receiptNumber);
                }
                return new T { Success = false, ErrorCode = -1, ErrorMessage = "No reply from the daemon within " + timeoutMs + " ms" };
            }
            lock (_replies)
            {
                _replies.Remove(receiptNumber);
            }
            // Reading Result is safe here because WhenAny has already returned the completed reply
            // task.
            return reply.Result.ToObject<T>();
        }

        private TaskCompletionSource<JToken> Reply(int receiptNumber)
        {
            lock (_replies)
            {
                if (!_replies.TryGetValue(receiptNumber, out var reply))
                {
                    // RunContinuationsAsynchronously keeps the awaiting code from running inside
                    // TrySetResult, so OnLine finishes its line before the waiter resumes.
                    _replies[receiptNumber] = reply = new TaskCompletionSource<JToken>(TaskCreationOptions.RunContinuationsAsynchronously);
                }
                return reply;
            }
        }

        private void OnLine(string line)
        {
            Log("< " + line);
            JObject message;
            try
            {
                // A line that is not JSON goes whole to the error action, and nothing else is done
                // with it.
                message = JObject.Parse(line);
            }
            catch (JsonException)
            {
                _errorAction?.Invoke(line);
                return;
            }
            var payload = message["Payload"];
            // Names must match exactly in lower case. A missing EventName casts to null, matches
            // no case, and falls through to reply handling.
            switch ((string)message["EventName"])
            {
                case "devicediscovered":
                    DeviceDiscovered?.Invoke(this, payload.ToObject<DiscoveredDevice>());
                    return;
                case "deviceupdated":
                    DeviceUpdated?.Invoke(this, payload.ToObject<DiscoveredDevice>());
                    return;
                case "deviceremoved":
                    DeviceRemoved?.Invoke(this, payload.ToObject<DiscoveredDevice>());
                    return;
                case "scanfinished":
                    ScanFinished?.Invoke(this, new ScanFinishedEventArgs());
                    return;
                case "devicedisconnected":
                    // These three events expect the payload to be a plain JSON string.
                    DeviceDisconnected?.Invoke(this, (string)payload);
                    return;
                case "frameready":
                    OnFrameReady?.Invoke(this, (string)payload);
                    return;
                case "pinrequest":
                    PairingPinRequested?.Invoke(this, (string)payload);
                    return;
            }
            // A line that names no known event but carries a receipt number is a reply. Its
            // payload completes the waiter, or waits in _replies for one.
            if (message["ReceiptNumber"] != null)
            {
                // TrySetResult ignores a second reply with the same number.
                Reply((int)message["ReceiptNumber"]).TrySetResult(payload);
                return;
            }
            // Lines that are neither an event nor a reply are reported as errors.
            _errorAction?.Invoke(line);
        }

        private void Log(string line)
        {
            // With the default level of 0 nothing is logged.
            if (_logLevel > 0)
            {
                _logAction?.Invoke(line);
            }
        }

        public void Dispose()
        {
            // A daemon that has already exited gets no quit command; writing to it could fail.
            if (_process.HasExited)
            {
                return;
            }
            // Asks the daemon to quit, waits 2000 ms for it to exit, and kills it only if it is
            // still running then.
            SendCommand(new Command { CommandName = "quit" });
            if (!_process.WaitForExit(2000))
            {
                _process.Kill();
            }
        }
    }
}
