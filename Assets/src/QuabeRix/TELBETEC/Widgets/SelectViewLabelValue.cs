/*
 * Renders a SelectViewContent on a row with a label, a value, an icon, a sub-icon and three
 * buttons. The content overload of SetContent pushes every field on each call: label and value go
 * through the base widget, so an empty value can hide the row; icons are shown according to their
 * runtime type; button listeners are replaced; and colours are applied only when set. A null
 * colour leaves the current colour as it is, so a colour set once stays until another is given.
 */
using System;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using VectorIconImages;

namespace QuabeRix.TELBETEC.Widgets
{
    /// <summary>
    /// Data passed to SetContent. Icon and SubIcon are typed as object so each can hold a
    /// MaterialIconEnum, ImageData, icon name string, Sprite or GameObject, and a null colour means
    /// leave the current colour unchanged.
    /// </summary>
    public class SelectViewContent
    {
        public string Id { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
        public Action Action { get; set; }
        public Action LeftAction { get; set; }
        public Action RightAction { get; set; }
        public object Icon { get; set; }
        public object SubIcon { get; set; }
        public Color? BackgroundColour { get; set; }
        public Color? TextColour { get; set; }
        public Color? ValueColour { get; set; }
        public Color? LeftIconColour { get; set; }
        public Color? RightIconColour { get; set; }
    }

    public class SelectViewLabelValue : LabelValueWidget
    {
        [Header("Icon Fields")]
        [SerializeField] private GameObject _iconGameObject;
        [SerializeField] private VectorImage _iconVectorImage;
        [SerializeField] private VectorImageSize _iconVectorSize;
        [SerializeField] private Image _iconImage;
        [Header("Sub Icon Fields")]
        [SerializeField] private GameObject _subIconGameObject;
        [SerializeField] private VectorImage _subIconVectorImage;
        [SerializeField] private VectorImageSize _subIconVectorSize;
        [SerializeField] private Image _subIconImage;
        [Header("Buttons")]
        [SerializeField] private Button _selectButton;
        [SerializeField] private Button _leftButton;
        [SerializeField] private Button _rightButton;
        
        /// <summary>
        /// These shorter overloads replace only the select button's action and leave icons, colours
        /// and the side buttons unchanged.
        /// </summary>
        public void SetContent(string label, string value, Action action)
        {
            SetLabelAndValue(label, value);
            SetActionOnButton(_selectButton, action);
        }
        
        public void SetContent(string label, Action action)
        {
            SetLabel(label);
            SetActionOnButton(_selectButton, action);
        }

        public void SetAction(Action action)
        {
            SetActionOnButton(_selectButton, action);
        }
        
        public void SetContent(SelectViewContent content)
        {
            SetLabelAndValue(content.Label, content.Value);
            // The main icon takes LeftIconColour and the sub-icon takes RightIconColour.
            SetIcon(content.Icon, _iconGameObject, _iconVectorImage, _iconImage, _iconVectorSize, content.LeftIconColour);
            SetIcon(content.SubIcon, _subIconGameObject, _subIconVectorImage, _subIconImage, _subIconVectorSize, content.RightIconColour);
            SetActionOnButton(_selectButton, content.Action);
            SetActionOnButton(_leftButton, content.LeftAction);
            SetActionOnButton(_rightButton, content.RightAction);
            SetBackgroundColour(content.BackgroundColour);
            SetTextLabelColour(content.TextColour);
            SetTextValueColour(content.ValueColour);
        }

        private void SetTextLabelColour(Color? textColour)
        {
            if (!textColour.HasValue)
            {
                return;
            }

            Label.color = textColour.Value;
        }
        
        private void SetTextValueColour(Color? valueColour)
        {
            if (!valueColour.HasValue)
            {
                return;
            }

            Value.color = valueColour.Value;
        }
        
        private void SetBackgroundColour(Color? backgroundColour)
        {
            if (!backgroundColour.HasValue)
            {
                return;
            }

            var colour = backgroundColour.Value;
            // The background colour is applied to the select button's image.
            _selectButton.image.color = colour;
        }

        private void SetIcon(object iconValue, GameObject iconHolder, VectorImage vectorImage,
            Image image, VectorImageSize vectorImageSize, Color? iconColour = null)
        {
            // Hides all four presenters first so only the one matching the icon's type is shown; a
            // null or unmatched value leaves them all hidden.
            vectorImage?.gameObject?.SetActive(false);
            image?.gameObject?.SetActive(false);
            vectorImageSize?.gameObject?.SetActive(false);
            iconHolder?.SetActive(false);
            if (iconValue is MaterialIconEnum materialIconEnum)
            {
                vectorImage.gameObject.SetActive(true);
                // Resolves the enum to vector data through MaterialIconHelper.
                var data = MaterialIconHelper.GetIcon(materialIconEnum);
                vectorImage.vectorImageData = data.vectorImageData;
                if (iconColour.HasValue)
                {
                    vectorImage.color = iconColour.Value;
                }
            }
            else if (iconValue is ImageData imageData)
            {
                vectorImage.gameObject.SetActive(true);
                // Only VectorImage-type data replaces the vector data here.
                if (imageData.imageDataType == ImageDataType.VectorImage)
                {
                    vectorImage.vectorImageData = imageData.vectorImageData;
                }

                if (iconColour.HasValue)
                {
                    vectorImage.color = iconColour.Value;
                }
            }
            else if (iconValue is string iconName)
            {
                // A string is passed to VectorImageSize.ChangeIcon as an icon name, such as
                // "circle" for a notification's default icon.
                vectorImageSize.gameObject.SetActive(true);
                vectorImageSize.ChangeIcon(iconName);
                if (iconColour.HasValue)
                {
                    vectorImageSize.color = iconColour.Value;
                }
            }
            else if (iconValue is Sprite sprite)
            {
                image.gameObject.SetActive(true);
                image.sprite = sprite;
                // preserveAspect keeps the sprite's proportions inside the image rect.
                image.preserveAspect = true;
                if (iconColour.HasValue)
                {
                    image.color = iconColour.Value;
                }
            }
            else if (iconValue is GameObject)
            {
                iconHolder.SetActive(true);
                var obj = iconValue as GameObject;
                var rect = (iconValue as GameObject).GetComponent<RectTransform>();
                // Moves the given object into this row's icon holder; zero offsets put its edges
                // on its anchors.
                rect.SetParent(iconHolder.GetComponent<RectTransform>());
                rect.localPosition = Vector3.zero;
                rect.localScale = Vector3.one;
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                obj.SetActive(true);
            }
        }

        private void SetActionOnButton(Button button, Action action)
        {
            // RemoveAllListeners drops only listeners added from code, so listeners set in the
            // Inspector stay. A null action leaves a button that does nothing when clicked.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener((() => { action?.Invoke(); }));
        }
    }
}
