/*
 * Forwards clicks on the button to the CloudUpdateManager found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.App.CloudUpdate
{
    [RequireComponent(typeof(Button))]
    public class CloudUpdateButton : MonoBehaviour
    {
        [SerializeField]
        private Button _button;

        private void Awake()
        {
            // _button must be assigned in the Inspector; RequireComponent adds a Button but does
            // not fill this field.
            _button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            // Null when no active manager exists, which makes the next line throw.
            CloudUpdateManager updateManager = FindObjectOfType<CloudUpdateManager>();

            updateManager.CheckForUpdate();
        }
    }
}
