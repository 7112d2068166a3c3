/*
 * Renders OxyPlot drawing calls onto a Unity UI canvas with Vectrosity. Rectangles and line
 * segments are gathered into two batches that DrawBatches hands to VectrosityLineBatchUtil.
 * Polylines, polygons and text instead take pooled objects that are set up and drawn at once.
 * Initialize must run before any draw call, and a frame runs Clear, then the draw calls, then
 * DrawBatches. SetClip moves the shared mask RectTransform and sets _maskEnabled, which DrawLine
 * reads and ResetClip clears; the mask's anchored position and size also offset rectangle and
 * polygon coordinates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Graph.OxyPlotVectorcityRenderContext;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using Assets.Scripts.Source.OxyPlot.Rendering.Utilities;
using Assets.OxyPlot.Scripts.Source.OxyPlot.Rendering.RenderContext;
using EZObjectPools;
using MaterialUI;
using OxyPlot;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using LineJoin = OxyPlot.LineJoin;
using Text = UnityEngine.UI.Text;

/// <summary>
///  Vectrosity Quark aka Vectrocity
///  Utilises the new Unity UI in Unity 4.6+ allowing for in screen 2D UI rendering options.
///  Using the VectrosityLineBatchUtil we can batch line objects to send to the GPU
///  ( assuming our line limit of 16128 / 3 )
///
///  Rectangles and line segments are rendered through the batches _rectLineBatchData and _segmentedLineBatchData.
///
///  See Documentation here: http://www.starscenesoftware.com/vectrosity.html
/// </summary>
public class VectrocityRenderContext : RenderContextBase
{
    /// <summary>
    /// DrawText appends any text matching these phrases to Error. The joined pattern is the
    /// alternation "(OxyPlot exception|An exception| at )", so a label that merely contains " at "
    /// also matches.
    /// </summary>
    private static readonly string[] PatternList = { @"OxyPlot exception", @"An exception", @" at " };
    private static string _regexError = @"(" + string.Join(@"|", PatternList) + @")";

    private const string RectBatchId = "RectBatch";
    private const string SegmentedBatchId = "SegmentedBatch";

    /// <summary>
    /// Starting length of _unityLineSegmentedVector2s; the array is later replaced by a larger one
    /// but never shrunk.
    /// </summary>
    private const int BatchLineSegmentedVectorMaxPointsSize = 5000;

	/// <summary>
	/// Supplies the Mask, VectorCanvas, anchorRectTransform, prefabs and polygon material that
	/// nearly every member reads, so Initialize must set it first.
	/// </summary>
	private VectrosityReferencePackage _vectrosityRenderingPrefabPackage;

	private EZObjectPool _textPool;
    private EZObjectPool _polygonPool;
    private GenericObjectPool<VectorLine> _linePool;
	
	/// <summary>
	/// Scratch vector reused by ResetRectBatchPositionAndScale so no new Vector3 is made per reset.
	/// </summary>
	private Vector3 _rectPosition = Vector3.zero;

	/// <summary>
	/// SetClip fetches the RectTransform of this same Mask and moves it, so the offsets in
	/// DrawRectangle and in polygon clamping follow the latest clip rectangle.
	/// </summary>
	private RectTransform _maskRectTransform;

	private VectorLine _rectangleVectorLine;
	private VectorLine _segmentedVectorLine;

    private VectrosityLineBatchData _rectLineBatchData;
    private VectrosityLineBatchData _segmentedLineBatchData;

	private RectTransform _segmentedLineBatchRectTransform;
    private RectTransform _rectLineBatchRectTransform;

	/// <summary>
	/// DrawRectangle overwrites these two endpoints on each call; Vector2 is a struct, so AddRange
	/// stores copies and points already batched stay unchanged.
	/// </summary>
	private readonly Vector2[] _cacheRectLines = new Vector2[2];
	/// <summary>
	/// Two-element list refilled for each segment and passed to AddRange in DrawLineSegments.
	/// </summary>
	private readonly List<Vector2> _twoPoints = new List<Vector2> { Vector2.zero, Vector2.zero };

	private Vector2[] _unityLineSegmentedVector2s;

	/// <summary>
	/// Set by SetClip and cleared by ResetClip; DrawLine is the only draw call that reads it.
	/// </summary>
	[SerializeField]
	private bool _maskEnabled;

	/// <summary>
	/// Holds the matched texts, one per line, until Clear resets it to an empty string.
	/// </summary>
	public string Error;
	
	public void Initialize(VectrosityReferencePackage vrpp)
	{
		_vectrosityRenderingPrefabPackage = vrpp;
		// The polygon pool is added as a component on the Mask, so the package must already be
		// stored here.
		SetUpObjectPools();
		_maskRectTransform = _vectrosityRenderingPrefabPackage.Mask.GetComponent<RectTransform>();

	    // InitRectTransforms later looks up children named with these same ids under Mask and
	    // VectorCanvas, which is why it runs last.
	    _rectangleVectorLine = VectrosityLineBatchUtil.CreateVectrosityLine(RectBatchId, vrpp.Mask, LineType.Discrete);
        _segmentedVectorLine = VectrosityLineBatchUtil.CreateVectrosityLine(SegmentedBatchId, vrpp.VectorCanvas.gameObject, LineType.Discrete);

        _rectLineBatchData = VectrosityLineBatchUtil.CreateBatch();
        _segmentedLineBatchData = VectrosityLineBatchUtil.CreateBatch();

        // The array starts at BatchLineSegmentedVectorMaxPointsSize and is reused by every
        // DrawLineSegments call, growing when a call needs more.
        FillLineSegmentedVectors(BatchLineSegmentedVectorMaxPointsSize);

		InitRectTransforms();
	}

	/// <summary>
	/// Replaces the array with a new one of exactly size elements, so earlier contents are dropped.
	/// </summary>
	private void FillLineSegmentedVectors(int size)
	{
		_unityLineSegmentedVector2s = new Vector2[size];
		for (int i = 0; i < size; i++)
		{
			_unityLineSegmentedVector2s[i] = new Vector2();
		}
	}

	private void InitRectTransforms()
	{
		GameObject maskGameObject = _vectrosityRenderingPrefabPackage.Mask;
		_rectLineBatchRectTransform = maskGameObject.gameObject.GetChildByName<RectTransform>(RectBatchId);
		GameObject vectorCanvasGameObject = _vectrosityRenderingPrefabPackage.VectorCanvas.gameObject;
		_segmentedLineBatchRectTransform = vectorCanvasGameObject.gameObject.GetChildByName<RectTransform>(SegmentedBatchId);
	}

	/// <summary>
	/// Puts both batch RectTransforms back at the origin with unit scale; only the rect batch also
	/// has its anchoredPosition zeroed.
	/// </summary>
	public void UpdateBatchTransforms()
	{
		ResetRectBatchPositionAndScale();
		ResetSegmentedBatchScale();
	}

	private void ResetRectBatchPositionAndScale()
	{
		_rectLineBatchRectTransform.localPosition = Vector3.zero;
		_rectLineBatchRectTransform.localScale = Vector3.one;
		_rectLineBatchRectTransform.anchoredPosition = Vector2.zero;

		// Only the y that anchoredPosition zero produced is kept. If that leaves localPosition at
		// (3, 7, 0), the final localPosition is (0, 7, 0).
		_rectPosition = Vector3.zero;
		_rectPosition.y += _rectLineBatchRectTransform.localPosition.y;
		_rectLineBatchRectTransform.localPosition = _rectPosition;
	}

	private void ResetSegmentedBatchScale()
	{
		_segmentedLineBatchRectTransform.localPosition = Vector3.zero;
		_segmentedLineBatchRectTransform.localScale = Vector3.one;
	}

    public override void DrawEllipse(OxyRect extents, OxyColor fill, OxyColor stroke, double thickness = 1)
    {
		// Ellipses and images are logged and passed to the base implementation unchanged.
		Debug.Log("DrawEllipse");
	    base.DrawEllipse(extents, fill, stroke, thickness);
    }

    public override void DrawEllipses(IList<OxyRect> extents, OxyColor fill, OxyColor stroke, double thickness = 1)
    {
		Debug.Log("DrawEllipses");
		base.DrawEllipses(extents, fill, stroke, thickness);
    }

    public override void DrawImage(OxyImage source, double srcX, double srcY, double srcWidth, double srcHeight, double destX, double destY, double destWidth, double destHeight, double opacity, bool interpolate)
    {
		Debug.Log("DrawImage");
		base.DrawImage(source, srcX, srcY, srcWidth, srcHeight, destX, destY, destWidth, destHeight, opacity, interpolate);
    }

    public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness = 1, double[] dashArray = null, LineJoin lineJoin = LineJoin.Miter, bool aliased = false)
    {
		// A new Vector2 list is built for every call, since it is given to the pooled line as its
		// points.
		List<Vector2> vectors = points.Select(point => new Vector2((float)point.X, (float)point.Y)).ToList();

        VectorLine lineObject;
        // When the pool yields no line, the call logs an error and draws nothing.
        if (!_linePool.TryGetNextObject(out lineObject))
        {
            Debug.LogError("Couldn't get new line");
            return;
        }

        lineObject.lineType = LineType.Continuous;
        // The line is resized to the point count before points2 is assigned.
        lineObject.Resize(points.Count);
        lineObject.points2 = vectors;
        lineObject.joins = VectrocityRenderContextUtility.LineJoinToJoins(lineJoin);
        lineObject.SetWidth( (float)thickness );
        lineObject.color = VectrocityRenderContextUtility.GetColorFromOxyColor(stroke);

        // The mask is applied only while a clip set by SetClip is active.
        if (_maskEnabled)
        {
            lineObject.SetMask(_vectrosityRenderingPrefabPackage.Mask);
        }

        lineObject.Draw();
    }

    public override void DrawLineSegments(IList<ScreenPoint> points, OxyColor stroke, double thickness = 1, double[] dashArray = null, LineJoin lineJoin = LineJoin.Miter, bool aliased = false)
    {
		// The preallocated slots in _unityLineSegmentedVector2s grow to points.Count when needed.
		int pointsLength = points.Count;
		// The array grows to exactly the needed size. With 5000 slots, a call with 6002 points
		// makes a 6002-slot array, and later calls of up to 6002 points reuse it.
		if (pointsLength > _unityLineSegmentedVector2s.Length)
		{
			FillLineSegmentedVectors(pointsLength);
		}
	    for (int i = 0; i < points.Count; i++)
	    {
		    _unityLineSegmentedVector2s[i].Set(
                (float)points[i].X, 
                (float)points[i].Y);
	    }

	    // Points are taken in pairs as separate segments. For 5 points, i takes 0 and 2, giving
	    // segments (0,1) and (2,3), and point 4 is ignored.
	    for (int i = 0; i < pointsLength - 1; i += 2)
	    {
            _twoPoints[0] = _unityLineSegmentedVector2s[i];
            _twoPoints[1] = _unityLineSegmentedVector2s[i+1];

            _segmentedLineBatchData.Points.AddRange(_twoPoints);

			// Joins is a single value, so each call overwrites it and the batch keeps the join of
			// the latest call.
			_segmentedLineBatchData.Joins = VectrocityRenderContextUtility.LineJoinToJoins(lineJoin);
			// Each segment records one width and one colour next to its two points.
			_segmentedLineBatchData.Widths.Add((float)thickness);
			_segmentedLineBatchData.Colours.Add(VectrocityRenderContextUtility.GetColorFromOxyColor(stroke));

			if (_segmentedLineBatchData.Points.Count <= _segmentedLineBatchData.Colours.Count)
				_segmentedLineBatchData.Colours.RemoveAt(_segmentedLineBatchData.Colours.Count-1);
		}
    }

    public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness = 1,
        double[] dashArray = null, LineJoin lineJoin = LineJoin.Miter, bool aliased = false)
    {
		//	http://answers.unity3d.com/questions/898273/non-convex-concaved-polygon-detection-with-uicanva.html

        GameObject polyObject;
        // An exhausted pool is caught by the null check below; the polygon is then skipped with an
        // error.
        _polygonPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out polyObject);

        if (polyObject == null)
        {
            Debug.LogError("Could not get a polygon from the pool");
            return;
        }

        // The polygon object is anchored bottom-left at z -1 and sized to anchorRectTransform.
        SetPolyRectTransform(polyObject);

		// Points are shifted into mask space and clamped before triangulation.
		Vector2[] virtualPoints = GetClampedPolygonPointsAsVectorArray(points);
        // The implicit Vector2 to Vector3 conversion gives every vertex z = 0.
        Vector3[] vectors = System.Array.ConvertAll<Vector2, Vector3>(virtualPoints, v => v);

		var stencil = new Triangulator(virtualPoints);
		var triangles = stencil.Triangulate();
        // Every vertex gets the same fill colour.
        Color[] colors = Enumerable.Range(0, vectors.Length).Select(i => VectrocityRenderContextUtility.GetColorFromOxyColor(fill)).ToArray();

        polyObject.GetComponent<CanvasRendererMeshDecorator>().SetMesh(vectors, triangles, colors, _vectrosityRenderingPrefabPackage.PolygonMaterial);
    }

    private void SetPolyRectTransform(GameObject polyObject)
    {
        RectTransform rectTransform = polyObject.GetComponent<RectTransform>();

        rectTransform.anchoredPosition3D = new Vector3(0, 0, -1);
        rectTransform.anchorMax = Vector2.zero;
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.sizeDelta = _vectrosityRenderingPrefabPackage.anchorRectTransform.sizeDelta;
        rectTransform.localScale = Vector3.one;
    }

	/// <summary>
	/// With mask anchoredPosition (50, 300) and sizeDelta (400, 250): xOffset is -50, yOffset is
	/// -50, xMax is 400 and yMax is 250, so yMax always equals sizeDelta.y. Point (480, 120) shifts
	/// to (430, 70), and x is clamped to 400.
	/// </summary>
	private Vector2[] GetClampedPolygonPointsAsVectorArray(IList<ScreenPoint> points)
	{
		float xOffset = -_maskRectTransform.anchoredPosition.x;
		float yOffset = (_maskRectTransform.sizeDelta.y - _maskRectTransform.anchoredPosition.y);

		float xMin = 0;
		float xMax = _maskRectTransform.sizeDelta.x;

		float yMin = 0;
		float yMax = _maskRectTransform.anchoredPosition.y + yOffset;

		float modifier = 0.01f;

		return points.Select(point =>
		{
			float x;
			float y;

			x = (float)point.X + xOffset;
			// Each clamp widens that bound by 0.01, so the next clamped vertex lands at 400.01
			// rather than on exactly the same value.
			if (x > xMax)
			{
				x = xMax;
				xMax += modifier;
			}
			else if (x < xMin)
			{
				x = xMin;
				xMin -= 0.01f;
			}

			y = (float)point.Y + yOffset;
			if (y > yMax)
			{
				y = yMax;
				yMax += modifier;
			}
			else if (y < yMin)
			{
				y = yMin;
				yMin -= modifier;
			}

			return new Vector2(x, y);
		}).ToArray();
	}

    public override void DrawPolygons(IList<IList<ScreenPoint>> polygons, OxyColor fill, OxyColor stroke, double thickness = 1, double[] dashArray = null, LineJoin lineJoin = LineJoin.Miter, bool aliased = false)
    {
        foreach (IList<ScreenPoint> polygon in polygons)
        {
            DrawPolygon(polygon, fill, stroke, thickness, dashArray, lineJoin, aliased);
        }
    }

    public override void DrawRectangle(OxyRect rectangle, OxyColor fill, OxyColor stroke, double thickness)
    {
		// The rectangle is batched as a vertical line through its centre, with a width equal to
		// the rectangle width. For left 100, width 40, top 20, bottom 80 and mask x 50, the points
		// are (70, 20) and (70, 80) with width 40.
		_cacheRectLines[0].x = (float) rectangle.Center.X - _maskRectTransform.anchoredPosition.x;
		_cacheRectLines[0].y = (float) rectangle.Top;

		_cacheRectLines[1].x = (float) rectangle.Center.X - _maskRectTransform.anchoredPosition.x;
		_cacheRectLines[1].y = (float) rectangle.Bottom;

		// The fill colour sets the colour of the batched line.
		_rectLineBatchData.Colours.Add(VectrocityRenderContextUtility.GetColorFromOxyColor(fill));
		_rectLineBatchData.Widths.Add((float)rectangle.Width);
        _rectLineBatchData.Points.AddRange(_cacheRectLines);
    }

    public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily = null, double fontSize = 10, double fontWeight = 400, double rotation = 0, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, VerticalAlignment verticalAlignment = VerticalAlignment.Top, OxySize? maxSize = default(OxySize?))
    {
        if (Regex.IsMatch(text, _regexError))
        {
            Error += text + "\n";
        }

        GameObject textObject;
        // An exhausted pool is caught by the null check below, and the label is skipped.
        _textPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out textObject);

        if (textObject == null)
        {
            Debug.LogError("Could not get a textObject from the pool! AAH");
            return;
        }

        Text textComponent = textObject.GetComponent<Text>();
        RectTransform rectTransform = textObject.GetComponent<RectTransform>();

        textComponent.text = text;
        textComponent.alignment = VectrocityRenderContextUtility.OxyPlotAlignmentToTextAlignment(horizontalAlignment, verticalAlignment);
        textComponent.fontSize = (int) fontSize;
        textComponent.color = VectrocityRenderContextUtility.GetColorFromOxyColor(fill);

        // Passing false keeps local values, so the anchored position set below is taken relative
        // to VectorCanvas.
        textObject.transform.SetParent(_vectrosityRenderingPrefabPackage.VectorCanvas.transform, false);
        // The angle is applied about Vector3.back, the reverse of the z axis, so its sign is the
        // opposite of a plain z rotation.
        textObject.transform.Rotate(Vector3.back * (float)rotation, Space.Self);

	    rectTransform.anchoredPosition = new Vector2((float)p.X, (float)p.Y);
	    rectTransform.anchorMax = Vector2.zero;
	    rectTransform.anchorMin = Vector2.zero;
		// The box is 1 unit wide and twice the font size tall, so fontSize 12 gives a 1 x 24 box.
		rectTransform.sizeDelta = new Vector2( 1f, (float)fontSize * 2f );
	    rectTransform.localScale = Vector3.one;

    }

    /// <summary>
    /// This is an estimate, not a measurement of glyphs: any non-empty text at fontSize 10 gives 20
    /// x 12 whatever its length, and null or empty text gives 0 x 0.
    /// </summary>
    public override OxySize MeasureText(string text, string fontFamily = null, double fontSize = 10, double fontWeight = 500)
    {
        return string.IsNullOrEmpty(text) 
            ? new OxySize(0, 0) 
            : new OxySize(fontSize * 2, fontSize + 2);
    }

    #region Masking

    public override void ResetClip()
    {
        base.ResetClip();
        _maskEnabled = false;
    }

    /// <summary>
    /// OxyPlot's top-based y is turned into a bottom-anchored offset. With parent height 500 and
    /// clip left 60, top 40, width 300, height 200, the mask gets anchoredPosition (60, 460) and
    /// size (300, 200). The method always returns true.
    /// </summary>
    public override bool SetClip(OxyRect clippingRectangle)
    {
        Rect parentRectSize = _vectrosityRenderingPrefabPackage.anchorRectTransform.rect;
        RectTransform maskRect = _vectrosityRenderingPrefabPackage.Mask.GetComponent<RectTransform>();

        maskRect.anchoredPosition = new Vector2( (float)clippingRectangle.Left, (float)( parentRectSize.height - clippingRectangle.Top ) );
        maskRect.anchorMax = Vector2.zero;
        maskRect.anchorMin = Vector2.zero;
        maskRect.localScale = Vector3.one;
        maskRect.sizeDelta = new Vector2((float)clippingRectangle.Width, (float)clippingRectangle.Height);

        _maskEnabled = true;

        return true;
    }

    #endregion

    #region Drawing Batches

    /// <summary>
    /// Sends everything batched since the last Clear, so it must follow all DrawRectangle and
    /// DrawLineSegments calls of the frame.
    /// </summary>
    public void DrawBatches()
    {
	    VectrosityLineBatchUtil.DrawBatch(_rectangleVectorLine, _rectLineBatchData);
	    VectrosityLineBatchUtil.DrawBatch(_segmentedVectorLine, _segmentedLineBatchData);
	}

	#endregion

	#region Clearing

	/// <summary>
	/// Empties both batches and deactivates every pooled object so the pools can hand them out
	/// again on the next frame.
	/// </summary>
	public void Clear()
	{
		Error = "";

		VectrosityLineBatchUtil.ClearBatch(_rectLineBatchData);
		VectrosityLineBatchUtil.ClearBatch(_segmentedLineBatchData);

        foreach (var line in _linePool.ObjectList)
        {
            // Pooled Vectrosity lines are hidden through their active flag rather than through
            // SetActive on a GameObject.
            line.active = false;
        }
        foreach (var gObject in _textPool.ObjectList)
        {
            gObject.SetActive(false);
        }
        foreach (var gObject in _polygonPool.ObjectList)
        {
            gObject.SetActive(false);
        }
    }
	#endregion

	#region Prefab Management

	/// <summary>
	/// Here is our beast emulating a "memory layout" and spitting out line objects on demand by
	/// "Drawing" them.
	/// </summary>
	private void SetUpObjectPools()
    {
        SetupLinePool();
        SetupTextPool();
        SetupPolygonPool();
    }

    private void SetupPolygonPool()
    {
        // The polygon pool is attached to the Mask GameObject and built from PolygonPrefab.
        _polygonPool = _vectrosityRenderingPrefabPackage.Mask.AddComponent<EZObjectPool>();
        _polygonPool.SetProperties(_vectrosityRenderingPrefabPackage.PolygonPrefab, 2, "PolygonObjectPool", true);
        _polygonPool.InstantiatePool();
    }

    private void SetupLinePool()
    {
	    // The line pool starts with 5 lines under VectorCanvas and may grow.
	    _linePool = Assets.Scripts.Source.OxyPlot.Rendering.RenderContext.VectorLineObjectPoolFactory.CreateObjectPool(
            _vectrosityRenderingPrefabPackage.VectorCanvas, 
            5, 
            autoResize: true);

        _linePool.InstantiatePool();
    }
    
    private void SetupTextPool()
    {
        // The text pool holds 10 labels that are created up front, may expand, and is not ordered.
        _textPool = EZObjectPool.CreateObjectPool(
		    _vectrosityRenderingPrefabPackage.LabelPrefab, 
            "TextObjectPool", 
            10, 
            populateOnCreation: true, 
            allowExpansion: true, 
            orderedPool: false);

        _textPool.InstantiatePool();
    }
    #endregion
}
