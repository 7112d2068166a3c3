/*
 * Builds a row of map control buttons. GPSControlBar pairs each button slot, by index, with a
 * sprite and a map action: terrain toggle, zoom in or zoom out on the LocationMap passed to Init.
 * GPSControlBarButton forwards clicks to its action and swaps background colours on hover. Init
 * must run before any button is pressed, because the actions use the stored map reference. Slots
 * without a sprite are hidden.
 */
using Assets.QuabeRix.Modules.Location.Map;
using ControlButton = Assets.QuabeRix.Modules.Location.MapUI.ControlBar.GPSControlBarButton;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.MapUI.ControlBar
{
    internal class GPSControlBar : MonoBehaviour
    {
        [SerializeField] private Sprite[] _desktopSprites;
        [SerializeField] private Sprite[] _mobileSprites;
        /// <summary>
        /// Button slots in display order; slot i receives sprite i and action i.
        /// </summary>
        [SerializeField] private ControlButton[] _controlBarButtons;

        private LocationMap _locationMap;
        private Action _centerOnFirstWaypointAction;

        public void Init(LocationMap locationMap, Action centerOnFirstWaypointAction)
        {
            _locationMap = locationMap;
            _centerOnFirstWaypointAction = centerOnFirstWaypointAction;

            InitButtons();
        }

        private void InitButtons()
        {
            // The sprite array decides how many slots are shown. With 2 sprites and 4 slots, slots
            // 0 and 1 are initialised and shown, and slots 2 and 3 are hidden.
            var spritesToUse = GetSpritesToUse();
            var actions = GetButtonActions();
            
            for (int i = 0; i < _controlBarButtons.Length; i++)
            {
                if (i >= spritesToUse.Length)
                {
                    _controlBarButtons[i].gameObject.SetActive(false);
                    continue;
                }
                
                _controlBarButtons[i].Init(spritesToUse[i], actions[i]);
                _controlBarButtons[i].gameObject.SetActive(true);
            }
        }

        private Sprite[] GetSpritesToUse()
        {
            return _desktopSprites;
        }

        /// <summary>
        /// Order matters: index 0 toggles terrain, 1 zooms in and 2 zooms out, matching the sprite
        /// at the same index.
        /// </summary>
        private List<Action> GetButtonActions()
        {
            return new List<Action>
            {
                _locationMap.ToggleTerrainType,
                ZoomIn, 
                ZoomOut,
            };
        }
        
        private void ZoomIn()
        {
            _locationMap.ChangeZoom(true);
        }

        private void ZoomOut()
        {
            _locationMap.ChangeZoom(false);
        }
    }
    
    public class GPSControlBarButton : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
    {
        [SerializeField] private UnityEngine.UI.Button _button;
        [SerializeField] private UnityEngine.UI.Image _backgroundImage;
        [SerializeField] private UnityEngine.UI.Image _displayImage;

        private Action _buttonPressedAction;
        /// <summary>
        /// While false, hovering leaves the background colour unchanged, and SetButtonEnabled greys
        /// the icon.
        /// </summary>
        private bool _buttonisEnabled = true;

        public void Init(Sprite displaySprite, Action buttonPressedAction)
        {
            _buttonPressedAction = buttonPressedAction;
            _displayImage.sprite = displaySprite;
            _button.onClick.AddListener(ButtonPressed);
        }

        public void Start()
        {
            // Sets the resting background colour; OnPointerExit restores this same colour after a
            // hover ends.
            _backgroundImage.color = TELBETEC.TordefenColorPallete.ButtonBackgroundColor;
        }
        
        private void ButtonPressed()
        {
            _buttonPressedAction.Invoke();
        }

        public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (_backgroundImage == null || !_buttonisEnabled)
            {
                return;
            }
            
            _backgroundImage.color = TELBETEC.TordefenColorPallete.DarkPanelBackgroundColor;
        }

        public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (!_buttonisEnabled)
            {
                return;
            }

            _backgroundImage.color = TELBETEC.TordefenColorPallete.ButtonBackgroundColor;
        }

        /// <summary>
        /// Only tints the icon and freezes hover colouring; the Button component itself is not
        /// touched here.
        /// </summary>
        public void SetButtonEnabled(bool buttonIsEnabled)
        {
            _buttonisEnabled = buttonIsEnabled;
            _displayImage.color = _buttonisEnabled ? TELBETEC.TordefenColorPallete.DefaultColor : TELBETEC.TordefenColorPallete.DisabledColor;
        }
    }
}
