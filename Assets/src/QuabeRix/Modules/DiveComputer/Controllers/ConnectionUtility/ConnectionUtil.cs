using System;
using System.Threading.Tasks;
using QuabeRix.Modules.DiveComputer.Bluetooth;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using UnityEngine;
using ConnectedOneTimeDevice = QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.ConnectedOneTimeDevice;

namespace QuabeRix.Modules.DiveComputer.Controllers.ConnectionUtility
{
    public static class ConnectionUtil
    {
        /// <summary>
        /// Each step yields a frame first and runs only if the communicator reports support for
        /// that command.
        /// </summary>
        public static async Task ConfigureDiveComputerAsync(ConnectedOneTimeDevice connectedDevice, DCDeviceAgent agent)
        {

            // check with model, if not, don't bother asking. NOTE: AI support is on and off. Must always check
            await new WaitForUpdate();
            if (connectedDevice.Communicator.SupportsCommand("SendEnableAiAsync"))
            {
                //POD and predator have two gas texts, this turns off the built in system for our version.
                DiveComputerResponse<bool> enableAiResponse = await connectedDevice.Communicator.GetAIEnabledAsync();
                bool enableAiEnabled = enableAiResponse.Success && enableAiResponse.Data;

                // This is offered only when the unit reports air integration off. A failed query
                // counts as off.
                agent.EnableAiAvailable = !enableAiEnabled;
            }

            await new WaitForUpdate();
            //Only auto update time from OS if settings are set that way, and if this DC supports it set the time.
            if (Settings.AutoUpdateTimeEnabled && agent.ConnectedDevice.Communicator.SupportsCommand("SendSetTimeAsync"))
            {
                //Update the time
                await agent.ConnectedDevice.Communicator.SendSetTimeAsync(DateTime.UtcNow.ToLocalTime());
            }

            // Set up robust connection mode
            await new WaitForUpdate();
            if (agent.ConnectedDevice.Communicator.SupportsCommand("SendSpeedBoostAsync"))
            {
                await agent.ConnectedDevice.Communicator.SendSpeedBoostAsync();
            }

            //identify the file version required to upload logs.
            await new WaitForUpdate();
            if (agent.ConnectedDevice.Communicator.SupportsCommand("GetLogFormatTypeAsync"))
            {
                var typeData = await agent.ConnectedDevice.Communicator.GetLogFormatTypeAsync();
                if(typeData.Success)
                {
                    string deviceModelName = agent.CachedLinkedDevice.DeviceName;
                    // The raw format can be upgraded for listed models; a failed query leaves
                    // SupportedLogFormat unchanged.
                    agent.SupportedLogFormat =
                        BluetoothPredatorFWSupportFunctions.ReturnValidUploadType(typeData.Data, deviceModelName);
                }
            }
        }


        public static void ConfigureBluetoothMode(DCDeviceAgent agent)
        {
            bool isBTLE;

            isBTLE = !DCAgentUtil.IsBTClassic(agent);

            // NOTE: FOR BT INTERFACE 0.55 
            bool interfaceIs055 = DCAgentUtil.IsFullQuickConnctSupport(agent);

            // Classic Bluetooth always gets 0 for both. Auto-download also needs full
            // quick-connect support.
            agent.CustomDiveComputer.AutoConnect = isBTLE ? DiveComputerContext.DefaultAutoConnect : 0;
            agent.CustomDiveComputer.AutoDownload = isBTLE && interfaceIs055 ? DiveComputerContext.DefaultAutoDownload : 0;
        }

        public static void Disconnect(DCDeviceAgent agent)
        {
            if (agent == null)
            {
                return;
            }

            agent.ConnectedDevice?.Communicator.SendGracefulDisconnectAsync();
        }
    }
}
