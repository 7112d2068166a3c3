#if UNITY_IOS || UNITY_ANDROID
using QuabeRix.App.PlatformCommunication.Android;
#endif

using QuabeRix.Modules.DiveComputer.Bluetooth.Scanning;
using QuabeRix.Modules.DiveComputer.Controllers;
using QuabeRix.Modules.DiveComputer.DeviceCommunication;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10;
using System;
using System.Diagnostics;
using System.IO;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers;
using SWC_CONSOLE_SCHEMA.Commands;
using UnityEngine;
using Assets.Scripts.Persistence.LocalCache;
using CalraTo;
using Exception = System.Exception;
using I2.Loc;
using Debug = UnityEngine.Debug;
using Display = UnityEngine.Display;
using MaterialUI;
using Random = UnityEngine.Random;

namespace QuabeRix.Modules.DiveComputer
{
    public static class PlatformIntegration
    {
        public static BTDesktopDaemon InitPlatform(Action<string> logAction, ILocalCache localCache,
            out IDeviceConnector DeviceConnector, out IDeviceDiscoverer DeviceDiscoverer, bool useMock)
        {
            if (useMock)
            {
                InitMock(logAction, localCache, out DeviceConnector, out DeviceDiscoverer);
                return null;
            }

            return InitBluetoothDesktopOrEditor(logAction, localCache, out DeviceConnector, out DeviceDiscoverer);
        }

        public static void InitMock(Action<string> logAction, ILocalCache localCache,
            out IDeviceConnector DeviceConnector, out IDeviceDiscoverer DeviceDiscoverer)
        {
            logAction("Using Mock Bluetooth.");
            DeviceConnector = ConnectorFactory.GetDeviceConnector(localCache, null, null, true, logAction);
            DeviceDiscoverer = DiscovererFactory.GetDeviceDiscoverer(null, null, true, logAction);

        }

        private static BTDesktopDaemon InitBluetoothDesktopOrEditor(Action<string> logAction, ILocalCache localCache,
            out IDeviceConnector DeviceConnector, out IDeviceDiscoverer DeviceDiscoverer)
        {
            BTDesktopDaemon.KillConnectors();

            System.Threading.Thread.Sleep(100);

            LogManager.Trace("BluetoothModule.InitBlueTooth Standalone");
            var btDesktopDaemon = new BTDesktopDaemon(txt =>
            {
                DaemonError(txt);
            }, txt =>
            {

            });

            btDesktopDaemon.PairingPinRequested += async (sender, deviceId) =>
            {
                logAction("Requesting Pin");
                await new WaitForEndOfFrame();
                MaterialUI.DialogManager.ShowPrompt(I2.Loc.ScriptLocalization.dc_bt.requesting_pin, providedPin =>
                {
                    btDesktopDaemon
                        .SendCommand(new PinCommand() { CommandName = "pin", Pin = providedPin });
                }, I2.Loc.ScriptLocalization.common.confirm,
                    I2.Loc.ScriptLocalization.dc_bt.type_in_the_pin, MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.PIN_DROP), () =>
               {

               }, I2.Loc.ScriptLocalization.common.cancel);
                logAction("Requested Pin");
            };

            DeviceDiscoverer =
                DiscovererFactory.GetDeviceDiscoverer(btDesktopDaemon, null, false, logAction);
            DeviceConnector =
                ConnectorFactory.GetDeviceConnector(localCache, btDesktopDaemon, null, false, logAction);
            return btDesktopDaemon;
        }

        private static void DaemonError(string errorString)
        {
            Exception ex = new Exception("DAEMON_ERROR");
            ex.Data["info"] = errorString;
            LogManager.Trace("DaemonError: " + errorString, LogManager.LOGLEVEL.V_ERROR);
        }

        public static void Fixups()
        {
        }

        static void MacModifyToEditorExecutable()
        {
            var root = System.IO.Path.Combine(Application.streamingAssetsPath, "tordefenconnector.bundle/Contents/Resources");
            var swcPath = BTDesktopDaemon.SWC_ConsolePath;
            var scwBinaryPath = Path.Combine(root, "TordefenConnectorMac");

            LogManager.Trace(swcPath);
            try
            {
                var startInfoSWCPath = new ProcessStartInfo
                {
                    FileName = "chmod",
                    Arguments = "a+x \"" + $"{swcPath}" + "\"",
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                new Process { StartInfo = startInfoSWCPath }.Start();
            }
            catch (Exception ex)
            {
                LogManager.Trace("Unable to modify executable: " + ex.Message, LogManager.LOGLEVEL.V_ERROR);
            }
            try
            {
                var startInfoConnectorPath = new ProcessStartInfo
                {
                    FileName = "chmod",
                    Arguments = "a+x \"" + $"{scwBinaryPath}" + "\"",
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                new Process { StartInfo = startInfoConnectorPath }.Start();
            }
            catch (Exception ex)
            {
                LogManager.Trace("Unable to modify executable: " + ex.Message, LogManager.LOGLEVEL.V_ERROR);
            }
        }

        public static void SetLogLevel(int level, BTDesktopDaemon btDesktopDaemon)
        {
            btDesktopDaemon?.SetLogLevel(level);
        }

        public static void EnablePlatformLoggers(Action<string> logAction)
        {
        }

        public static void DisablePlatformLoggers()
        {

        }

        public static void GainedFocus(ILocalCache localCache)
        {

        }

        private static void ImportDives(ILocalCache localCache)
        {


#if UNITY_IOS || UNITY_ANDROID
        AndroidDiveLogImporter.ImportDives(localCache);
#endif
        }

        public static void LostFocus(AgentWatchDog watchDog)
        {

        }

        public static void InitializeBackgroundAndroidImporter(ILocalCache localCache)
        {
        }

        public static void InitializeAutoDiveImporter(ILocalCache localCache)
        {
            localCache.OnLoadingProgressFinished += (ids) =>
            {
                ImportDives(localCache);
            };
        }

        public static void AutoDiveImporterSetup(string user, ILocalCache localCache)
        {
            if (string.IsNullOrEmpty(user)) return;

            ImportDives(localCache);
        }

        public static void OnFocusChanged(bool hasFocus, BackgroundBluetoothLEScanner leScanner, BluetoothPersistentDeviceDiscover discoverer, ILocalCache localCache)
        {
        }
    }
}
