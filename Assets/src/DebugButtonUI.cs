/*
 * Simulates peripheral discoveries by calling the shared Bluetooth connection instance directly,
 * six times with one address and service but different names.
 */
using UnityEngine;
using Assets.Scripts.Communication.Legacy.DeviceConnector.mobile;
using Assets.Scripts.Communication.Legacy;


public class DebugButtonUI : MonoBehaviour
{
    public void BT_On_Found_Peripheral_x6()
    {
        // The calls run in this order, so the names reach OnFoundPeripheral one after another,
        // starting with this one.
        BluetoothConnection.instance.OnFoundPeripheral("Address1", "adfsda", "sum Service");
        BluetoothConnection.instance.OnFoundPeripheral("Address1", "Perdix", "sum Service");
        BluetoothConnection.instance.OnFoundPeripheral("Address1", "Petrel", "sum Service");
        BluetoothConnection.instance.OnFoundPeripheral("Address1", "NERD", "sum Service");
        BluetoothConnection.instance.OnFoundPeripheral("Address1", "Predator", "sum Service");
        BluetoothConnection.instance.OnFoundPeripheral("Address1", "NERD 2", "sum Service");
    }
}
