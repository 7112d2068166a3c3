/*
 * Concrete pooled, selectable list that binds discovered-device models to their components and
 * adds no members.
 */
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd.DeviceList;
namespace Assets.Scripts.UI.DeviceCommunication.ScanningPanel.DeviceList
{
    public class DiscoDevicesList : SelectableItemList<DiscoveredDeviceModel, DiscoveredDeviceComponent>
    {
    }
}
