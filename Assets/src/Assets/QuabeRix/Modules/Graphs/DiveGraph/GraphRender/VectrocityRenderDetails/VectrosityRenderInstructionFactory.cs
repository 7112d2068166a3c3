/*
 * Acts as an OxyPlot render context that records what the plot asks for into a
 * VectrosityRenderInstructionPackage instead of drawing it. Generate resets the package and calls
 * plotModel.Render, which calls back into the Draw and SetClip overrides here. Lines, polygons and
 * texts go into fixed-size instruction arrays with running counts, while line segments and
 * rectangles are appended to batch lists. SetClip stores the clip rectangle in bottom-up
 * coordinates plus offsets that the polygon and rectangle calls read afterwards. The target
 * package comes from a fixed instance, a pool or a creation function, depending on the constructor
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels;
using EZObjectPools;
using OxyPlot;
using UnityEngine;
using Color = UnityEngine.Color;
using HorizontalAlignment = OxyPlot.HorizontalAlignment;
using Vector2 = UnityEngine.Vector2;
using Vectrosity;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails
{
    public class VectrosityRenderInstructionFactory : RenderContextBase
    {
        /// <summary>
        /// Starting length, in points, of the DrawLineSegments scratch buffer.
        /// </summary>
        private const int BatchLineSegmentedVectorMaxPointsSize = 5000;

        private VectrosityRenderInstructionPackage _instructionPackage;
        /// <summary>
        /// Line position where second position is assumed to be an end point
        /// </summary>
        private readonly Vector2[] _twoPoints = new Vector2[2];
        /// <summary>
        /// Scratch buffer reused across calls; it grows when a DrawLineSegments call has more points.
        /// </summary>
        private Vector2[] _unityLineSegmentedVector2S = new Vector2[BatchLineSegmentedVectorMaxPointsSize];
        /// <summary>
        /// Reused for every polygon; its returned indices are stored unchanged in the polygon
        /// instruction.
        /// </summary>
        private readonly Triangulator _triangulator = new Triangulator();
        /// <summary>
        /// Set by the pool constructor and the default constructor. When it is set and no fixed
        /// package exists, each GenerateInstructionPackage call takes a new package from it.
        /// </summary>
        private ObjectPool<VectrosityRenderInstructionPackage> _pool;
        private float _width;
        private float _height;
        /// <summary>
        /// Written by SetClip. _xOffSet and _yOffSet shift polygon points, and _yGraphSpacialOffSet
        /// is the gap below the clip, which DrawRectangle halves.
        /// </summary>
        private float _xOffSet, _yOffSet, _yGraphSpacialOffSet;
        private readonly OxySize _oxySizeZero = new OxySize(0,0);
        /// <summary>
        /// Used only when neither a package nor a pool was given. Its result is kept in
        /// _instructionPackage, so it is invoked once.
        /// </summary>
        private Func<VectrosityRenderInstructionPackage> _generateInstructionFunc;
        /// <summary>
        /// Reused two-point buffer for the vertical line that each DrawRectangle adds.
        /// </summary>
        private readonly Vector2[] _cacheRectLines = new Vector2[2];
        
        /// <summary>
        /// Generate the Instruction Package with the given function
        /// </summary>
        /// <param name="creationFunc"></param>
        public VectrosityRenderInstructionFactory(Func<VectrosityRenderInstructionPackage> creationFunc)
        {
            _generateInstructionFunc = creationFunc;
        }

        /// <summary>
        /// Always re-render into the same package
        /// </summary>
        /// <param name="instructionPackage"></param>
        public VectrosityRenderInstructionFactory(VectrosityRenderInstructionPackage instructionPackage)
        {
            _instructionPackage = instructionPackage;
        }

        /// <summary>
        /// Use to generate and re-use memory from an existing object pool
        /// </summary>
        /// <param name="pool"></param>
        public VectrosityRenderInstructionFactory(ObjectPool<VectrosityRenderInstructionPackage> pool)
        {
            _pool = pool;
        }

        /// <summary>
        /// Creates new
        /// </summary>
        public VectrosityRenderInstructionFactory()
        {
            CreatePool();
        }

        private void CreatePool()
        {
            // Packages from this pool hold 1000 line, 1000 polygon and 100 text instructions.
            _pool = new ObjectPool<VectrosityRenderInstructionPackage>(() => VectrosityRenderInstructionPackageUtils.Create(1000,1000,100));
        }

        /// <summary>
        /// Works with a given instruction package
        /// </summary>
        /// <param name="instructionPackage"></param>
        /// <param name="plotModel"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public VectrosityRenderInstructionPackage GenerateToInstructionPackage(VectrosityRenderInstructionPackage instructionPackage, IPlotModel plotModel, float width, float height)
        {
            // Points every Draw override at the given package for the length of one Generate call.
            _instructionPackage = instructionPackage;
            Generate(plotModel, width, height);
            _instructionPackage = null; //If object releases. Have to re-enter dependency injecting on each loop. This is optimisation for persistent loops.
            return instructionPackage;
        }


        /// <summary>
        /// Generates the instruction package to work on the current instruction package
        /// </summary>
        /// <param name="plotModel"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public VectrosityRenderInstructionPackage GenerateInstructionPackage(IPlotModel plotModel, float width, float height)
        {
            // Package sources are tried in order: the fixed package, then the pool, then the
            // creation function.
            if (_instructionPackage != null)
            {
                Generate(plotModel, width, height);
                return _instructionPackage;
            }

            if (_pool != null)
            {
                // The pooled package is not stored here, so the next call takes another one from
                // the pool.
                return GenerateToInstructionPackage(_pool.Get(), plotModel, width, height);
            }

            // A null result throws. The result is stored, so later calls take the first branch and
            // reuse it.
            _instructionPackage = _generateInstructionFunc.Invoke() ?? throw new NullReferenceException("Missing VectrosityRenderInstructionPackage or ObjectPool<VectrosityRenderInstructionPackage> in the constructor. Or use GenerateToInstructionPool");
            Generate(plotModel, width, height);
            return _instructionPackage;
        }


        /// <summary>
        /// Width and height are stored before rendering because SetClip reads _height. Reset must
        /// come before Render so that counts and batches start empty, since every Draw override
        /// appends from the current count.
        /// </summary>
        private void Generate(IPlotModel plotModel, float width, float height)
        {
            _width = width;
            _height = height;
            _instructionPackage.Width = width;
            _instructionPackage.Height = height;
            _instructionPackage.BackgroundColour = plotModel.Background.GetColorFromOxyColor();
            plotModel.Update(false);
            VectrosityRenderInstructionPackageUtils.Reset(_instructionPackage);
            plotModel.Render(this, _width, _height);
        }


        public override void DrawEllipse(OxyRect extents, OxyColor fill, OxyColor stroke, double thickness = 1)
        {
            // Only logs the call and defers to the base context; no instruction is written by this
            // override itself.
            Debug.Log("DrawEllipse");
            base.DrawEllipse(extents, fill, stroke, thickness);
        }

        public override void DrawEllipses(IList<OxyRect> extents, OxyColor fill, OxyColor stroke, double thickness = 1)
        {
            Debug.Log("DrawEllipses");
            base.DrawEllipses(extents, fill, stroke, thickness);
        }

        public override void DrawImage(OxyImage source, double srcX, double srcY, double srcWidth, double srcHeight, double destX,
            double destY, double destWidth, double destHeight, double opacity, bool interpolate)
        {
            Debug.Log("DrawImage");
            base.DrawImage(source, srcX, srcY, srcWidth, srcHeight, destX, destY, destWidth, destHeight, opacity, interpolate);
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness = 1, double[] dashArray = null,
            LineJoin lineJoin = LineJoin.Miter, bool aliased = false)
        {
            // The points are copied into a new list on each call, and that list becomes the
            // instruction's Points2 until Reset nulls it.
            var vector2Points = points.Select(point => new Vector2((float) point.X, (float) point.Y)).ToList();
            var maxLines = _instructionPackage.LineInstructionCount;
            // At capacity the line is dropped with a warning. Every later line in the same render
            // is dropped too, because the count no longer changes.
            if (maxLines >= _instructionPackage.LineInstructions.Length)
            {
                Debug.Log("WARNING: line instruction count exceeded in VectrocityRenderInstructionFactory");
                return;
            }

            // Fields are set through the array slot, so the stored entry itself changes; aliased
            // is not used.
            _instructionPackage.LineInstructions[maxLines].LineType = LineType.Continuous;
            _instructionPackage.LineInstructions[maxLines].Resize = vector2Points.Count;
            _instructionPackage.LineInstructions[maxLines].Points2 = vector2Points;
            _instructionPackage.LineInstructions[maxLines].Joins = lineJoin.LineJoinToJoins();
            _instructionPackage.LineInstructions[maxLines].Width = (float)thickness;
            _instructionPackage.LineInstructions[maxLines].Colour = stroke.GetColorFromOxyColor();
            _instructionPackage.LineInstructions[maxLines].dashes = dashArray;
            _instructionPackage.LineInstructionCount++;
        }

        public override void DrawLineSegments(IList<ScreenPoint> points, OxyColor stroke, double thickness = 1, double[] dashArray = null,
            LineJoin lineJoin = LineJoin.Miter, bool aliased = false)
        {
            // Points are taken in pairs, and each pair is one separate segment in the shared
            // segmented batch, with one width and one colour per pair. Example: 5 points give
            // segments (0,1) and (2,3), and point 4 has no partner and is skipped.
            var segmentedLineBatchData = _instructionPackage.SegmentedLineBatchData;
            var count = points.Count;
            // The scratch buffer only grows, so one large call keeps a large array for the life of
            // the factory.
            if (count > _unityLineSegmentedVector2S.Length)
                _unityLineSegmentedVector2S = new Vector2[count];

            for (var i = 0; i < points.Count; i++)
                _unityLineSegmentedVector2S[i].Set((float)points[i].X, (float)points[i].Y);

            for (var i = 0; i < count - 1; i += 2)
            {
                _twoPoints[0] = _unityLineSegmentedVector2S[i];
                _twoPoints[1] = _unityLineSegmentedVector2S[i + 1];
                segmentedLineBatchData.Points.AddRange(_twoPoints);
                // Joins is a single value for the whole batch, so the last call's lineJoin applies
                // to every segment in it.
                segmentedLineBatchData.Joins = lineJoin.LineJoinToJoins();
                segmentedLineBatchData.Widths.Add((float)thickness);
                segmentedLineBatchData.Colours.Add(stroke.GetColorFromOxyColor());

                if (segmentedLineBatchData.Points.Count <= segmentedLineBatchData.Colours.Count)
                {
                    segmentedLineBatchData.Colours.RemoveAt(segmentedLineBatchData.Colours.Count - 1); //Remove to keep parity
                }
            }
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness = 1,
            double[] dashArray = null, LineJoin lineJoin = LineJoin.Miter, bool aliased = false)
        {
            // Points are shifted by the offsets from the latest SetClip. Example: a clip with Left
            // 50 gives _xOffSet -50, so a point at x 50 lands at x 0.
            var unityScreenPoints = points
                .Select(point => new Vector2((float)point.X + _xOffSet, (float)point.Y + _yOffSet)).ToArray();

            var unity3daScreenPoints = Array.ConvertAll(unityScreenPoints, v => (Vector3)v);

            // The indices come from the 2D points. The Vector3 copies above keep the same order,
            // so each index names the same vertex in both.
            var indices = _triangulator.Triangulate(unityScreenPoints);

            // Every vertex gets the fill colour, giving a flat fill; stroke, thickness, dashes and
            // joins are not recorded.
            var vertexColors = Enumerable.Range(0, unity3daScreenPoints.Length).Select(i => fill.GetColorFromOxyColor()).ToArray();

            var maxLines = _instructionPackage.PolygonInstructionsCount;
            // The capacity check comes after triangulation, so a polygon past capacity is still
            // triangulated and then dropped with a warning.
            if (maxLines >= _instructionPackage.PolygonInstructions.Length)
            {
                Debug.Log("WARNING: poly instruction count exceeded in VectrocityRenderInstructionFactory");
                return;
            }
            _instructionPackage.PolygonInstructions[maxLines].Vertices = unity3daScreenPoints;
            _instructionPackage.PolygonInstructions[maxLines].Indices = indices;
            _instructionPackage.PolygonInstructions[maxLines].Colors = vertexColors;
            _instructionPackage.PolygonInstructionsCount++;
        }

        public override void DrawPolygons(IList<IList<ScreenPoint>> polygons, OxyColor fill, OxyColor stroke, double thickness = 1,
            double[] dashArray = null, LineJoin lineJoin = LineJoin.Miter, bool aliased = false)
        {
            // Each polygon is recorded separately with its own capacity check, so a list of
            // polygons can end up only partly recorded.
            foreach (var polyPointList in polygons)
            {
                DrawPolygon(polyPointList, fill, stroke, thickness, dashArray, lineJoin, aliased);
            }
        }

        public override void DrawRectangle(OxyRect rectangle, OxyColor fill, OxyColor stroke, double thickness)
        {
            // A rectangle is stored as a vertical two-point line through its centre, with the
            // rectangle's width as the line width. The batch therefore draws it as a thick stroke
            // from Top to Bottom. X is made relative to the clip's left edge: Center.X 120 with
            // AnchoredPosition.X 50 gives 70.
            _cacheRectLines[0].x = (float) rectangle.Center.X - _instructionPackage.AnchoredPosition.X;
            _cacheRectLines[1].x = (float) rectangle.Center.X - _instructionPackage.AnchoredPosition.X;
            // Y is raised by half the gap below the clip. For a 400-high plot with a clip at Top
            // 20 and height 330, that gap is 50, so 25 is added.
            var offSetHalved = _yGraphSpacialOffSet / 2;
            _cacheRectLines[0].y = (float) rectangle.Top + offSetHalved;
            _cacheRectLines[1].y = (float) rectangle.Bottom + offSetHalved;
            // Each rectangle adds one colour and one width against two points; stroke and
            // thickness are ignored.
            _instructionPackage.RectLineBatchData.Colours.Add(fill.GetColorFromOxyColor());
            _instructionPackage.RectLineBatchData.Widths.Add((float) rectangle.Width);

            // AddRange copies the two vectors, so reusing the cache on the next call leaves points
            // already added unchanged.
            _instructionPackage.RectLineBatchData.Points.AddRange(_cacheRectLines);
        }

        public override void DrawText(ScreenPoint screenPoint, string text, OxyColor fill, string fontFamily = null,
            double fontSize = 10, double fontWeight = 400, double rotation = 0, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment verticalAlignment = VerticalAlignment.Top, OxySize? maxSize = null)
        {
            // Text matching any of the error patterns is also appended, one per line, to the
            // package's Error. It is still queued as a normal text below.
            if (Regex.IsMatch(text, _regexError))
            {
                _instructionPackage.Error += text + "\n";
            }
            var maxTexts = _instructionPackage.TextInstructionCount;
            // As with lines, texts past capacity are dropped with a warning.
            if (maxTexts >= _instructionPackage.TextInstructions.Length)
            {
                Debug.Log("WARNING: text instruction count exceeded in VectrocityRenderInstructionFactory");
                return;
            }

            _instructionPackage.TextInstructions[maxTexts].Text = text;
            _instructionPackage.TextInstructions[maxTexts].Color = fill.GetColorFromOxyColor();
            _instructionPackage.TextInstructions[maxTexts].Alignment = horizontalAlignment.OxyPlotAlignmentToTextAlignment(verticalAlignment);
            // Font size and weight are truncated to ints, so 10.8 becomes 10.
            _instructionPackage.TextInstructions[maxTexts].FontSize = (int)fontSize;
            _instructionPackage.TextInstructions[maxTexts].FontWeight = (int)fontWeight;
            // These are OxyPlot screen coordinates; no clip offset is applied to text.
            _instructionPackage.TextInstructions[maxTexts].ScreenPoint.X = (float)screenPoint.X;
            _instructionPackage.TextInstructions[maxTexts].ScreenPoint.Y = (float)screenPoint.Y;
            _instructionPackage.TextInstructions[maxTexts].Rotation = (float)rotation;
            _instructionPackage.TextInstructionCount ++;
        }

        public override OxySize MeasureText(string text, string fontFamily = null, double fontSize = 10, double fontWeight = 500)
        {
            // Null or empty text measures as zero. Otherwise the size depends only on fontSize,
            // not on the text or font family. Example: fontSize 10 passes 20 and 12 to
            // GetOxySizeFromFontSize.
            return string.IsNullOrEmpty(text) ? _oxySizeZero : (fontSize * 2).GetOxySizeFromFontSize(fontSize + 2);
        }

        public override void ResetClip()
        {
            base.ResetClip();
        }

        public override bool SetClip(OxyRect clippingRectangle)
        {
            // The clip is stored with bottom-up Y, so AnchoredPosition.Y is the distance from the
            // plot's bottom to the clip's top. Example: height 400 and clip Top 20 give 380.
            _instructionPackage.AnchoredPosition.X = (float)clippingRectangle.Left;
            _instructionPackage.AnchoredPosition.Y = (float) (_height - clippingRectangle.Top);
            _instructionPackage.SizeDelta.X = (float)clippingRectangle.Width;
            _instructionPackage.SizeDelta.Y = (float)clippingRectangle.Height;

            // Example: a clip at Left 50, height 330, with AnchoredPosition.Y 380 gives _xOffSet
            // -50 and _yOffSet 330 - 380 = -50.
            _xOffSet = -_instructionPackage.AnchoredPosition.X;
            _yOffSet = _instructionPackage.SizeDelta.Y - _instructionPackage.AnchoredPosition.Y;

            // top recovers the clip's Top (400 - 380 = 20), and bottom is the space left below the
            // clip: 400 - (330 + 20) = 50.
            var top = _instructionPackage.Height - _instructionPackage.AnchoredPosition.Y;
            var bottom = _instructionPackage.Height - (_instructionPackage.SizeDelta.Y + top);
            _yGraphSpacialOffSet = bottom;
            // Always reports the clip as applied. Nothing is clipped here; the stored rectangle
            // only positions the mask later.
            return true;
        }

        /// <summary>
        /// Static fields initialise in textual order, so PatternList must stay above _regexError;
        /// otherwise string.Join would receive null.
        /// </summary>
        private static readonly string[] PatternList = { "OxyPlot exception", "An exception", " at " };
        /// <summary>
        /// Builds an alternation that matches text containing any one of the patterns anywhere in
        /// it.
        /// </summary>
        private static string _regexError = "(" + string.Join("|", PatternList) + ")";
    }
}
