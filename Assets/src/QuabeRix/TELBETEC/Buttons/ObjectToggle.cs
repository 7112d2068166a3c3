/*
 * Shows one of two objects depending on a Unity Toggle: object A while the toggle is on, object B
 * while it is off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Buttons
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Toggle))]
    public class ObjectToggle : MonoBehaviour
    {
        [SerializeField]
        private GameObject _objectA;

        [SerializeField]
        private GameObject _objectB;

        [SerializeField]
        private Toggle _toggle;

        protected void Awake()
        {
            _toggle = GetComponent<Toggle>();
            // Only later changes are handled; the two objects are not matched to the toggle's
            // value at Awake. Because of ExecuteInEditMode, this also runs in the editor.
            _toggle.onValueChanged.AddListener(OnToggleValueChanged);
        }

        private void OnToggleValueChanged(bool newValue)
        {
            _objectA.SetActive(newValue);
            _objectB.SetActive(!newValue);
        }
    }
}
