// Stand-in for MaterialUI's CustomMaterialDialog and the list layout helpers it carries (VerticalScrollLayoutElement, OverscrollConfig).
using UnityEngine;

namespace MaterialUI
{
    /// <summary>A dialog whose content the deriving class builds itself.</summary>
    public class CustomMaterialDialog : MaterialDialog
    {
    }

    /// <summary>Caps the height a scrolling list may grow to.</summary>
    public class VerticalScrollLayoutElement : MonoBehaviour
    {
        public float maxHeight;
    }

    /// <summary>The overscroll glow of a scroll view; the stand-in draws nothing, so Setup has nothing to size.</summary>
    public class OverscrollConfig : MonoBehaviour
    {
        public void Setup()
        {
        }
    }
}
