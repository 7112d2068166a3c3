/*
 * Debug component that, on Start, initializes the Bluetooth module with the shared local cache, a
 * provider for the active data service's custom dive computer service, and no-op filter and log
 * handlers, then opens the dive-computer screen window.
 */
using Assets.QuabeRix.Modules.Bluetooth;
using Assets.QuabeRix.Modules.DiveComputerPanels;
using Assets.QuabeRix.Modules.DiveComputerWindow.Scripts;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.LocalCache.SyncV2;
using UnityEngine;
using Assets.Scripts.UI.DeviceCommunication;

namespace Assets.QuabeRix.Modules.DiveComputerWindow.Development
{
    /// <summary>
    /// This is for testing/debug.
    /// </summary>
    public class DiveComputersListTester : MonoBehaviour
    {
        public BluetoothModule Bluetooth;
        public WindowContainer BluetoothWindowContainer;

        private ILocalCache _localCache;
        private DiveComputerPanelController _connectedPanelController;

        private void Start()
        {
            _localCache = LocalCacheToSyncableAdaptor.InitialInstanceHack;
            // The provider casts the active data service to DataService each time it is called.
            Bluetooth.Initialize(_localCache, () => ((DataService) _localCache.GetActiveDataService()).CustomDiveComputerService, stringFilter => { }, OnLog);
            Bluetooth.BluetoothInitialize((s) => {});
            // Opened only after both Bluetooth initialization calls have run.
            BluetoothWindowContainer.OpenWindow<DiveComputerScreenViewController>();
        }

        private void OnLog(string obj)
        {
        }
    }
}
