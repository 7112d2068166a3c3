/*
 * Runs a console front end for Bluetooth dive computer discovery, pairing, connection and frame
 * exchange. It has two modes, a human text mode and a line-based JSON mode, chosen by command-line
 * flags. Main reads the flags, builds a Windows10DeviceConnector with that mode's PIN callback,
 * hooks discoverer events to printers and enters a read loop; each line goes to ExecuteCommand, or
 * through ParseJsonCommand to ExecuteJsonCommand. Open links live in a shared dictionary keyed by
 * device id, added on a successful connect and removed by each link's own disconnect event.
 * Pairing PINs pass through the static _userProvidedPin field, which the "pin" command writes and
 * the PIN callbacks poll and clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Assets.Scripts.Communication.DeviceCommunication.DataLink;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using SWC_CONSOLE_SCHEMA.Commands;
using SWC_CONSOLE_SCHEMA.DeviceCommunication.Connection;
using SWC_CONSOLE_SCHEMA.DeviceCommunication.DataLink;
using SWC_CONSOLE_SCHEMA.DeviceCommunication.Discovery;
using SWC_CONSOLE_SCHEMA.NamedEvent;
using SWC_NET.DeviceCommunication.Connection.Pairing.Windows10;
using SWC_NET.DeviceCommunication.Connection.Windows10;
using SWC_NET.DeviceCommunication.Discovery.Windows10;

namespace SWC_Console
{
    /// <summary>
    /// Holds all state as static fields, so both interface loops, the command handlers and the
    /// event lambdas they register all see the same discoverer, connector, connection map and
    /// pending PIN.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Created once at startup and shared by both modes; its event handlers are attached in
        /// Main, before any scan command can run.
        /// </summary>
        private static Windows10DeviceDiscoverer _discoverer = new Windows10DeviceDiscoverer();
        /// <summary>
        /// Assigned in Main before either loop starts, because its constructor takes the PIN
        /// callback of the chosen mode; every connect and protocols command relies on it being set.
        /// </summary>
        private static Windows10DeviceConnector _connector;
        
        /// <summary>
        /// Maps a device id, as given to connect, to its open data link; sendframe, readframe,
        /// frames and disconnect only act on ids found here. An entry is removed only by that
        /// link's OnDeviceDisconnected handler, not by the disconnect command itself.
        /// </summary>
        private static Dictionary<string, IDiveComputerDataLink> _connectedComputers =
            new Dictionary<string, IDiveComputerDataLink>();

        /// <summary>
        /// Set by -j or --json in Main and read again by DiscovererOnOnDeviceDiscovered to choose
        /// between the wrapped event and the bare device object.
        /// </summary>
        private static bool JsonInterfaceEnabled;

        /// <summary>
        /// Both PIN callbacks poll every 100 ms until this many seconds pass, so a PIN must arrive
        /// within about 600 checks or pairing gets null.
        /// </summary>
        private static int PAIRING_TIMEOUT_SECONDS = 60;
        /// <summary>
        /// One-slot handoff between the pin command and a waiting PIN callback: null means no PIN
        /// is waiting, and the callback resets it to null when it takes the value, so each PIN is
        /// used once.
        /// </summary>
        private static string _userProvidedPin;

        static void Main(string[] args)
        {
            // Every argument is checked before either mode starts, and any unknown argument prints
            // usage and exits; "-j -x" and "-x -j" both exit without running a loop.
            foreach (var a in args)
            {
                // Lowercased first, so "--JSON" and "-J" match as well.
                switch (a.ToLowerInvariant() )
                {
                    case "--help":
                    case "-h":
                        PrintArgsHelp();
                        return;
                    case "--json":
                    case "-j":
                        JsonInterfaceEnabled = true;
                        break;
                    default:
                        PrintArgsHelp();
                        return;
                }
            }


            // JSON mode subscribes to all four discoverer events so a client sees discovery,
            // removal, updates and scan end; human mode further down only subscribes to discovery
            // and scan end.
            if (JsonInterfaceEnabled)
            {
                // The JSON PIN callback emits a pinrequest event instead of writing a text prompt,
                // so stdout carries only JSON lines in this mode.
                _connector = new Windows10DeviceConnector(GetPinFromJsonFunc);
                _discoverer.OnDeviceDiscovered += DiscovererOnOnDeviceDiscovered;
                _discoverer.OnDeviceRemoved += DiscovererOnOnDeviceRemoved;
                _discoverer.OnDeviceUpdated += DiscovererOnOnDeviceUpdated;
                _discoverer.OnScanFinished += DiscovererOnOnScanFinished;
                // Returns once the loop ends on a quit command or on end of input, so the human
                // setup below never runs in JSON mode.
                JsonInterfaceLoop();
                return;
            }


            //HumanInterface
            _connector = new Windows10DeviceConnector(GetPinFromHumanFunc);
            // Printed after the connector is built and before any events are hooked or any input
            // is read.
            PrintHumanPreamble();
            _discoverer.OnDeviceDiscovered += DiscovererOnOnDeviceDiscovered;
            _discoverer.OnScanFinished += DiscovererOnOnScanFinished;
            HumanInterfaceLoop();
        }

        /// <summary>
        /// Reads text commands until a line equal to "quit" in any letter case; the quit line is
        /// still passed to ExecuteCommand, where it does nothing.
        /// </summary>
        private static void HumanInterfaceLoop()
        {
            // UTF8 input encoding keeps non-ASCII characters in typed device ids and arguments
            // intact.
            System.Console.InputEncoding = System.Text.Encoding.UTF8;
            var input = string.Empty;
            // The check runs before the next read, so the line that holds "quit" is still
            // dispatched before the loop stops.
            while (!string.Equals(input, "quit", StringComparison.OrdinalIgnoreCase))
            {

                input = System.Console.ReadLine();
                // ExecuteCommand is async void and is not awaited, so the loop can read the next
                // line while a scan, connect or pair is still running; a pair that is waiting for
                // a PIN can therefore receive a pin command typed afterwards.
                ExecuteCommand(input);
            }
        }

        /// <summary>
        /// Reads one JSON command per line until a parsed quit command or end of input; malformed
        /// lines are reported and skipped without stopping the loop.
        /// </summary>
        private static void JsonInterfaceLoop()
        {
            // UTF8 input encoding keeps non-ASCII characters in the JSON lines intact.
            System.Console.InputEncoding = System.Text.Encoding.UTF8;
            // Declared outside the loop so the while condition can see the last parsed command; a
            // null from a malformed line keeps the loop going.
            Command command = null;
            do
            {
                var input = System.Console.ReadLine();
                // The end of the input (the program that started the daemon has ended) ends the
                // daemon too.
                if (input == null)
                {
                    return;
                }
                // Returns null when the line was rejected, after the rejection has already been
                // written to stdout.
                command = ParseJsonCommand(input);
                if (command != null)
                {
                    // Not awaited because ExecuteJsonCommand is async void, so a pair blocked
                    // waiting for a PIN does not stop this loop from reading the pin command that
                    // answers it.
                    ExecuteJsonCommand(command);
                }
            } while ((command == null || !string.Equals(command.CommandName, "quit",StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Parses each line twice: first as the base Command to learn its name, then again as the
        /// matching subtype for commands that carry arguments. For example, a line named "connect"
        /// is read first as Command and then as ConnectCommand, so ExecuteJsonCommand can cast it
        /// back with "as".
        /// </summary>
        private static Command ParseJsonCommand(string input)
        {
            Command command = null;

            // Any exception from invalid JSON becomes error code 1, printed without a receipt
            // number because none could be read.
            try
            {
                command = JsonConvert.DeserializeObject<Command>(input);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(JsonConvert.SerializeObject(new CommandError { ErrorCode = 1, ErrorMessage = "Malformed Command. Check Syntax: " + input }));
                return null;
            }

            // DeserializeObject can succeed yet yield null, for example on the literal null, so
            // this case gets the same code 1 reply.
            if (command == null)
            {
                System.Console.WriteLine(JsonConvert.SerializeObject(new CommandError { ErrorCode = 1, ErrorMessage = "Malformed Command. Check Syntax: " + input }));
                return null;
            }

            // Matching here is case-sensitive, so "Scan" gets the unknown-command reply even
            // though ExecuteJsonCommand lowercases names later.
            switch (command.CommandName)
            {
                case "devices":
                case "quit":
                case "stopscan":
                case "scantypes":
                case "bondeddevices":
                case "version":
                    // Commands without arguments keep the base Command instance, since their
                    // handlers only read CommandName and ReceiptNumber.
                    return command;
                case "scan":
                    return ParseCommandWithArgs<ScanCommand>(input);
                case "connect":
                    return ParseCommandWithArgs<ConnectCommand>(input);
                case "sendframe":
                    return ParseCommandWithArgs<SendFrameCommand>(input);
                case "readframe":
                    return ParseCommandWithArgs<ReadFrameCommand>(input);
                case "disconnect":
                    return ParseCommandWithArgs<DisconnectCommand>(input);
                case "pair":
                    return ParseCommandWithArgs<PairCommand>(input);
                case "unpair":
                    return ParseCommandWithArgs<UnPairCommand>(input);
                case "frames":
                    return ParseCommandWithArgs<GetFramesAvailableCommand>(input);
                case "pin":
                    return ParseCommandWithArgs<PinCommand>(input);
                case "protocols":
                    return ParseCommandWithArgs<GetProtocolsCommand>(input);
                default:
                    // Unlike the parse failures, this reply carries the receipt number, because
                    // the base parse succeeded and supplied it.
                    EmitJsonResponse(command.ReceiptNumber, new CommandError { ErrorCode = 2, ErrorMessage = "Unknown command: " + command.CommandName });
                    return null;
            }
        }

        /// <summary>
        /// Deserializes the same line again as the concrete type T, so the fields of that command
        /// type are filled in; the result comes back typed as Command, and a JSON error is reported
        /// as code 1 and yields null.
        /// </summary>
        private static Command ParseCommandWithArgs<T>(string input) where T: Command
        {
            Command command = null;
            try
            {
                command = JsonConvert.DeserializeObject<T>(input) as Command;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(JsonConvert.SerializeObject(new CommandError { ErrorCode = 1, ErrorMessage = "Malformed Command. Check Syntax: " + input }));
                return null;
            }

            return command;
        }

        /// <summary>
        /// Each discoverer handler writes one JSON line made of an event name and the event's
        /// payload, so a client can tell events from command responses, which carry a receipt
        /// number instead.
        /// </summary>
        private static void DiscovererOnOnScanFinished(object sender, ScanFinishedEventArgs e)
        {
            // The event named scanfinished carries the discoverer's ScanFinishedEventArgs
            // unchanged as its payload.
            var eventWithPayload = new NamedEventWithPayload<ScanFinishedEventArgs> { EventName = "scanfinished", Payload = e };
            System.Console.WriteLine(JsonConvert.SerializeObject(eventWithPayload));
        }

        private static void DiscovererOnOnDeviceUpdated(object sender, DiscoveredDevice e)
        {
            // Only subscribed in JSON mode, so human mode never prints update events.
            var eventWithPayload = new NamedEventWithPayload<DiscoveredDevice> { EventName = "deviceupdated", Payload = e };
            System.Console.WriteLine(JsonConvert.SerializeObject(eventWithPayload));
        }

        private static void DiscovererOnOnDeviceRemoved(object sender, DiscoveredDevice e)
        {
            // Only subscribed in JSON mode, like the update handler.
            var eventWithPayload = new NamedEventWithPayload<DiscoveredDevice> { EventName = "deviceremoved", Payload = e };
            System.Console.WriteLine(JsonConvert.SerializeObject(eventWithPayload));
        }


        //this is just an echo back, as this device does not bother tracking the device characteristics,
        //it simply splits on independent (can be discovered mutliple times) and dependent (based on information from
        //connector/ data service lists device characteristics)
        private static void DiscovererOnOnDeviceDiscovered(object sender, DiscoveredDevice e)
        {
            // The same handler serves both modes, so the global flag picks the output shape:
            // wrapped as devicediscovered in JSON mode, the bare serialized device in human mode.
            if (JsonInterfaceEnabled)
            {
                var eventWithPayload = new NamedEventWithPayload<DiscoveredDevice> { EventName = "devicediscovered", Payload = e };
                System.Console.WriteLine(JsonConvert.SerializeObject(eventWithPayload));
            }
            else
            {
                System.Console.WriteLine(JsonConvert.SerializeObject(e));
            }
        }

        /// <summary>
        /// Splits the line on single spaces: the first token is the command and the rest are its
        /// arguments. "connect AB12 1" gives command "connect" with args ["AB12", "1"]. Two spaces
        /// in a row make an empty token, so "scan  1" gives args ["", "1"]; the empty first token
        /// fails TryParse and prints scan help.
        /// </summary>
        private static async void ExecuteCommand(string input)
        {
            // Convert.ToChar(" ") is the space character, so only spaces separate tokens and tabs
            // stay inside a token.
            var command = input.Split(Convert.ToChar(" ")).FirstOrDefault();
            var args = input.Split(Convert.ToChar(" ")).Skip(1).ToArray();

            // Lowercased, so "SCAN 1" runs the scan case.
            switch (command.ToLowerInvariant())
            {
                // Both words do nothing here; only "quit" ends HumanInterfaceLoop, whose own check
                // stops the loop.
                case "quit":
                case "exit":
                    break;
                case "scantypes":
                    // Prints one "value:name" line per scan type, such as "1:" followed by what
                    // ScanType.Stringify returns, so the number can be typed into scan.
                    var types = await _discoverer.GetAvailableScanTypesAsync();
                    var typestring = types.AvailableScanTypes.Select(i =>
                        string.Format("{0}:{1}", i, ScanType.Stringify(i)));
                    System.Console.WriteLine(string.Join("\n", typestring));
                    break;
                case "devices":
                    // Projects the map into ConnectedComputer records holding the key and the
                    // link's connection type, and prints them as a JSON array.
                    System.Console.WriteLine(JsonConvert.SerializeObject(_connectedComputers.Select(pair => new ConnectedComputer { ConnectionType = pair.Value.ConnectionType, DeviceId = pair.Key }).ToArray() ));
                    break;
                case "bondeddevices":
                    var bondedDevices = await _discoverer.GetBondedDevicesAsync();
                    System.Console.WriteLine(JsonConvert.SerializeObject(bondedDevices ,Formatting.Indented));
                    break;
                case "scan":
                    // Needs an integer scan type as the first argument; "scan abc" or a bare
                    // "scan" prints scan help instead.
                    if (args.Length >= 1 && int.TryParse(args[0], out int scanType))
                    {
                        var scanresult = await _discoverer.ScanForDevicesAsync(scanType);
                        // Only a failure to start is printed; devices found later arrive through
                        // DiscovererOnOnDeviceDiscovered.
                        if (!scanresult.Success)
                        {
                            System.Console.WriteLine("Could not start scan:" + JsonConvert.SerializeObject(scanresult));
                        }
                    }
                    else
                    {
                        PrintHelp(command);
                    }
                    break;
                case "stopscan":
                    var stopResult = await _discoverer.StopScanForDevicesAsync();

                    // Only a failure is printed; a successful stop prints nothing here.
                    if (!stopResult.Success)
                    {
                        System.Console.WriteLine("Could not stop scan:" + JsonConvert.SerializeObject(stopResult));
                    }

                    break;
                case "protocols":
                    // Takes the device id first and the connection type second; the type must
                    // parse as an integer or protocols help is printed.
                    if (args.Length >= 2 && int.TryParse(args[1], out var connectionType))
                    {
                        // Only BTClassic and BTLE are named as valid, and the message lists their
                        // numeric values.
                        if (connectionType != (int) DeviceConnectionType.BTClassic && connectionType != (int) DeviceConnectionType.BTLE)
                        {
                            System.Console.WriteLine("Invalid connection type:" + JsonConvert.SerializeObject(connectionType));
                            System.Console.WriteLine($"Valid connection types are : {(int) DeviceConnectionType.BTClassic} (Classic) or {(int) DeviceConnectionType.BTLE} (BTLE).");
                        }
                        System.Console.WriteLine($"{JsonConvert.SerializeObject(await _connector.GetAvailableConnectionProtocols(args[0], connectionType))}");
                        
                    }
                    else
                    {
                        PrintHelp(command);
                    }
                    break;
                case "connect":
                    // Takes the device id first and a protocol number second, and passes that
                    // number as the protocol argument of ConnectToDeviceAsync.
                    if (args.Length >= 2 && int.TryParse(args[1], out var protocol))
                    {
                        // A device already in the map is reported as connected from the stored
                        // link's type and protocol, without calling the connector again.
                        if (_connectedComputers.ContainsKey(args[0]))
                        {
                            var result = new ConnectionResult
                            { Success = true, DeviceId = args[0], ConnectionType = _connectedComputers[args[0]].ConnectionType, ConnectionProtocol = _connectedComputers[args[0]].ConnectionProtocol };
                            System.Console.WriteLine("Already Connected:" + JsonConvert.SerializeObject(result));
                            break;
                        }
                        
                        //This is the single longest blocking operation this program performs, since connecting to tordefen bt devices requires pairing
                        //then finding which of several known uuids are in use/broadcasting. Should only take a couple seconds at worst.
                        var res = await _connector.ConnectToDeviceAsync(args[0], protocol);
                        if (res.Success)
                        {
                            // Stored before the handlers are attached, and the disconnect handler
                            // removes by the id the event supplies, so the map entry lasts until
                            // the link reports the disconnect.
                            _connectedComputers[args[0]] = res.DeviceConnection;
                            _connectedComputers[args[0]].OnDeviceDisconnected += (object sender, string deviceId) =>
                            {
                                System.Console.WriteLine("Disconnected:" + deviceId);
                                _connectedComputers.Remove(deviceId);
                            };

                            _connectedComputers[args[0]].OnFrameReady += (object sender, EventArgs eventArgs) =>
                            {
                            };
                            // Built from both the connector result and the new link, so the
                            // printed line shows the error fields along with the type and protocol
                            // in use.
                            var result = new ConnectionResult
                            {
                                Success = res.Success, ErrorMessage = res.ErrorMessage, ErrorCode = res.ErrorCode,
                                DeviceId = args[0], ConnectionType = res.DeviceConnection.ConnectionType, ConnectionProtocol = res.DeviceConnection.ConnectionProtocol
                            };
                            System.Console.WriteLine("Connected:" + JsonConvert.SerializeObject(result));
                            
                        }
                        else
                        {
                            // On failure nothing is added to the map, so data commands for this id
                            // keep reporting it as not connected.
                            System.Console.WriteLine("Could not connect:" + JsonConvert.SerializeObject(res));

                        }
                    }
                    else
                    {
                        PrintHelp(command);
                    }
                    break;
                case "pair":
                    // Reuses the connectionType variable declared by "out var" in the protocols
                    // case, since that declaration is in scope for the whole switch block.
                    if (args.Length >= 2 && int.TryParse(args[1], out connectionType))
                    {
                        // GetPinFromHumanFunc may block, polling for up to PAIRING_TIMEOUT_SECONDS
                        // while the user types "pin", which works because HumanInterfaceLoop does
                        // not wait for this method.
                        var res = await Windows10DevicePairing.PairDeviceAsync(args[0], connectionType, GetPinFromHumanFunc);
                        if (!res.Success)
                        {
                            System.Console.WriteLine("Could not pair:" + JsonConvert.SerializeObject(res));
                            break;
                        }
                        System.Console.WriteLine("Paired:" + JsonConvert.SerializeObject(res));
                    }
                    else
                    {
                        PrintHelp(command);
                    }
                    break;
                case "pin":
                    if (args.Length >= 1)
                    {
                        // Stored for the next PIN callback to pick up; a PIN given before pairing
                        // asks for one stays here and is used by the next pairing that asks.
                        _userProvidedPin = args[0];
                        System.Console.WriteLine("Checking Pin. Please wait.");

                    }
                    else
                    {
                        PrintHelp(command);
                    }
                    break;

                case "unpair":
                    if (args.Length >= 2 && int.TryParse(args[1], out connectionType))
                    {
                        // Takes the device id and an integer connection type, like pair, but no
                        // PIN callback.
                        var res = await Windows10DevicePairing.UnpairAsync(args[0], connectionType);
                        if (!res.Success)
                        {
                            System.Console.WriteLine("Could not unpair:" + JsonConvert.SerializeObject(res));
                            break;
                        }
                        System.Console.WriteLine("Unpaired:" + JsonConvert.SerializeObject(res));
                    }
                    else
                    {
                        PrintHelp(command);
                    }
                    break;
                case "disconnect":
                    if (args.Length >= 1)
                    {
                        // Only ids in the map can be disconnected; the entry stays until the
                        // link's OnDeviceDisconnected handler removes it, so success reads
                        // "Disconnect sent" rather than disconnected.
                        if (_connectedComputers.ContainsKey(args[0]))
                        {
                            
                            var res = await _connectedComputers[args[0]].Disconnect();
                            if (!res.Success)
                            {
                                System.Console.WriteLine("Could not disconnect:" + JsonConvert.SerializeObject(res));
                                break;
                            }
                            System.Console.WriteLine("Disconnect sent:" + JsonConvert.SerializeObject(res));
                        }
                        else
                        {
                            System.Console.WriteLine("Could not disconnect: device [" + args[0] + "] is not in the list of connected devices.");
                        }
                    }
                    else
                    {
                        PrintHelp(command);
                    }

                    break;
                case "sendframe":
                    // Takes the device id first and the frame as one hex string second, so the
                    // frame cannot contain spaces.
                    if (args.Length >= 2)
                    {
                        if(!_connectedComputers.ContainsKey(args[0]))
                        {
                            System.Console.WriteLine("Could not send: device [" + args[0] + "] is not in the list of connected devices.");
                            break;
                        }
                        // An odd length or a non-hex character is rejected because StringToByteArray
                        // reads two hex digits at a time and throws on either.
                        if(args[1].Length % 2 != 0 || !args[1].All(Uri.IsHexDigit))
                        {
                            System.Console.WriteLine("Frame data is invalid. Data must be hex digit pairs e.g., 34f354");
                            break;
                        }
                        // Hex digits in either case are accepted: "0aFF" becomes the bytes 0x0A
                        // and 0xFF.
                        var frameBytes = StringToByteArray(args[1]);
                        var res = await _connectedComputers[args[0]].SendAsync(frameBytes);
                        if (!res.Success)
                        {
                            System.Console.WriteLine("Could not send:" + JsonConvert.SerializeObject(res));
                            break;
                        }
                        System.Console.WriteLine("Sent:" + JsonConvert.SerializeObject(res));
                    }
                    else
                    {
                        PrintHelp(command);
                    }
                    break;
                case "readframe":
                    // Takes the device id and a timeout, in milliseconds according to the help
                    // text; a timeout that is not an integer prints readframe help.
                    if (args.Length >= 2 && int.TryParse(args[1], out var timeout))
                    {
                        
                        if(!_connectedComputers.ContainsKey(args[0]))
                        {
                            System.Console.WriteLine("Could not read: device [" + args[0] + "] is not in the list of connected devices.");
                            break;
                        }
                        var res = await _connectedComputers[args[0]].readFrameAsync(timeout);
                        if(!res.Success) {
                            System.Console.WriteLine("Could not read:" + JsonConvert.SerializeObject(res));
                            break;
                        }
                        // Each byte prints as two uppercase hex digits, so the bytes 0x0A and 0xFF
                        // print as "read:0AFF", and an empty frame prints just "read:".
                        System.Console.WriteLine("read:" + string.Join("", res.Data.Select(b => b.ToString("X2"))));
                    }
                    else
                    {
                        PrintHelp(command);
                    }
                    break;
                case "frames":
                    if (args.Length >= 1)
                    {

                        if (!_connectedComputers.ContainsKey(args[0]))
                        {
                            System.Console.WriteLine("Device [" + args[0] + "] is not in the list of connected devices.");
                            break;
                        }

                    // Reports the link's FramesReady count of frames received but not yet read.
                    System.Console.WriteLine($"Frames ready to read: {_connectedComputers[args[0]].FramesReady}");
                        
                    }
                    else
                    {
                        PrintHelp(command);
                    }
                    break;
                case "version":
                    // Reports the same API version 2 that the preamble prints.
                    System.Console.WriteLine("API Version 2");
                    break;
                case "help":
                    // With no argument the empty string reaches PrintHelp's default case, which
                    // prints the generic command list.
                    PrintHelp((args.Length > 0 ? args[0] : string.Empty));
                    break;
                default:
                    System.Console.WriteLine("Command not recognized.");
                    // Every name that lands here is missing from PrintHelp's cases too, so this
                    // always ends in the generic help.
                    PrintHelp(command);
                    break;
            }
                    
                
                

        }

        //Simple function to retrieve pin needed for pairing from user (in human interface mode)
        private static string GetPinFromHumanFunc(string bluetoothId)
        {
            // Prompts only when no PIN is already waiting; a PIN entered earlier is taken on the
            // first poll, about 100 ms in, without a prompt. The loop blocks its calling thread
            // with Wait, checks every 100 ms and returns null after PAIRING_TIMEOUT_SECONDS.
            if (_userProvidedPin == null)
            {
                System.Console.WriteLine("Use the pin command to complete pairing for device " + bluetoothId + ".");
            }
            // DateTime.Now is read once as the start, so the whole wait is bounded by
            // PAIRING_TIMEOUT_SECONDS however many polls run.
            var timeoutStart = DateTime.Now;
            while (DateTime.Now - timeoutStart < TimeSpan.FromSeconds(PAIRING_TIMEOUT_SECONDS))
            {
                System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(100)).Wait();
                if (_userProvidedPin != null)
                {
                    //in case this method is called again for another device.
                    var pin = _userProvidedPin;
                    _userProvidedPin = null;
                    return pin;
                }
            }
            // Reached only when no PIN arrived in time; returning null is how the pairing call
            // learns that no PIN was given.
            System.Console.WriteLine("Timeout providing pin. Please try pairing again.");
            return null;
        }

        /// <summary>
        /// Runs a command already parsed by ParseJsonCommand; cases with arguments cast back with
        /// "as" to the subtype chosen there. Replies go through EmitJsonResponse with the command's
        /// receipt number, so a client can match them to its requests even though commands may
        /// finish out of order.
        /// </summary>
        private static async void ExecuteJsonCommand(Command command)
        {
            // Lowercased here, though ParseJsonCommand has already matched the name
            // case-sensitively.
            switch (command.CommandName.ToLowerInvariant())
            {
                case "quit":
                    break;
                case "scantypes":
                    var types = await _discoverer.GetAvailableScanTypesAsync();
                    // Replies with the discoverer's scan type result as it is, without any text
                    // formatting.
                    EmitJsonResponse(command.ReceiptNumber, types);
                    break;
                case "devices":
                    // Same projection as the human devices command: the map key plus each link's
                    // connection type.
                    var devices = _connectedComputers.Select(pair => new ConnectedComputer { ConnectionType = pair.Value.ConnectionType, DeviceId = pair.Key}).ToArray();
                    EmitJsonResponse(command.ReceiptNumber, devices);
                    break;
                case "bondeddevices":
                    var bondedDevices = await _discoverer.GetBondedDevicesAsync();
                    // Wraps the bonded list in a result marked Success, with the list copied into
                    // an array.
                    var result = new GetBondedDevicesResult{Success = true, BondedDevices = bondedDevices.ToArray()};
                    EmitJsonResponse(command.ReceiptNumber, result);
                    break;
                case "scan":
                    var scanCommand = command as ScanCommand;
                    // The command's ConnectionType is passed as the scan type; found devices then
                    // arrive as devicediscovered events.
                    var scanresult = await _discoverer.ScanForDevicesAsync( scanCommand.ConnectionType);

                    EmitJsonResponse(command.ReceiptNumber, scanresult);
                    break;
                case "stopscan":
                    var stopResult = await _discoverer.StopScanForDevicesAsync();

                    // Replies with the stop result whether or not the stop succeeded.
                    EmitJsonResponse(command.ReceiptNumber, stopResult);
                    break;
                case "connect":
                    var connectCommand = command as ConnectCommand;
                    
                        //This is the single longest blocking operation this program performs, since connecting to tordefen bt devices requires pairing
                        //then finding which of several known uuids are in use/broadcasting. Should only take a couple seconds at worst.
                        var res = await _connector.ConnectToDeviceAsync(connectCommand.DeviceID, connectCommand.ConnectionType);
                        // A result is always emitted; its connection type and protocol are filled
                        // in only when the connect succeeded.
                        var retobj = new ConnectionResult();
                        retobj.Success = res.Success;
                        retobj.ErrorMessage = res.ErrorMessage;
                        retobj.ErrorCode = res.ErrorCode;
                        retobj.DeviceId = connectCommand.DeviceID;
                        if (res.Success)
                        {
                            // Indexer assignment replaces any link already stored under this id
                            // rather than throwing.
                            _connectedComputers[connectCommand.DeviceID] = res.DeviceConnection;
                            // Emits devicedisconnected and then drops the entry, so later commands
                            // for this id get the unknown-device reply.
                            _connectedComputers[connectCommand.DeviceID].OnDeviceDisconnected += (object sender, string deviceId) =>
                            {

                                var eventWithPayload = new NamedEventWithPayload<string>
                                    { EventName = "devicedisconnected", Payload = deviceId };
                                System.Console.WriteLine(JsonConvert.SerializeObject(eventWithPayload));
                                _connectedComputers.Remove(deviceId);
                            };

                            // The lambda captures the command's DeviceID, so each frameready event
                            // names the device whose link raised it.
                            _connectedComputers[connectCommand.DeviceID].OnFrameReady += (object sender, EventArgs eventArgs) =>
                            {
                                var eventWithPayload = new NamedEventWithPayload<string>
                                    { EventName = "frameready", Payload = connectCommand.DeviceID };
                                System.Console.WriteLine(JsonConvert.SerializeObject(eventWithPayload));
                            };
                            retobj.ConnectionType = res.DeviceConnection.ConnectionType;
                            retobj.ConnectionProtocol = res.DeviceConnection.ConnectionProtocol;
                            
                        }

                        EmitJsonResponse(command.ReceiptNumber, retobj);
                    break;
                case "pair":
                    var pairCommand = command as PairCommand;
                    
                        // Uses the JSON PIN callback, which emits pinrequest; the client answers
                        // with a pin command, read by JsonInterfaceLoop while this pairing waits.
                        var pairRes = await Windows10DevicePairing.PairDeviceAsync(pairCommand.DeviceID, pairCommand.ConnectionType, GetPinFromJsonFunc);
                        EmitJsonResponse(command.ReceiptNumber, pairRes);
                    break;
                case "unpair":
                    var unpairCommand = command as UnPairCommand;
                    // Replies with UnpairAsync's result unchanged, whether or not it succeeded.
                    var unpairRes = await Windows10DevicePairing.UnpairAsync(unpairCommand.DeviceID, unpairCommand.ConnectionType);
                        EmitJsonResponse(command.ReceiptNumber, unpairRes);
                    break;
                case "protocols":
                    var protocolsCommand = command as GetProtocolsCommand;
                    // Replies with the protocols found for the given device id and connection
                    // type.
                    var protocolRes = await _connector.GetAvailableConnectionProtocols(protocolsCommand.DeviceID, protocolsCommand.ConnectionType);
                    EmitJsonResponse(command.ReceiptNumber, protocolRes);
                    break;
                case "disconnect":
                    var dcCommand = command as DisconnectCommand;
                    if (!_connectedComputers.ContainsKey(dcCommand.DeviceID))
                    {
                        // The same negative error code is used by every unknown-device reply in
                        // this method.
                        EmitJsonResponse(command.ReceiptNumber, new DisconnectFromDiveComputerResult { ErrorMessage = "Device is not in the list of connected dive computers",Success = false, ErrorCode = -4919});
                        break;
                    }
                    // As in human mode, the map entry is removed only when the link raises
                    // OnDeviceDisconnected.
                    var disconnectRes = await _connectedComputers[dcCommand.DeviceID].Disconnect();
                    EmitJsonResponse(command.ReceiptNumber, disconnectRes);
                    break;
                case "sendframe":
                    var sendCommand = command as SendFrameCommand;
                    if (!_connectedComputers.ContainsKey(sendCommand.DeviceID))
                    {
                        EmitJsonResponse(command.ReceiptNumber, new DataLinkSendResult { ErrorMessage = "Device is not in the list of connected dive computers",Success = false, ErrorCode = -4919});
                        break;
                    }
                    // The frame's bytes come from the command's Data field, so no hex parsing is
                    // done in this mode.
                    var sendRes = await _connectedComputers[sendCommand.DeviceID].SendAsync(sendCommand.Data);
                    EmitJsonResponse(command.ReceiptNumber, sendRes);
                    break;
                case "readframe":
                    var readCommand = command as ReadFrameCommand;
                    if (!_connectedComputers.ContainsKey(readCommand.DeviceID))
                    {
                        EmitJsonResponse(command.ReceiptNumber, new DataLinkSendResult {ErrorMessage = "Device is not in the list of connected dive computers",Success = false, ErrorCode = -4919});
                        break;
                    }

                    // Waits at most readCommand.Timeout for a frame and replies with the read
                    // result as it is.
                    var readRes = await _connectedComputers[readCommand.DeviceID].readFrameAsync(readCommand.Timeout);
                    EmitJsonResponse(command.ReceiptNumber, readRes);
                    break;
                case "frames":
                    var framesCommand = command as GetFramesAvailableCommand;
                    if (!_connectedComputers.ContainsKey(framesCommand.DeviceID))
                    {
                        EmitJsonResponse(command.ReceiptNumber, new DataLinkSendResult {ErrorMessage = "Device is not in the list of connected dive computers",Success = false, ErrorCode = -4919});
                        break;
                    }

                    // The count of unread frames is sent as the Data of a successful
                    // DataLinkReadResult<int>.
                    EmitJsonResponse(command.ReceiptNumber, new DataLinkReadResult<int> {Success = true, Data = _connectedComputers[framesCommand.DeviceID].FramesReady});
                    break;
                case "pin":
                    var pinCommand = command as PinCommand;
                    // No reply is emitted; the value is consumed by a waiting GetPinFromJsonFunc,
                    // or by the next one that runs.
                    _userProvidedPin = pinCommand.Pin;
                    break;
                case "version":
                    // The payload is the bare integer 2.
                    EmitJsonResponse(command.ReceiptNumber, 2);
                    break;
                default:
                    var err = new CommandError{ErrorCode = 2,ErrorMessage = "Unknown command: " + command.CommandName};
                    EmitJsonResponse(command.ReceiptNumber, err);
                    break;
            }
        }

        /// <summary>
        /// Emits a pinrequest event naming the device when no PIN is waiting, then polls every 100
        /// ms and takes and clears the first PIN it sees. On timeout it returns null and prints
        /// nothing, so stdout keeps only JSON lines.
        /// </summary>
        private static string GetPinFromJsonFunc(string deviceId)
        {
            if (_userProvidedPin == null)
            {
                var eventWithPayload = new NamedEventWithPayload<string> { EventName = "pinrequest", Payload = deviceId };
                System.Console.WriteLine(JsonConvert.SerializeObject(eventWithPayload));
            }
            var timeoutStart = DateTime.Now;
            while (DateTime.Now - timeoutStart < TimeSpan.FromSeconds(PAIRING_TIMEOUT_SECONDS))
            {
                // Wait blocks the thread running the pairing call, not JsonInterfaceLoop, so pin
                // commands can still be read while it waits.
                Task.Delay(TimeSpan.FromMilliseconds(100)).Wait();
                if (_userProvidedPin != null)
                {
                    var pin = _userProvidedPin;
                    _userProvidedPin = null;
                    return pin;
                }
            }
            return null;
        }

        /// <summary>
        /// Every command reply is one line holding the receipt number and the payload; unsolicited
        /// events use NamedEventWithPayload instead.
        /// </summary>
        private static void EmitJsonResponse<T>(int receiptNumber, T payload)
        {
            var cmd = new CommandResponseWithPayload<T> { 
                ReceiptNumber = receiptNumber,
                Payload = payload
            };
            System.Console.WriteLine(JsonConvert.SerializeObject(cmd));
        }

        /// <summary>
        /// Takes each even index and parses the two characters from there as one base-16 byte:
        /// "1a2B" uses indices 0 and 2 and gives 0x1A and 0x2B. An empty string gives an empty
        /// array.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                .ToArray();
        }

        /// <summary>
        /// Lowercases the name; any name without a case, including "version", "exit" and the empty
        /// string, falls to the generic list.
        /// </summary>
        private static void PrintHelp(string command)
        {
            switch (command.ToLowerInvariant())
            {
                case "scantypes":
                    System.Console.WriteLine("scantypes");
                    System.Console.WriteLine("\tReturns available Bluetooth scan types. No arguments");
                    break;
                case "scan":
                    System.Console.WriteLine("scan scanType");
                    System.Console.WriteLine("\tScans for devices using the specified scan type (integer)");
                    break;
                case "stopscan":
                    System.Console.WriteLine("stopscan");
                    System.Console.WriteLine("\tStops the scan in progress.");
                    break;
                case "protocols":
                    System.Console.WriteLine("protocols deviceID connectionType");
                    System.Console.WriteLine("\tReturns a list of the protocols that are available on this dc.");
                    // Prints the numeric values of the ConnectionProtocol members, which are the
                    // numbers connect expects as its protocol argument.
                    System.Console.WriteLine($"\tProtocols can be {(int)ConnectionProtocol.DCAN} (DiveCAN), {(int)ConnectionProtocol.PCHMP} (PCHMP) or {(int)ConnectionProtocol.Unknown} (Unknown)");
                    break;
                case "connect":
                    System.Console.WriteLine("connect deviceID connectionType");
                    System.Console.WriteLine("\tConnects to the specified device.");
                    break;
                case "bondeddevices":
                    System.Console.WriteLine("bondeddevices");
                    System.Console.WriteLine("\tReturns all devices that are bonded with this machine");
                    break;
                case "devices":
                    System.Console.WriteLine("devices");
                    System.Console.WriteLine("\tPrints the list of currently connected computers.");
                    break;
                case "pair":
                    System.Console.WriteLine("pair deviceID connectionType");
                    System.Console.WriteLine("\tpairs the specified device.");
                    break;
                case "pin":
                    System.Console.WriteLine("pin pin_number");
                    System.Console.WriteLine("\ttells the pairing system to use the specified pin (once only). Currently supported for BTLE only.");
                    break;
                case "unpair":
                    System.Console.WriteLine("unpair deviceID connectionType");
                    System.Console.WriteLine("\tunpairs the specified device.");
                    break;
                case "sendframe":
                    System.Console.WriteLine("sendframe deviceID bytes");
                    System.Console.WriteLine("\tsends bytes to the specified device.");
                    System.Console.WriteLine("\tNote that the byte format requires two hex characters per byte.");
                    System.Console.WriteLine("\tBytes will be chunked if needed (but not SLIP encoded) before sending.");
                    break;
                case "frames":
                    System.Console.WriteLine("frames deviceID ");
                    System.Console.WriteLine("\treturns the number of frames that the device has sent that have not yet been read.");
                    break;
                case "readframe":
                    System.Console.WriteLine("readframe deviceID timeout_ms");
                    System.Console.WriteLine("\treads bytes from the specified device.");
                    System.Console.WriteLine("\tTimeout will occur if the device has not sent bytes before timeout_ms elapses.");
                    System.Console.WriteLine("\tBytes will dechunked if needed, but will not be slip decoded before writing to screen.");
                    break;
                case "disconnect":
                    System.Console.WriteLine("disconnect deviceID");
                    System.Console.WriteLine("\tdisconnects from the specified device.");
                    break;
                case "help":
                    System.Console.WriteLine("help [command]");
                    System.Console.WriteLine("\tPrints useful help messages");
                    break;
                case "quit":
                    System.Console.WriteLine("quit");
                    System.Console.WriteLine("\tQuits the program");
                    break;
                default:
                    PrintGenericHelp();
                    break;
            }
        }

        /// <summary>
        /// Groups the commands by area; the per-command details come from PrintHelp.
        /// </summary>
        private static void PrintGenericHelp()
        {
            System.Console.WriteLine("-=-=-=Help-=-=-=-");
            System.Console.WriteLine("Available Commands: (type help commandName for more info)");
            System.Console.WriteLine();
            System.Console.WriteLine("Discovery");
            System.Console.WriteLine("\tscantypes");
            System.Console.WriteLine("\tscan");
            System.Console.WriteLine("\tstopscan");
            System.Console.WriteLine("\tbondeddevices");
            System.Console.WriteLine("Connection");
            System.Console.WriteLine("\tprotocols");
            System.Console.WriteLine("\tconnect");
            System.Console.WriteLine("DataLink");
            System.Console.WriteLine("\tsendframe");
            System.Console.WriteLine("\tframes");
            System.Console.WriteLine("\treadframe");
            System.Console.WriteLine("\tdisconnect");
            System.Console.WriteLine("Pairing");
            System.Console.WriteLine("\tpair");
            System.Console.WriteLine("\tpin");
            System.Console.WriteLine("\tunpair");
            System.Console.WriteLine();
            System.Console.WriteLine("\tquit");
        }

        /// <summary>
        /// Printed for -h or --help and for any unrecognized argument, after which Main returns.
        /// </summary>
        private static void PrintArgsHelp()
        {
            System.Console.WriteLine("SWC_Console [-h|--help] [-j|--json]");
            System.Console.WriteLine("\t-h or --help: prints argument help (which you are reading now), then exits");
            System.Console.WriteLine("\t-j or --json: switches input/output mode from human readable to Json object passing. Used for calling by script/program.");
        }

        /// <summary>
        /// Printed only in human mode, once, before the first command is read.
        /// </summary>
        private static void PrintHumanPreamble()
        {
            System.Console.WriteLine("Tordefen Device Console (API 2). Type help for more information.");
        }
    }
}
