using OxyPlot;
using System.Collections.Generic;
using Vectrosity;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails
{
    /// <summary>
    /// A utility class for converting Oxyplot specially data types into APIs acceptable by Vectrosity (or Unity)
    /// also contains a caching mechanism for efficiency.
    /// </summary>
    public static class VectrocityRenderContextUtility
    {
        /// <summary>
        /// The caches are static and shared by all graphs, and they are never cleared. Their size
        /// is bounded by the number of distinct colours and font widths used.
        /// </summary>
        private static readonly Dictionary<uint, UnityEngine.Color> ColourMap = new Dictionary<uint, UnityEngine.Color>();
        private static readonly Dictionary<int, OxySize> FontSizeMap = new Dictionary<int, OxySize>();
        private static uint _colourInt;
        private static int _fontKey;

        public static UnityEngine.TextAnchor OxyPlotAlignmentToTextAlignment(this HorizontalAlignment oxyHorizontalAlignment, VerticalAlignment oxyVerticalAlignment)
        {
            switch (oxyHorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    if (oxyVerticalAlignment == VerticalAlignment.Top)
                        return UnityEngine.TextAnchor.UpperLeft;
                    if (oxyVerticalAlignment == VerticalAlignment.Middle)
                        return UnityEngine.TextAnchor.MiddleLeft;
                    if (oxyVerticalAlignment == VerticalAlignment.Bottom)
                        return UnityEngine.TextAnchor.LowerLeft;
                    break;

                case HorizontalAlignment.Center:
                    if (oxyVerticalAlignment == VerticalAlignment.Top)
                        return UnityEngine.TextAnchor.UpperCenter;
                    if (oxyVerticalAlignment == VerticalAlignment.Middle)
                        return UnityEngine.TextAnchor.MiddleCenter;
                    if (oxyVerticalAlignment == VerticalAlignment.Bottom)
                        return UnityEngine.TextAnchor.LowerCenter;
                    break;

                case HorizontalAlignment.Right:
                    if (oxyVerticalAlignment == VerticalAlignment.Top)
                        return UnityEngine.TextAnchor.UpperRight;
                    if (oxyVerticalAlignment == VerticalAlignment.Middle)
                        return UnityEngine.TextAnchor.MiddleRight;
                    if (oxyVerticalAlignment == VerticalAlignment.Bottom)
                        return UnityEngine.TextAnchor.LowerRight;
                    break;
            }
            // Any unmatched alignment pair falls back to UpperLeft.
            return UnityEngine.TextAnchor.UpperLeft;

        }

        public static UnityEngine.Color OxyColorToColor(OxyColor oc)
        {
            return new UnityEngine.Color32(oc.R, oc.G, oc.B, oc.A);
        }

        /// <summary>
        /// Bevel maps to Joins.None, so those corners are left unjoined. Round and unknown values
        /// both map to Joins.Weld.
        /// </summary>
        public static Joins LineJoinToJoins(this LineJoin lineJoin)
        {
            switch (lineJoin)
            {
                case LineJoin.Miter:
                    return Joins.Fill;

                case LineJoin.Round:
                    return Joins.Weld;

                case LineJoin.Bevel:
                    return Joins.None;
                default:
                    return Joins.Weld;
            }
        }

        /// <summary>
        /// A small and VERY quick optimisation...limiting new object creation for smaller GC.
        /// Perhaps not needed.
        /// </summary>
        /// <param name="oxyColor"></param>
        /// 
        public static UnityEngine.Color GetColorFromOxyColor(this OxyColor oxyColor)
        {
            // Packs ARGB into a single key, one byte per channel. For example, A=255, R=0, G=128,
            // B=0 gives 0xFF008000.
            _colourInt = ((uint)oxyColor.A << 24);
            _colourInt += ((uint)oxyColor.R << 16);
            _colourInt += ((uint)oxyColor.G << 8);
            _colourInt += (uint)oxyColor.B;
            uint colourAsInt = _colourInt; // preventing the possibility of adding and referencing two different numbers in the map.
            if (!ColourMap.ContainsKey(colourAsInt))
            {
                return ColourMap[colourAsInt] = OxyColorToColor(oxyColor);
            }
            return ColourMap[colourAsInt];
        }


        /// <summary>
        /// A small and VERY quick optimisation...limiting new object creation for smaller GC
        /// </summary>
        public static OxySize GetOxySizeFromFontSize(this double fontSizeWidth, double fontSizeHeight)
        {
            // The key depends only on the truncated width. For example, widths 12.7 and 12.2 share
            // key 1200, so the cached size is reused only when its width and height match exactly,
            // and is replaced otherwise.
            _fontKey = ((int)fontSizeWidth * 100);
            OxySize cached;
            if (!FontSizeMap.TryGetValue(_fontKey, out cached) || cached.Width != fontSizeWidth || cached.Height != fontSizeHeight)
            {
                cached = FontSizeMap[_fontKey] = new OxySize(fontSizeWidth, fontSizeHeight);
            }
            return cached;
        }
    }
}
