// Stand-in for the Vectrosity asset (VectorLine, LineType, Joins, VectorCanvas): keeps what each line is given; nothing is rasterised.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete,
        Points
    }

    public enum Joins
    {
        Fill,
        Weld,
        None
    }

    /// <summary>Every line made in this run, so a run can read what was drawn.</summary>
    public static class VectorCanvas
    {
        public static readonly List<VectorLine> Lines = new List<VectorLine>();
    }

    public class VectorLine
    {
        private readonly GameObject _gameObject;
        private bool _active = true;
        private float _width;
        private List<float> _widths = new List<float>();
        private List<Color32> _colors = new List<Color32>();

        public List<Vector2> points2;
        public LineType lineType;
        public Joins joins;
        public Color color = Color.white;
        public Material material;
        public bool continuousTexture;
        /// <summary>The mask the line is clipped to (SetMask), or null.</summary>
        public GameObject mask { get; private set; }
        /// <summary>How many times Draw ran, and the points, colour and width of the last Draw.</summary>
        public int drawCount { get; private set; }
        public List<Vector2> drawnPoints { get; private set; } = new List<Vector2>();
        public Color drawnColor { get; private set; }
        public float drawnWidth { get; private set; }

        public VectorLine(string name, List<Vector2> points, float width, LineType lineType = LineType.Discrete, Joins joins = Joins.None)
        {
            _gameObject = new GameObject(name, typeof(RectTransform));
            points2 = points;
            _width = width;
            this.lineType = lineType;
            this.joins = joins;
            VectorCanvas.Lines.Add(this);
        }

        public string name
        {
            get => _gameObject.name;
            set => _gameObject.name = value;
        }

        public bool active
        {
            get => _active;
            set
            {
                _active = value;
                _gameObject.SetActive(value);
            }
        }

        public RectTransform rectTransform => _gameObject.GetComponent<RectTransform>();

        public IReadOnlyList<float> widths => _widths;
        public IReadOnlyList<Color32> colors => _colors;

        public void SetCanvas(Canvas canvas, bool worldPositionStays = true) => SetCanvas(canvas.gameObject, worldPositionStays);

        public void SetCanvas(GameObject canvasObject, bool worldPositionStays = true)
        {
            _gameObject.transform.SetParent(canvasObject.transform, worldPositionStays);
        }

        public void SetMask(GameObject maskObject)
        {
            mask = maskObject;
        }

        /// <summary>Sets the point count: adds zero points or drops the last ones.</summary>
        public void Resize(int newCount)
        {
            if (points2 == null) points2 = new List<Vector2>();
            while (points2.Count < newCount) points2.Add(Vector2.zero);
            if (points2.Count > newCount) points2.RemoveRange(newCount, points2.Count - newCount);
        }

        public void SetWidth(float width)
        {
            _width = width;
            _widths.Clear();
        }

        public void SetWidths(List<float> lineWidths)
        {
            _widths = new List<float>(lineWidths);
        }

        public void SetColors(List<Color32> lineColors)
        {
            _colors = new List<Color32>(lineColors);
        }

        /// <summary>Takes a copy of the points, colour and width as they stand now.</summary>
        public void Draw()
        {
            drawCount++;
            drawnPoints = points2 != null ? new List<Vector2>(points2) : new List<Vector2>();
            drawnColor = color;
            drawnWidth = _width;
        }
    }
}
