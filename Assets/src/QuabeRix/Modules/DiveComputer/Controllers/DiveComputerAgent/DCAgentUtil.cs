using Assets.Scripts.Persistence.LocalCache;
using ManifestRecordParsers;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareData;
using QuabeRix.Modules.DiveComputer.Persistence;
using UnityEngine;
using CachedLinkedDevice = QuabeRix.Modules.DiveComputer.Persistence.CachedLinkedDevice;

namespace QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent
{
    /// <summary>
    /// Static helpers that read an agent's custom settings and cached linked device: they pick a
    /// display name, check for Bluetooth classic, and decide quick connect support by comparing the
    /// device's firmware version with an entry in a firmware table.
    /// </summary>
    internal static class DCAgentUtil
    {
        /// <summary>
        /// Precedence is custom name, then cached device name, then broadcast name, then the
        /// localized "not available" text; null and empty both count as missing, so an empty custom
        /// name with DeviceName "X" gives "X".
        /// </summary>
        public static string FetchCustomOrDefaultName(DCDeviceAgent agent)
        {
            if (!string.IsNullOrEmpty(agent.CustomDiveComputer.CustomerComputerName))
            {
                return agent.CustomDiveComputer.CustomerComputerName;
            }
            else if (!string.IsNullOrEmpty(agent.CachedLinkedDevice.DeviceName))
            {
                return agent.CachedLinkedDevice.DeviceName;
            }
            else if (!string.IsNullOrEmpty(agent.CachedLinkedDevice.BroadcastName))
            {
                return agent.CachedLinkedDevice.BroadcastName;
            }

            return I2.Loc.ScriptLocalization.dive_details.not_available;
        }

        public static bool IsBTClassic(DCDeviceAgent agent)
        {
            return agent.CachedLinkedDevice.ConnectionType == Bluetooth.ConnectionInformation.BluetoothType.BtClassic;
        }

        public static bool IsFullQuickConnctSupport(DCDeviceAgent agent)
        {
            // Delegates to the CachedLinkedDevice overload.
            return IsFullQuickConnctSupport(agent.CachedLinkedDevice);
        }

        public static bool IsFullQuickConnctSupport(CachedLinkedDevice cld)
        {
            // Tries the model table by DeviceName, then by BroadcastName, then by firmware id; the
            // first non-null entry wins.
            FirmwareDataInfo firmwareData = FirmwareDataSupport.GetDataByModelName(cld.DeviceName) ?? FirmwareDataSupport.GetDataByModelName(cld.BroadcastName) ?? FirmwareDataSupport.GetDataByFWID(cld.FWID);
            if (firmwareData == null)
            {
                return true; //dont block things  if a firmware isnt listed...
            }
            // Strictly greater than: with a gate of 5, version 5 gives false and version 6 gives
            // true.
            return cld.FirmwareVersion > firmwareData.FWVerSentListGateOpened;
        }
    }
}
