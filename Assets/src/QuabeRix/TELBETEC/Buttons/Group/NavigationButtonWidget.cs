/*
 * Controls how one navigation button looks. Init sets its label and adds a click listener.
 * SetSelected and SetDeselect recolour the text, the Unity image and the optional vector icon, and
 * show or hide the optional footer.
 */
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Buttons.Group
{
    public class NavigationButtonWidget : MonoBehaviour
    {
        public Button Button;

        [Tooltip("Unity Icon")]
        public Image Image;

        [Tooltip("Material VectorImage")]
        public VectorImage MaterialIcon;

        public TextMeshProUGUI Text;
        public GameObject Footer;

        [Header("Colors")]
        public Color SelectedColor;
        public Color DeselectedColor;

        /// <summary>
        /// Fully transparent black, used to hide the vector icon while leaving it active.
        /// </summary>
        private Color _hideColor = new Color(0f, 0f, 0f, 0f);
        public bool HideVectorImage = false;

        public void Init(string label, UnityEngine.Events.UnityAction onClickAction)
        {
            Text.text = label;
            // AddListener appends, so calling Init twice makes one click run the action twice.
            Button.onClick.AddListener(onClickAction);
        }

        public void SetColour(Color color)
        {
            Text.color = color;
            // Text and Image must be assigned; only the vector icon and the footer may be left
            // empty.
            Image.color = color;
            SetMaterialIconColour(color);

            // With HideVectorImage set, the icon first gets the colour and then the transparent
            // one, so it stays invisible whether selected or not.
            if (HideVectorImage)
                SetMaterialIconColour(_hideColor);
        }

        void SetMaterialIconColour(Color color)
        {
            if (MaterialIcon == null)
                return;
            
            MaterialIcon.color = color;
        }

        public void SetSelected()
        {
            SetColour(SelectedColor);
            SetFooter(true);
        }

        public void SetDeselect()
        {
            SetColour(DeselectedColor);
            SetFooter(false);
        }

        void SetFooter(bool active)
        {
            if (Footer == null)
            {
                return;
            }

            Footer.SetActive(active);
        }
    }
}
