using UnityEngine;

namespace QuabeRix.Modules.UserProfile.View
{
    /// <summary>
    /// The frame that covers the screen behind the landing panel, so nothing behind it takes
    /// clicks while no account is active.
    /// </summary>
    public class FullScreenBlocker : MonoBehaviour
    {
    }
}
