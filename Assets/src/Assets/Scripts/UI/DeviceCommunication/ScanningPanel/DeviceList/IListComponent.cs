/*
 * A list row bound to one model, reporting its selection through a callback.
 */
using System;

namespace Assets.Scripts.UI.DeviceCommunication.ScanningPanel.DeviceList
{
    public interface IListComponent<T1>
    {
        void Initialize(T1 model, Action<T1> onSelected);
    }
}
