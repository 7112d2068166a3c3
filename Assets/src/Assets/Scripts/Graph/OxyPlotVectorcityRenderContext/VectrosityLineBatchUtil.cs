/*
 * Helpers for batching line geometry into one Vectrosity VectorLine. CreateVectrosityLine builds
 * an empty line on a canvas, CreateBatch makes empty point, colour and width lists, and ClearBatch
 * empties those lists. DrawBatch pushes the lists into the line and draws it. FakeListArray offers
 * a list-like wrapper over a fixed-size array that reuses its storage after Clear.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;
using System.Numerics;
using vector2 = UnityEngine.Vector2;
using OxyPlot;

namespace Assets.Scripts.Graph.OxyPlotVectorcityRenderContext
{
    /// <summary>
    /// Capacity is fixed at construction; calling Add past that size throws
    /// IndexOutOfRangeException from the array.
    /// </summary>
    public class FakeListArray<T>
    {
        public int Count
        {
            get
            {
                return _pointIndex;
            }
        }

        /// <summary>
        /// Returns the whole backing array without copying, including stale slots beyond Count; the
        /// implicit conversions give a trimmed copy instead.
        /// </summary>
        public T[] ToArray
        {
            get
            {
                return _array;
            }
        }

        /// <summary>
        /// The index is checked only against the array length, not against Count.
        /// </summary>
        public T this[int index]
        {
            get
            {
                return _array[index];
            }
            set
            {
                _array[index] = value;
            }
        }

        private int _pointIndex;
        private readonly T[] _array;

        public FakeListArray(int size)
        {
            _array = new T[size];
        }

        /// <summary>
        /// Copies only the first Count elements; for example, capacity 8 with 3 adds yields a
        /// 3-element array.
        /// </summary>
        public static implicit operator T[] (FakeListArray<T> rhs)
        {
            T[] result = new T[rhs.Count];
            System.Array.Copy(rhs._array, result, rhs.Count);
            return result;
        }

        public static implicit operator List<T>(FakeListArray<T> rhs)
        {
            T[] arrayToCopy = new T[rhs.Count];
            System.Array.Copy(rhs._array, arrayToCopy, rhs.Count);

            return new List<T>(arrayToCopy);
        }

        public void Add(T value)
        {
            _array[_pointIndex++] = value;
        }

        public void AddRange(IEnumerable<T> values)
        {
            foreach (T value in values)
            {
                Add(value);
            }
        }

        /// <summary>
        /// Only resets the count. Old values stay in the array until later adds overwrite them.
        /// </summary>
        public void Clear()
        {
            _pointIndex = 0;
        }

        public void RemoveAt(int index)
        {
            Debug.LogError("UUHHH. NO. Re-calculate this to not add the offending value");
        }
    }

    public class VectrosityLineBatchUtil
    {
        public static VectrosityLineBatchData CreateBatch()
        {
            VectrosityLineBatchData batchData = new VectrosityLineBatchData
            {
                Joins = Joins.Fill,
                Points = new List<vector2>(),
                Colours = new List<Color32>(),
                Widths = new List<float>()
            };

            return batchData;
        }

        public static VectorLine CreateVectrosityLine(string id, GameObject parentGameObject, LineType lineType)
        {
            var line = new VectorLine(id, new List<vector2>(), 0f);
            line.SetCanvas(parentGameObject, false);
            line.active = true;
            line.lineType = lineType;

            return line;
        }

        public static void ClearBatch(VectrosityLineBatchData batchData)
        {
            batchData.Colours.Clear();
            batchData.Points.Clear();
            batchData.Widths.Clear();
        }

        /// <summary>
        /// Points are assigned only when there are at least two, since a line needs two ends, and
        /// colours and widths are set only when present. Draw runs in every case, so with zero or
        /// one point the line keeps whatever points it held before.
        /// </summary>
        public static void DrawBatch(VectorLine line, VectrosityLineBatchData batchData)
        {
            if (batchData.Points.Count > 1)
            {
                line.points2 = batchData.Points;

                if (batchData.Colours.Count > 0)
                {
                    line.SetColors(batchData.Colours);
                }

                if (batchData.Widths.Count > 0)
                {
                    line.SetWidths(batchData.Widths);
                }
            }

            line.Draw();
        }
    }
}
