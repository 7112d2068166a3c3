// Stand-in for the Unity engine: asset types (textures, sprites, materials, fonts, text assets) and Resources; a missing asset is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>A texture whose pixels live in memory; PNG/JPEG load through StbImageSharp and PNG save is written here.</summary>
    public sealed class Texture2D : Texture
    {
        Color32[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // textureFormat and mipChain are ignored: pixels are always 32-bit RGBA, whereas Unity
            // keeps the given format.
            Reinitialize(width, height);
        }

        public bool Reinitialize(int width, int height)
        {
            this.width = Math.Max(0, width); this.height = Math.Max(0, height);
            _pixels = new Color32[this.width * this.height];
            return true;
        }
        public bool Resize(int width, int height) => Reinitialize(width, height);

        public Color32[] GetPixels32() => (Color32[])_pixels.Clone();
        internal void SetPixels32(Color32[] colors) => Array.Copy(colors, _pixels, Math.Min(colors.Length, _pixels.Length));
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color; }
        Color Pixel(int x, int y) => _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

        /// <summary>The colour at normalized (u, v), blended from the four nearest pixels (edges clamped).</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            if (width == 0 || height == 0) return new Color(0f, 0f, 0f, 0f);
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            // Out-of-range coordinates clamp to the edge pixels whatever the wrap mode; Unity
            // follows the texture's wrapMode.
            Color a = Pixel(x0, y0), b = Pixel(x0 + 1, y0), c = Pixel(x0, y0 + 1), d = Pixel(x0 + 1, y0 + 1);
            Color Mix(Color p, Color q, float t) => new Color(p.r + (q.r - p.r) * t, p.g + (q.g - p.g) * t, p.b + (q.b - p.b) * t, p.a + (q.a - p.a) * t);
            return Mix(Mix(a, b, tx), Mix(c, d, tx), ty);
        }
        /// <summary>
        /// Does nothing, where Unity uploads the pixel changes to the GPU; nothing here renders.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        /// <summary>Reads from RenderTexture.active; nothing is rendered, so the pixels are those the render texture holds (blank).</summary>
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, false);
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            var rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, rt != null ? rt.GetPixel((int)source.x + x, (int)source.y + y) : Color.clear);
        }

        /// <summary>Decodes PNG, JPEG, BMP, TGA or GIF bytes; the rows are stored bottom-up, as the engine stores them.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Reinitialize(img.Width, img.Height);
            for (int y = 0; y < img.Height; y++)
                for (int x = 0; x < img.Width; x++)
                {
                    int s = ((img.Height - 1 - y) * img.Width + x) * 4;
                    _pixels[y * img.Width + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            using (var ms = new MemoryStream())
            {
                ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                var ihdr = new byte[13];
                WriteBE(ihdr, 0, (uint)width); WriteBE(ihdr, 4, (uint)height);
                ihdr[8] = 8; ihdr[9] = 6;
                Chunk(ms, "IHDR", ihdr);
                using (var raw = new MemoryStream())
                {
                    using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                        for (int y = height - 1; y >= 0; y--)
                        {
                            z.WriteByte(0);
                            for (int x = 0; x < width; x++) { var p = _pixels[y * width + x]; z.WriteByte(p.r); z.WriteByte(p.g); z.WriteByte(p.b); z.WriteByte(p.a); }
                        }
                    Chunk(ms, "IDAT", raw.ToArray());
                }
                Chunk(ms, "IEND", new byte[0]);
                return ms.ToArray();
            }
        }

        static void WriteBE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4]; WriteBE(c, 0, ~crc);
            s.Write(c, 0, 4);
        }

        internal static Texture2D Blank() => new Texture2D(1, 1) { name = "placeholder" };
    }

    /// <summary>A render target; nothing draws into it, so it holds blank pixels.</summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int antiAliasing { get; set; } = 1;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
        internal Color GetPixel(int x, int y) => Color.clear;
        public bool Create() => true;
        public void Release() { }
    }

    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst)
        {
            // Only a Texture2D source is copied, on the CPU and up to the smaller size; any other
            // source zeroes the destination, where Unity copies GPU data.
            if (src is Texture2D s && dst is Texture2D d) d.SetPixels32(s.GetPixels32());
            else if (dst is Texture2D d2) d2.SetPixels32(new Color32[d2.width * d2.height]);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        /// <summary>
        /// rect, pivot and pixelsPerUnit are ignored, so the sprite covers the whole texture,
        /// whereas Unity's covers only rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, name = texture != null ? texture.name : "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit);

        internal static Sprite Blank() { var t = Texture2D.Blank(); return Create(t, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f)); }
    }

    public enum SpriteMeshType { FullRect, Tight }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Never null, unlike Unity, which returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source._props) _props[p.Key] = p.Value; }
        public Color color { get => _props.TryGetValue("_Color", out var v) ? (Color)v : Color.white; set => SetColor("_Color", value); }
        public Texture mainTexture { get => _props.TryGetValue("_MainTex", out var v) ? v as Texture : null; set => _props["_MainTex"] = value; }
        public void SetFloat(string name, float value) => _props[name] = value;
        public void SetColor(string name, Color value) => _props[name] = value;
    }

    public struct CharacterInfo
    {
        public int advance { get; set; }
    }

    /// <summary>A font; glyphs measure about half the font size wide, as the text stand-in lays them out.</summary>
    public sealed class Font : Object
    {
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font { name = fontname };
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        /// <summary>
        /// Always true, even for characters never requested, where Unity returns false until
        /// RequestCharactersInTexture has added them.
        /// </summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { advance = (int)UI.TextLayout.CharWidth(size) };
            return true;
        }
    }

    /// <summary>Mesh data kept as given; nothing renders it, so the normals and bounds the engine derives are not kept.</summary>
    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set => _vertices = (Vector3[])value.Clone(); }
        /// <summary>
        /// triangles and colors keep and return the very array given, while Unity copies mesh
        /// arrays on every get and set.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(Texture2D tex) => tex.EncodeToPNG();
    }

    /// <summary>
    /// material is a plain shaderless Material, whereas Unity's getter makes a per-renderer copy of
    /// the shared material on first use.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        // a renderer carries its default material
        public Material material { get; set; } = new Material((Shader)null);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(_bytes);
        public byte[] bytes => _bytes;
    }

    /// <summary>
    /// Loads from Application.ResourcesRoot: a text asset is the file of that name (any extension); a missing
    /// sprite, texture, prefab or ScriptableObject is a blank placeholder; a missing text asset is null. A prefab
    /// is a NAME.prefab file of PrefabLines.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (loaded.TryGetValue((path, systemTypeInstance), out var o) && o) return o;
            o = Create(path, systemTypeInstance);
            if (o != null) { o.name = Path.GetFileName(path); loaded[(path, systemTypeInstance)] = o; }
            return o;
        }

        static string FindFile(string path)
        {
            var full = Path.Combine(Application.ResourcesRoot, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").Where(f => !f.EndsWith(".meta")).FirstOrDefault();
        }

        static Object Create(string path, Type type)
        {
            var file = FindFile(path);
            if (type == typeof(Object) && file != null && file.EndsWith(".prefab")) type = typeof(GameObject);
            // An existing non-prefab file asked for as plain Object loads as a TextAsset, whereas
            // Unity returns the asset's own type, such as Texture2D for an image.
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null))
                return file != null ? new TextAsset(File.ReadAllBytes(file)) : null;
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                var t = Texture2D.Blank();
                if (file != null) t.LoadImage(File.ReadAllBytes(file));
                return t;
            }
            if (type == typeof(Sprite))
            {
                if (file == null) return Sprite.Blank();
                var t = new Texture2D(1, 1);
                t.LoadImage(File.ReadAllBytes(file));
                return Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), new Vector2(0.5f, 0.5f));
            }
            if (type == typeof(GameObject))
                return GameObject.CreateAsset(Path.GetFileName(path), file != null && file.EndsWith(".prefab") ? File.ReadAllLines(file) : null);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // As a Unity asset names its script, "m_Script" may name the asset's class, one derived from the type asked for.
                var script = file != null && file.EndsWith(".json") ? (string)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file))["m_Script"] : null;
                type = AppDomain.CurrentDomain.GetAssemblies().Select(a => script == null ? null : a.GetType(script)).FirstOrDefault(t => t != null && type.IsAssignableFrom(t)) ?? type;
                var asset = ScriptableObject.CreateInstance(type);
                // An asset's serialized values stand in a NAME.json file.
                if (file != null && file.EndsWith(".json")) Newtonsoft.Json.JsonConvert.PopulateObject(File.ReadAllText(file), asset);
                return asset;
            }
            // Material and Font come back blank even with no file, where Unity returns null for a
            // missing asset.
            if (type == typeof(Material)) return new Material((Shader)null);
            if (type == typeof(Font)) return new Font();
            return null;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindAll(typeof(T), true).Cast<T>().ToArray();
    }
}
