/*
 * Runs a bar of text buttons. Each button opens the overlay at its own index, and a back button or
 * the Escape key closes open overlays, or calls an exit action when none are open. Init must run
 * before anything else: it gives the overlay controller a reset callback, wires each button to its
 * index, applies the label terms and clears every active state. A button press always resets all
 * buttons first, then either closes the overlays or opens one and marks only that button active.
 * The back button's image is visible only while a button is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.TELBETEC.ControlBar
{
    internal class TELBETEC_ControlBarForTextButtons : MonoBehaviour
    {
        /// <summary>
        /// Each button's position in this array is the index it reports back and the overlay index
        /// it opens.
        /// </summary>
        [SerializeField] private TELBETEC_ControlBarTextButton[] _controlButtons;
        [SerializeField] private TELBETEC_OverlayController _overlayController;
        [SerializeField] private UnityEngine.UI.Button _backButton;

        private System.Action _exitAction;

        public void Init(string[] labelScriptTerms)
        {
            _overlayController.Init(SetAllButtonsInactive);
            // Escape is handled in this Update alone, so the overlay controller's own Update does
            // not handle the same press a second time.
            _overlayController.enabled = false;
            
            InitializeButtons();
            SetButtonScriptTerms(labelScriptTerms);
            SetAllButtonsInactive();
        }

        public void SetExitAction(System.Action exitAction)
        {
            _exitAction = exitAction;
        }
        
        private void InitializeButtons()
        {
            for (int i = 0; i < _controlButtons.Length; i++)
            {
                _controlButtons[i].Init(i,TextButtonPressed);
            }

            _backButton.onClick.AddListener(BackButtonPressed);
        }
        
        private void SetButtonScriptTerms(string[] labelScriptTerms)
        {
            // Terms are matched to buttons by index, so this array must not be longer than
            // _controlButtons; buttons past its end keep their current term.
            for (int i = 0; i < labelScriptTerms.Length; i++)
            {
                _controlButtons[i].UpdateButtonScriptTerm(labelScriptTerms[i]);
            }
        }
        
        private void SetAllButtonsInactive()
        {
            for (int i = 0; i < _controlButtons.Length; i++)
            {
                _controlButtons[i].SetButtonActive(false);
            }
            
            ToggleBackButtonEnabledVisual(false);
        }

        /// <summary>
        /// With toOn false every overlay closes and all buttons stay inactive; with true, for
        /// example index 2 opens overlay 2 and lights only button 2.
        /// </summary>
        public void TextButtonPressed(int index, bool toOn)
        {
            SetAllButtonsInactive();
            
            if (!toOn)
            {
                _overlayController.CloseAllOverlays();
                return;
            }
            
            _overlayController.ToggleOverlayByIndex(index, true);
            _controlButtons[index].SetButtonActive(true);
            
            ToggleBackButtonEnabledVisual(true);
        }

        private void BackButtonPressed()
        {
            // Back closes an open overlay first; only when none is open does it call the exit
            // action, which stays null and does nothing until SetExitAction is called.
            if (_overlayController.HasOverlayOpen())
            {
                _overlayController.CloseAllOverlays();
                SetAllButtonsInactive();
                ToggleBackButtonEnabledVisual(false);
            }
            else
            {
                _exitAction?.Invoke();
            }
        }

        private void Update()
        {
            if (!gameObject.activeInHierarchy) return;
            
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                BackButtonPressed();
            }
        }

        private void ToggleBackButtonEnabledVisual(bool isVisible)
        {
            // Only the image colour changes, to the zero-alpha Invisible colour, and the Button
            // component itself is not disabled.
            _backButton.image.color = isVisible ? TordefenColorPallete.DefaultColor : TordefenColorPallete.Invisible;
        }
    }
}
