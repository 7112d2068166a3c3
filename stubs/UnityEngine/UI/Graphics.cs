// Stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, Text, Image, RawImage) holding their values; nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [SerializeField] Material m_Material;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public Canvas canvas => GetComponentInParent<Canvas>();
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// Unity's Graphic requires a CanvasRenderer, so one is added together with the component;
        /// here one is added only when this property finds none.
        /// </summary>
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

        /// <summary>The engine calls this when it rebuilds the mesh to draw; no render pass runs here.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;
        [SerializeField] TextAnchor m_Alignment;
        TextGenerator _generator;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }

        /// <summary>Counts the characters that fit the rect, at half the font size a character and 1.2 times it a line.</summary>
        public TextGenerator cachedTextGenerator
        {
            get
            {
                _generator = _generator ?? new TextGenerator();
                _generator.Populate(m_Text, m_FontSize, rectTransform.rect.size);
                return _generator;
            }
        }

        protected override void OnPopulateMesh(VertexHelper toFill) => toFill.Clear();
    }

    internal static class TextLayout
    {
        internal static float CharWidth(float fontSize) => fontSize * 0.5f;
        internal static float LineHeight(float fontSize) => fontSize * 1.2f;
        internal static float Width(string text, float fontSize)
        {
            int longest = 0;
            foreach (var line in (text ?? "").Split('\n')) longest = Math.Max(longest, line.Length);
            return longest * CharWidth(fontSize);
        }
        internal static float Height(string text, float fontSize) => (string.IsNullOrEmpty(text) ? 1 : text.Split('\n').Length) * LineHeight(fontSize);
    }

    public class TextGenerator
    {
        public int characterCount { get; private set; }
        public int characterCountVisible { get; private set; }

        internal void Populate(string text, int fontSize, Vector2 extents)
        {
            text = text ?? "";
            characterCount = text.Length;
            // Unity measures the font's glyphs, while this stub uses a fixed grid. For example, a
            // 100 × 40 rect at size 14 gives (int)(100 / 7) = 14 characters per line and (int)(40
            // / 16.8) = 2 lines, so 28 characters are visible. A width of 0 or less means no line
            // limit, and a height of 0 or less means one line.
            long perLine = extents.x > 0f ? Math.Max(1, (int)(extents.x / TextLayout.CharWidth(fontSize))) : int.MaxValue;
            long lines = extents.y > 0f ? Math.Max(1, (int)(extents.y / TextLayout.LineHeight(fontSize))) : 1;
            characterCountVisible = (int)Math.Min(text.Length, perLine * lines);
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] bool m_PreserveAspect;
        Sprite _override;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => _override != null ? _override : m_Sprite; set => _override = value; }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    /// <summary>Collects the mesh a graphic would draw; nothing reads it.</summary>
    public class VertexHelper
    {
        public void Clear() { }
    }
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
