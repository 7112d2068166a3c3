using System;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.Communication.DeviceCommunication.Discovery.Mock;
using Assets.Scripts.Communication.DeviceCommunication.Discovery.Windows;
using Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication
{
    public class DiscovererFactory
    {
        /// <summary>
        /// The mock discoverer finds the scripted mock computers; otherwise the desktop daemon
        /// scans. The platform object is for platforms with a native Bluetooth bridge.
        /// </summary>
        public static IDeviceDiscoverer GetDeviceDiscoverer(BTDesktopDaemon daemon, object platformBridge, bool useMock,
            Action<string> logAction)
        {
            if (useMock)
            {
                return new MockDeviceDiscoverer(MockHelpers.GetMockComputers(), MockHelpers.GetBondedMockComputers(), logAction);
            }

            return new ConsoleDaemonDeviceDiscovererAdaptor(daemon, logAction);
        }
    }
}
