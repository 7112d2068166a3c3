/*
 * A UI window component. It registers itself through FrameRegistrar, after which a FrameController
 * fills its RequestToClose, RequestToOpen and RequestIsOpen delegates. Open, Close and IsOpen only
 * forward to those delegates: before registration Open and Close do nothing, and IsOpen falls back
 * to visibility. Show and Hide toggle the FrameDisplay and raise OnShow and OnHide. The Escape key
 * and the back buttons route into the same close request.
 */
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.GUI.Mobile;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Frames
{
    public class Frame : MonoBehaviour
    {
        [Header("Reference to the object with the controller attached")]
        [SerializeField, Tooltip("GameObject that has the Monobehaviour with the controller attached. This is where the main UI controller prefab has content")]
        private GameObject _controllerObject;

        /// <summary>
        /// Used as the key in FrameLookup; Awake fills it with a new GUID when it is left empty, so
        /// unnamed frames still get distinct keys.
        /// </summary>
        [SerializeField, Tooltip("Unique Name Identifier")]
        public string FrameId;

        [Header("Frame Display Settings - You need this if you want to hideshow stuff")]
        public FrameDisplay FrameDisplay;

        [Header("Escape Key Settings")]
        [SerializeField, Tooltip("If enabled this allows the escape key to close this frame")]
        public bool EscapeClosesFrame = true;

        [SerializeField]
        private FrameStack FrameStack;
        [Header("Stack Behaviour Settings")]
        [SerializeField, Tooltip("If enabled Open/Close will Push/Pop in the stack")]
        public bool IsStackable;
        
        [SerializeField, Tooltip("If enabled, the frame will be hidden when it is stacked on top of")]
        public bool HideIfStacked = true;

        [Header("Back Button Settings")]
        [SerializeField, Tooltip("Back Buttons are used to close the frame")]
        private List<Button> _backButtons;

        [SerializeField, Tooltip("If this is true, then the frame will be destroyed when it is Closed")]
        private bool _destroyOnClose;

        public bool DestroyOnClose => _destroyOnClose;

        /// <summary>
        /// Assigned by FrameController when the frame registers; these delegates carry all open and
        /// close logic.
        /// </summary>
        internal Action RequestToClose;
        internal Action RequestToOpen;
        internal Func<bool> RequestIsOpen;

        public Action OnOpened;
        public Action OnClosed;
        public Action OnHide;
        public Action OnShow;
        public Action OnBack;

        public void Awake()
        {
            if (string.IsNullOrEmpty(FrameId))
            {
                FrameId = System.Guid.NewGuid().ToString();
            }

            if(FrameDisplay == null)
            {
                FrameDisplay = GetComponent<FrameDisplay>();
            }

            if (_backButtons != null)
            {
                foreach (Button button in _backButtons)
                {
                    // OnBack is raised before the close request, so its handlers run while the
                    // frame is still open.
                    button.onClick.AddListener(() =>
                    {
                        OnBack?.Invoke();
                        RequestToClose?.Invoke();
                    });
                }
            }

            FrameRegistrar.Register(this);
        }

        public void Start()
        {
            // A second registration reaches a FrameController subscribed after this Awake ran.
            // FrameLookup skips an id it already holds.
            FrameRegistrar.Register(this);
        }

        public void Destroy()
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        public void Update()
        {
            // Escape closes this frame only when the setting is on and the frame is visible; every
            // such visible frame responds to the same key press.
            if (!EscapeClosesFrame) { return; }

            if (!IsVisible())
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Close();
            }
        }

        /// <summary>
        /// FrameDisplay decides visibility when present; otherwise the game object's
        /// active-in-hierarchy state does.
        /// </summary>
        public bool IsVisible()
        {
            if (FrameDisplay != null)
            {
                return FrameDisplay.IsVisible;
            }

            return gameObject.activeInHierarchy;
        }

        public void Show()
        {
            FrameDisplay?.Show();

            OnShow?.Invoke();
        }

        public void Hide()
        {
            FrameDisplay?.Hide();

            OnHide?.Invoke();
        }

        public void Close()
        {
            RequestToClose?.Invoke();
        }

        public void Open()
        {
            RequestToOpen?.Invoke();
        }

        public bool IsOpen()
        {
            // A registered controller answers with stack membership for stackable frames; without
            // it the frame's own visibility is used.
            return RequestIsOpen?.Invoke() ?? IsVisible();
        }

        public void DisableBackButtons(bool show = true)
        {
            EnableBackButtons(false, show);
        }

        public void EnableBackButtons()
        {
            EnableBackButtons(true, true);
        }

        /// <summary>
        /// With enable false, show true keeps the buttons visible but not clickable, while show
        /// false deactivates them.
        /// </summary>
        public void EnableBackButtons(bool enable, bool show = true)
        {
            foreach (Button button in _backButtons)
            {
                button.interactable = enable;
                button.gameObject.SetActive(enable || show);
            }
        }

        /// <summary>
        /// Returns null when no controller object is assigned or it lacks a T component.
        /// </summary>
        public T GetController<T>() where T : MonoBehaviour
        {
            if (_controllerObject != null)
            {
                {
                    return _controllerObject?.GetComponent<T>();
                }
            }

            return null;
        }
    }
}
