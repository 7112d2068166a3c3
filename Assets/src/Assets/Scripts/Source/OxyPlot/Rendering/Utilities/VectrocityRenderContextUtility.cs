/*
 * Converts OxyPlot drawing values into Unity and Vectrosity equivalents: text alignment to
 * TextAnchor, OxyColor to Color, and line joins to Joins. Two static caches hold converted colours
 * and text sizes, so repeated lookups reuse earlier results. The key scratch fields are static as
 * well, so every caller shares them.
 */
using System.Collections.Generic;
using OxyPlot;
using UnityEngine;
using Vectrosity;

namespace Assets.Scripts.Source.OxyPlot.Rendering.Utilities
{
    public class VectrocityRenderContextUtility
    {
        /// <summary>
        /// Keyed by the colour packed as ARGB; nothing in this class removes entries, so each
        /// distinct colour adds one.
        /// </summary>
        private static readonly Dictionary<uint, Color> ColourMap = new Dictionary<uint, Color>();
        private static readonly Dictionary<int, OxySize> FontSizeMap = new Dictionary<int, OxySize>();
        private static uint _colourInt = 0;
        private static int _fontKey = 0;
        
        
        /// <summary>
        /// Matches the horizontal alignment first, then the vertical one; e.g. Center with Bottom
        /// gives LowerCenter. Any pair not matched falls through to UpperLeft.
        /// </summary>
        public static TextAnchor OxyPlotAlignmentToTextAlignment(
            HorizontalAlignment oxyHorizontalAlignment, 
            VerticalAlignment oxyVerticalAlignment)
        {
            switch (oxyHorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    switch (oxyVerticalAlignment)
                    {
                        case VerticalAlignment.Top:
                            return TextAnchor.UpperLeft;
                        case VerticalAlignment.Middle:
                            return TextAnchor.MiddleLeft;
                        case VerticalAlignment.Bottom:
                            return TextAnchor.LowerLeft;
                    }
                    break;
                case HorizontalAlignment.Center:
                    switch (oxyVerticalAlignment)
                    {
                        case VerticalAlignment.Top:
                            return TextAnchor.UpperCenter;
                        case VerticalAlignment.Middle:
                            return TextAnchor.MiddleCenter;
                        case VerticalAlignment.Bottom:
                            return TextAnchor.LowerCenter;
                    }
                    break;
                case HorizontalAlignment.Right:
                    switch (oxyVerticalAlignment)
                    {
                        case VerticalAlignment.Top:
                            return TextAnchor.UpperRight;
                        case VerticalAlignment.Middle:
                            return TextAnchor.MiddleRight;
                        case VerticalAlignment.Bottom:
                            return TextAnchor.LowerRight;
                    }
                    break;
            }

            return TextAnchor.UpperLeft;
        }
    
        public static Color OxyColorToColor(OxyColor oc)
        {
            // Color32 holds bytes from 0 to 255 and converts to Color's 0 to 1 range, e.g. R 128
            // becomes about 0.502.
            return new Color32(oc.R, oc.G, oc.B, oc.A);
        }

        public static Joins LineJoinToJoins(LineJoin lineJoin)
        {
            // Miter maps to Fill, Round to Weld and Bevel to None; any other value uses Weld, the
            // same join the pooled lines start with.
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

        public static Color GetColorFromOxyColor(OxyColor oxyColor)
        {
            // Plain assignment resets the key left by the previous call. The uint cast binds
            // before the shift, so A 255, R 16, G 32, B 48 packs to 0xFF102030.
            _colourInt = (uint) oxyColor.A << 24;
            _colourInt += (uint) oxyColor.R << 16;
            _colourInt += (uint) oxyColor.G << 8;
            _colourInt += oxyColor.B;
            if (!ColourMap.ContainsKey(_colourInt))
            {
                // The assignment expression both stores and returns the new colour, so each colour
                // is converted once and looked up after that.
                return ColourMap[_colourInt] = OxyColorToColor(oxyColor);
            }
            return ColourMap[_colourInt];
        }

        public static OxySize GetOxySizeFromFontSize(double fontSizeWidth, double fontSizeHeight)
        {
            // The key uses only the width, scaled by 100 and truncated, so widths 12.341 and
            // 12.349 share key 1234. The cached size is replaced when its width or height differs.
            _fontKey = (int) (fontSizeWidth*100);
            if (!FontSizeMap.ContainsKey(_fontKey) || FontSizeMap[_fontKey].Width != fontSizeWidth || FontSizeMap[_fontKey].Height != fontSizeHeight)
            {
                return FontSizeMap[_fontKey] = new OxySize(fontSizeWidth, fontSizeHeight);
            }
            return FontSizeMap[_fontKey];
        }
    }
    
}
