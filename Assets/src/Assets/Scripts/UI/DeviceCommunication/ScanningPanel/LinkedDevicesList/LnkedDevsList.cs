/*
 * Concrete pooled, selectable list of linked-device models and their rows, adding no members.
 */
using Assets.Scripts.UI.DeviceCommunication.ScanningPanel.DeviceList;

namespace Assets.Scripts.UI.DeviceCommunication.ScanningPanel.LinkedDevicesList
{
    internal class LnkedDevsList : SelectableItemList<LinkedDeviceModel, LinkedDeviceComponent>
    {
    }
}
