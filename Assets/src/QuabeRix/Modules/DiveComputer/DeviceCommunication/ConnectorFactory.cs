using System;
using Assets.Scripts.Communication.DeviceCommunication.Connection;
using Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10;
using Assets.Scripts.Persistence.LocalCache;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Daemon;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Mock;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication
{
    public class ConnectorFactory
    {
        /// <summary>
        /// The mock connector serves the scripted mock computers; otherwise the desktop daemon
        /// connects. The platform object is for platforms with a native Bluetooth bridge, which the
        /// desktop has not.
        /// </summary>
        public static IDeviceConnector GetDeviceConnector(ILocalCache localCache, BTDesktopDaemon daemon, object platformBridge,
            bool useMock, Action<string> logAction)
        {
            if (useMock)
            {
                return new MockDeviceConnector(MockHelpers.GetMockComputers(), localCache, logAction);
            }

            return new ConsoleDaemonDeviceConnectorAdaptor(daemon, localCache, logAction);
        }
    }
}
