/*
 * Sends Unity pointer events to a set of ButtonComponentBase parts found on this object and its
 * children, then raises a matching C# Action for each event. Init collects the parts and hands the
 * same list to the optional ButtonToggleHandler and ButtonActionHandler siblings, so all three
 * work on one set of parts. A click notifies the parts, then activates the action handler, then
 * flips the toggle handler, and finally invokes OnClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuabeRix.TELBETEC.Buttons
{
    public class CompositeButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
        IPointerUpHandler, IPointerClickHandler
    {
        [SerializeField]
        private List<ButtonComponentBase> _buttonComponents = new List<ButtonComponentBase>();

        /// <summary>
        /// Init overwrites this with GetComponent, so any value assigned in the inspector is
        /// replaced by the sibling component actually present.
        /// </summary>
        [SerializeField]
        private ButtonToggleHandler _toggleHandler;

        [SerializeField]
        private ButtonActionHandler _actionHandler;

        public Action OnClick;
        public Action OnPressed;
        public Action OnReleased;
        public Action OnEnter;
        public Action OnExit;

        public ButtonToggleHandler Toggle => _toggleHandler;
        public ButtonActionHandler Action => _actionHandler;

        public List<ButtonComponentBase> Components => _buttonComponents;

        private void Awake()
        {
            // Init runs in Awake, so the parts and handlers are wired before pointer events
            // arrive. Calling Init again only adds parts that are new.
            Init();
        }

        private void Start()
        {
        }

        public void Init()
        {
            // Collects into the existing serialized list, so parts assigned in the inspector stay
            // and children are added without duplicates.
            ButtonTools.CollectAndAddComponents(gameObject, _buttonComponents);
            _toggleHandler = GetComponent<ButtonToggleHandler>();
            _actionHandler = GetComponent<ButtonActionHandler>();

            _toggleHandler?.SetComponents(_buttonComponents);
            _actionHandler?.SetComponents(_buttonComponents);
        }

        void HandleClick()
        {
            _buttonComponents.ForEach(x => x.OnButtonClicked());
            // Order matters: the parts see the click before the handlers do, and the toggle
            // handler's OnToggle listeners run before this OnClick action.
            _actionHandler?.ActivateClick();
            _toggleHandler?.ActivateClick();
            OnClick?.Invoke();
        }

        #region Mouse_Callbacks

        public void OnPointerEnter(PointerEventData eventData)
        {
            _buttonComponents.ForEach(x => x.OnButtonEnter());
            OnEnter?.Invoke();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _buttonComponents.ForEach(x => x.OnButtonExit());
            OnExit?.Invoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _buttonComponents.ForEach(x => x.OnButtonPressed());
            OnPressed?.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _buttonComponents.ForEach(x => x.OnButtonReleased());
            OnReleased?.Invoke();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            HandleClick();
        }

        #endregion
    }
}
