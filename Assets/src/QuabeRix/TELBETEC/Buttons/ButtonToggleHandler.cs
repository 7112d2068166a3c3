/*
 * Holds an on/off state for a composite button. It pushes that state to every collected component
 * that implements IToggleable and then raises the OnValueChanged UnityEvent. ActivateClick flips
 * the state and also raises the OnToggle action. SetIsOnWithoutNotify and the IsOn setter refresh
 * the components and OnValueChanged but skip OnToggle. Components are gathered from children in
 * Awake, and SetComponents adds more without duplicates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace QuabeRix.TELBETEC.Buttons
{
    [RequireComponent(typeof(CompositeButton))]
    public class ButtonToggleHandler : MonoBehaviour
    {
        public UnityEvent<bool> OnValueChanged = new UnityEvent<bool>();

        [Tooltip("Used to observe the components")]
        [SerializeField]
        private List<ButtonComponentBase> _buttonComponents = new List<ButtonComponentBase>();

        [SerializeField]
        private bool _isOn;

        public bool IsOn
        {
            get => _isOn;
            set
            {
                _isOn = value;
                // Goes through OnValidate, which Unity also calls on inspector edits, so code
                // changes and inspector changes refresh the visuals the same way.
                OnValidate();
            }
        }

        public Action<bool> OnToggle;

        public void Awake()
        {
            ButtonTools.CollectAndAddComponents(gameObject, _buttonComponents);
        }

        public void SetComponents(List<ButtonComponentBase> components)
        {
            ButtonTools.AddComponentsToTarget(components, _buttonComponents);
        }

        public void ActivateClick()
        {
            // For example, false becomes true here, SetToggleState stores true again, and OnToggle
            // listeners receive true.
            _isOn = !_isOn;
            SetToggleState(_isOn);
        }

        public void SetIsOnWithoutNotify(bool isOn)
        {
            _isOn = isOn;
            InvokeUpdate();
        }

        private void SetToggleState(bool isOn)
        {
            _isOn = isOn;
            InvokeUpdate();
            OnToggle?.Invoke(_isOn);
        }

        private void InvokeUpdate()
        {
            _buttonComponents.ForEach(x =>
            {
                if (x is IToggleable toggleableElement)
                {
                    toggleableElement.OnToggle(_isOn);
                }
            });
            OnValueChanged.Invoke(_isOn);
        }

        private void OnValidate()
        {
            InvokeUpdate();
        }
    }
}
