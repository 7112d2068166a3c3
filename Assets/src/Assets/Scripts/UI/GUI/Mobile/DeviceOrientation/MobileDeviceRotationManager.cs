using System;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.Mobile.DeviceOrientation
{
    /// <summary>
    /// Passes the device orientation setting on to the views that lay themselves out by it.
    /// </summary>
    public class MobileDeviceRotationManager : MonoBehaviour
    {
        public void AddOrientationListener(Action<ScreenOrientation> listener)
        {
            Settings.deviceOrientationChanged += orientation => listener((ScreenOrientation)orientation);
        }
    }
}
