// Stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, Text, Image, RawImage) holding their values; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [SerializeField] protected Material m_Material;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public virtual Texture mainTexture => null;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public RectTransform rectTransform => (RectTransform)transform;
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        /// <summary>Nothing is rendered: the mesh the graphic would draw is built on demand only.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, color.a);
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;
        [SerializeField] TextAnchor m_Alignment;
        [SerializeField] bool m_RichText = true;
        [SerializeField] bool m_BestFit;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow;
        [SerializeField] VerticalWrapMode m_VerticalOverflow;
        TextGenerator _generator;

        public virtual string text
        {
            get => m_Text;
            set
            {
                var v = value ?? "";
                if (m_Text == v) return;
                m_Text = v;
                SetVerticesDirty();
                var vh = new VertexHelper();
                OnPopulateMesh(vh);
            }
        }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
        public bool supportRichText { get => m_RichText; set => m_RichText = value; }
        public bool resizeTextForBestFit { get => m_BestFit; set => m_BestFit = value; }
        public HorizontalWrapMode horizontalOverflow { get => m_HorizontalOverflow; set => m_HorizontalOverflow = value; }
        public VerticalWrapMode verticalOverflow { get => m_VerticalOverflow; set => m_VerticalOverflow = value; }
        public virtual float preferredWidth => TextLayout.Width(m_Text, m_FontSize);
        public virtual float preferredHeight => TextLayout.Height(m_Text, m_FontSize);

        /// <summary>Counts the characters that fit the rect, at about half the font size a character and 1.2 times it a line.</summary>
        public TextGenerator cachedTextGenerator
        {
            get
            {
                _generator = _generator ?? new TextGenerator();
                _generator.Populate(m_Text, m_FontSize, rectTransform.rect.size, m_HorizontalOverflow == HorizontalWrapMode.Wrap);
                return _generator;
            }
        }

        protected override void OnPopulateMesh(VertexHelper toFill) => toFill.Clear();
    }

    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    internal static class TextLayout
    {
        internal static float CharWidth(int fontSize) => fontSize * 0.5f;
        internal static float LineHeight(int fontSize) => fontSize * 1.2f;
        internal static float Width(string text, int fontSize)
        {
            int longest = 0;
            foreach (var line in (text ?? "").Split('\n')) longest = Math.Max(longest, line.Length);
            return longest * CharWidth(fontSize);
        }
        internal static float Height(string text, int fontSize) => (string.IsNullOrEmpty(text) ? 1 : text.Split('\n').Length) * LineHeight(fontSize);
    }

    public class TextGenerator
    {
        public int characterCount { get; private set; }
        public int characterCountVisible { get; private set; }
        public int lineCount { get; private set; }

        internal void Populate(string text, int fontSize, Vector2 extents, bool wrap)
        {
            text = text ?? "";
            characterCount = text.Length;
            int perLine = extents.x > 0f ? Math.Max(1, (int)(extents.x / TextLayout.CharWidth(fontSize))) : int.MaxValue;
            int lines = extents.y > 0f ? Math.Max(1, (int)(extents.y / TextLayout.LineHeight(fontSize))) : int.MaxValue;
            long visible = wrap ? (long)perLine * lines : perLine;
            characterCountVisible = (int)Math.Min(text.Length, visible);
            lineCount = perLine == int.MaxValue ? 1 : Math.Max(1, (text.Length + perLine - 1) / perLine);
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        Sprite _override;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => _override != null ? _override : m_Sprite; set => _override = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public FillMethod fillMethod { get => m_FillMethod; set => m_FillMethod = value; }
        public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : null;
        public void SetNativeSize() { if (overrideSprite != null) rectTransform.sizeDelta = overrideSprite.rect.size; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }
        public override Texture mainTexture => m_Texture;
    }

    /// <summary>Collects the vertices a graphic would draw.</summary>
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> _vertices = new List<UIVertex>();
        readonly List<int> _indices = new List<int>();
        public VertexHelper() { }
        public int currentVertCount => _vertices.Count;
        public int currentIndexCount => _indices.Count;
        public void Clear() { _vertices.Clear(); _indices.Clear(); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => _vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        public void AddVert(UIVertex v) => _vertices.Add(v);
        public void AddTriangle(int idx0, int idx1, int idx2) { _indices.Add(idx0); _indices.Add(idx1); _indices.Add(idx2); }
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = currentVertCount;
            foreach (var v in verts) AddVert(v);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = _vertices[i];
        public void SetUIVertex(UIVertex vertex, int i) => _vertices[i] = vertex;
        public void FillMesh(Mesh mesh) { }
        public void Dispose() => Clear();
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector4 uv0, uv1;
        public static UIVertex simpleVert => new UIVertex { color = new Color32(255, 255, 255, 255) };
    }
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
