/*
 * Keeps the dive computer window's header text in step with the top frame on the frame
 * controller's stack. Init subscribes to frame open and close events, and each event recomputes
 * the title; SetDiveComputerName stores the name and recomputes it too.
 */
using Assets.Scripts.UI.GUI.LanguageSource;
using QuabeRix.TELBETEC.Frames;
using UnityEngine;
using UnityEngine.UI;


namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels
{
    public class DiveComputerWindowNavigator : MonoBehaviour
    {
        public RectTransform Target;

        [SerializeField]
        private Text _titleText;

        private string _diveComputerName;

        private FrameController _frameController;


        public void Init(FrameController fc)
        {
            _frameController = fc;

            _frameController.OnFrameOpened.AddHandler(OnFrameChange);
            _frameController.OnFrameClosed.AddHandler(OnFrameChange);
        }

        /// <summary>
        /// Requires Init to have run, since _frameController is dereferenced here.
        /// </summary>
        private void OnDestroy()
        {
            _frameController.OnFrameOpened.RemoveHandler(OnFrameChange);
            _frameController.OnFrameClosed.RemoveHandler(OnFrameChange);
        }

        public void SetDiveComputerName(string name)
        {
            _diveComputerName = name;

            UpdateTitle();
        }

        private void OnFrameChange(Frame frame)
        {
            UpdateTitle();
        }

        public void UpdateTitle()
        {
            // The title follows the last frame on the stack. Nothing changes when the stack is
            // empty or no text component is assigned.
            var frame = _frameController.StackController.LastStackFrame();
            if (frame == null) return;
            if (_titleText == null) return;
            _titleText.text = DiveComputerHeaderTitleFactory.GetTitle(frame, _diveComputerName);
        }
    }
}
