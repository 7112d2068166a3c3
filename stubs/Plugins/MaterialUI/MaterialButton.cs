// Stand-in for MaterialUI's MaterialButton and MaterialRipple: a real Button with its label.
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public class MaterialButton : MonoBehaviour
    {
        private Button _buttonObject;
        private Text _text;
        private MaterialRipple _materialRipple;

        public Button buttonObject
        {
            get => _buttonObject != null ? _buttonObject : (_buttonObject = GetComponent<Button>() ?? gameObject.AddComponent<Button>());
            set => _buttonObject = value;
        }

        public Text text
        {
            get => _text != null ? _text : (_text = GetComponentInChildren<Text>() ?? UiBuild.AddText(transform, "Text", ""));
            set => _text = value;
        }

        /// <summary>The label's text.</summary>
        public string textText
        {
            get => text.text;
            set => text.text = value;
        }

        public MaterialRipple materialRipple
        {
            get => _materialRipple != null ? _materialRipple : (_materialRipple = GetComponent<MaterialRipple>() ?? gameObject.AddComponent<MaterialRipple>());
            set => _materialRipple = value;
        }

        public bool interactable
        {
            get => buttonObject.interactable;
            set => buttonObject.interactable = value;
        }
    }

    public class RippleData
    {
        /// <summary>
        /// MaterialUI's RippleData holds more ripple settings than this; the stub keeps only Color
        /// and draws no ripple.
        /// </summary>
        public Color Color = Color.black;
    }

    public class MaterialRipple : MonoBehaviour
    {
        public RippleData rippleData = new RippleData();
    }
}
