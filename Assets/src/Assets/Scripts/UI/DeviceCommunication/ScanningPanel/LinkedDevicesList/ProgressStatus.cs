/*
 * Transfer progress states shown for a linked device entry.
 */
namespace Assets.Scripts.UI.DeviceCommunication.ScanningPanel.LinkedDevicesList
{
    public enum ProgressStatus
    {
        UPLOADING,
        DOWNLOADING,
        DISABLED,
        NO_CHANGE
    }
}
