/*
 * Wraps a Unity Button so it stays clickable while it looks disabled. A click runs one of two
 * callbacks, chosen by an interactable flag. Setting the flag swaps the button's normal and
 * highlighted colours for its disabled colour. Init must run before any click or change to
 * Interactable, since it wires the click handler and captures the starting colours. SetActions
 * supplies the two callbacks.
 */
using System;
using Assets.Scripts.UI.Helpers;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.CommonTools.Ui
{
    /// <summary>
    /// Manage behaviour when a button is interactable
    ///
    /// Requires button as child
    /// Should call 
    /// var btn = btnGO.GetComponent
    /// btn.Init()
    /// </summary>
    [RequireComponent( typeof(Button))]
    public class UninteractableBehaviourButton: MonoBehaviour
    {
        [SerializeField]
        private Button _button;

        [SerializeField]
        private Selectable _selectable ;
        
        [SerializeField]
        public Button Button => _button;
        
        /// <summary>
        /// Starts true, but no colours are applied until SetInteractableBehaviour runs.
        /// </summary>
        private bool _interactable = true;
        
        [SerializeField]
        public bool Interactable {
            get => _interactable;
            set => SetInteractableBehaviour(value);
        }

        private Action _interactableAction;
        private Action _unInteractableAction;

        private Color _normalColourDefault;
        private ColorBlock _coloursBlock ;

        public void Awake()
        {
        }

        public void Init()
        {
            UiHelper.SetButtonAction(_button, InvokeOnClick, gameObject);
            _normalColourDefault = _button.colors.normalColor;
            _selectable = _button.GetComponent<Selectable>();
            _coloursBlock = _button.colors; //Create a new instance if not init with invalid settings
        }

        private void InvokeOnClick()
        {
            // Button.interactable itself is never changed, so the click still arrives and this
            // flag picks the action; a callback that was never set is skipped.
            if (_interactable)
            {
                _interactableAction?.Invoke();
            }
            else
            {
                _unInteractableAction?.Invoke();
            }
        }

        public void SetActions(Action interactableAction, Action unInteractableAction)
        {
            _interactableAction = interactableAction;
            _unInteractableAction = unInteractableAction;
        }
        
        

        public void SetInteractableBehaviour(bool value)
        {
            _interactable = value;
            // Both colours are first reset to the normal colour captured in Init, so turning the
            // flag back on undoes an earlier grey-out.
            _coloursBlock.normalColor = _normalColourDefault;
            _coloursBlock.highlightedColor = _normalColourDefault;

            if (!_interactable)
            {
                _coloursBlock.normalColor = _coloursBlock.disabledColor;
                _coloursBlock.highlightedColor = _coloursBlock.disabledColor;
            }
            // ColorBlock is a struct, so the edited copy has to be assigned back for the
            // Selectable to display it.
            _selectable.colors = _coloursBlock;
        }
    }
}
