/*
 * Component that holds only a HideIfStacked flag, which defaults to true.
 */
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.GUI.Mobile;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Frames
{
    public class FrameStack : MonoBehaviour
    {
        [SerializeField, Tooltip("If this is true, then the frame will be hidden when it is stacked on top of")]
        public bool HideIfStacked = true;
    }
}
