/// <summary>The legacy Bluetooth setting (Settings.BluetoothUiMode): 0 off, 1 on.</summary>
public enum BluetoothMode
{
    OFF = 0,
    ON = 1
}
