/*
 * Shows a boolean as a slider-based switch. A click or SetState changes CurrentValue, starts a
 * LitMotion tween of the slider value towards 1 for on or 0 for off, and raises OnValueChanged.
 * SetStateWithoutNotify moves the slider at once, with no animation and no event. Interactable
 * maps to the slider's interactable flag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitMotion;
using LitMotion.Extensions;
using System.Linq;

namespace QuabeRix.TELBETEC.Buttons
{
    public class SwitchButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        [Range(0f, 1f)]
        private float _animationDuration = 0.25f;

        [SerializeField]
        private Slider _slider;

        [SerializeField]
        private Color _offColor;

        [SerializeField]
        private Color _onColor;

        [SerializeField]
        private GameObject _enabledFill;

        /// <summary>
        /// This is the logical state; the slider value can lag behind it while the animation runs.
        /// </summary>
        public bool CurrentValue { get; private set; }

        /// <summary>
        /// Called when the ON state changes and click or tap is triggered.
        /// </summary>
        public Action<bool> OnValueChanged;

        public bool Interactable
        {
            get => _slider.interactable;
            set => _slider.interactable = value;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            bool value = !CurrentValue;
            SetState(value);
        }

        public void SetStateWithoutNotify(bool state)
        {
            CurrentValue = state;
            _slider.value = CurrentValue ? 1 : 0;
        }

        public void SetState(bool state)
        {
            // Setting the value it already has returns early, so there is no animation and no
            // event.
            if (state == CurrentValue)
            {
                return;
            }

            CurrentValue = state;
            StartAnimation();
            OnValueChanged?.Invoke(CurrentValue);
        }

        async void StartAnimation()
        {
            // The tween starts from the slider's present value, for example 0.4 during an earlier
            // tween, so the handle moves smoothly towards the new target.
            float from = _slider.value;
            float to = CurrentValue ? 1 : 0;

            // With the default 0.25 seconds, Ease.InOutSine moves slowly at both ends. The method
            // waits for the tween to finish before touching the fill.
            await LMotion.Create(from, to, _animationDuration)
                .WithEase(Ease.InOutSine)
                .Bind(x => { _slider.value = x; });

            if (CurrentValue)
            {
                // Deactivating and then reactivating the fill makes its OnDisable and OnEnable run
                // again. This happens only after a switch to on, once the tween is done.
                _enabledFill.SetActive(false);
                _enabledFill.SetActive(true);
            }
        }

        private void UpdateHandleColor()
        {
            var color = CurrentValue ? _onColor : _offColor;

            var colors = _slider.colors;
            colors.normalColor = color;
            _slider.colors = colors;
        }
    }
}
