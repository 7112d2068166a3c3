// Stand-in for MaterialUI's MaterialButton and MaterialRipple: a real Button with its label.
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public class MaterialButton : MonoBehaviour
    {
        public Button buttonObject;
        public Text text;
        public MaterialRipple materialRipple;

        public bool interactable
        {
            get => buttonObject == null || buttonObject.interactable;
            set { if (buttonObject != null) buttonObject.interactable = value; }
        }
    }

    public class RippleData
    {
        public Color Color = Color.black;
    }

    public class MaterialRipple : MonoBehaviour
    {
        public RippleData rippleData = new RippleData();
    }
}
