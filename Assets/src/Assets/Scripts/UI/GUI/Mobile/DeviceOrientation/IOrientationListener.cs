using UnityEngine;

namespace Assets.Scripts.UI.GUI.Mobile.DeviceOrientation
{
    /// <summary>
    /// A view that lays itself out again when the screen orientation changes.
    /// </summary>
    public interface IOrientationListener
    {
        void OrientationChanged(ScreenOrientation orientation);
    }
}
