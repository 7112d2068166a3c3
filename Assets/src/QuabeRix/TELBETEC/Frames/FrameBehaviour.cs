/*
 * Debug display that writes the controller's stack size, the top frame's name and the stack
 * description into three text fields every frame. It does nothing until FrameController is
 * assigned.
 */
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.GUI.Mobile;
using TMPro;
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    public class FrameBehaviour : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _stackSizeText;
        [SerializeField]
        private TextMeshProUGUI _stackTopFrameNameText;
        [SerializeField]
        private TextMeshProUGUI _frameStackString;

        public FrameController FrameController;

        public void Update()
        {
            UpdateStackText();
        }

        private void UpdateStackText()
        {
            if(FrameController == null)
            {
                return;
            }

            int stackSize = FrameController.StackController.FrameStack.Length;

            _stackSizeText.text = $"{stackSize}";
            // Falls back to an empty string when LastStackFrame returns null.
            _stackTopFrameNameText.text = FrameController.StackController.LastStackFrame()?.name ?? "";
            _frameStackString.text = FrameController.StackController.StackInfoString();
        }
    }
}
