/*
 * Labels a button and attaches a click action. It also switches between a selected and a
 * deselected look by recoloring its text, vector icon and image and by showing the footer only
 * when selected.
 */
using Assets.Modules.UnityMobileUtilities.CustomUIControls;
using Assets.Scripts.Channels;
using Assets.Scripts.DataModels;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.Persistence;
using Assets.Scripts.ThemeManager;
using Assets.Scripts.Utility;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Mobile
{
    public class NavigationButtonWidget : MonoBehaviour
    {
        public Button Button;
        [Tooltip("Unity Icon")]
        public Image Image;
        [Tooltip("Material VectorImage")]
        public VectorImage MaterialIcon;
        public Text Text;
        public GameObject Footer;
        public Color SelectedColor;
        public Color DeselectedColor;
        public bool HideVectorImage;

        private Color _hideColor = new Color(0f,0,0,0);

        public void Init(string label, UnityEngine.Events.UnityAction onClickAction)
        {
            Text.text = label;
            // UnityEvent keeps every added listener, so each call to Init adds one more action.
            Button.onClick.AddListener(onClickAction);
        }

        public void SetColour(Color color)
        {
            Text.color = color;
            MaterialIcon.color = color;
            Image.color = color;

            // When HideVectorImage is set, the vector icon is made fully transparent after the
            // shared color is applied, while the text and image keep that color.
            if (HideVectorImage)
            {
                MaterialIcon.color = _hideColor;
            }
        }

        public void SetSelected()
        {
            SetColour(SelectedColor);
            Footer.gameObject.SetActive(true);
        }

        public void SetDeselect()
        {
            SetColour(DeselectedColor);
            Footer.gameObject.SetActive(false);
        }
    }
}
