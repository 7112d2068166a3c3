/*
 * Wraps a column text button on the same GameObject and passes its index and click action through
 * to it. It also adds a category image that shows only when a sprite is given.
 */
using Assets.QuabeRix.TELBETEC.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Location.MapUI.SearchUI
{
    internal class LocationSearchColumnButton : MonoBehaviour
    {
        [SerializeField]
        private Image _categoryImage;
        
        private TELBETEC_ColumnTextButton _columnButton;
        public void Init(int index, System.Action<int> buttonAction)
        {
            // Init must run before SetText or GetButtonHeight, because both use the component
            // fetched here.
            _columnButton = GetComponent<TELBETEC_ColumnTextButton>();
            _columnButton.Init(index, buttonAction);
        }

        public void SetText(string targetText)
        {
            _columnButton.SetText(targetText);
        }

        public void SetImage(Sprite targetSprite)
        {
            // A null sprite hides the image instead of showing an empty one.
            _categoryImage.gameObject.SetActive(targetSprite != null);
            _categoryImage.overrideSprite = targetSprite;
        }

        public float GetButtonHeight(){
            return _columnButton.GetButtonHeight();
        }
    }
}
