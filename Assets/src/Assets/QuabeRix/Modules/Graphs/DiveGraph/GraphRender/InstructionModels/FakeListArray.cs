/*
 * A fixed-capacity list over a plain array. Add writes at a running count, and Clear only rewinds
 * that count. The implicit conversions copy out just the first Count items. The backing array is
 * sized once in the constructor and never grows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels
{
    public class FakeListArray <T>
    {
        private int _pointIndex;
        private readonly T[] _array;
        public int Count => _pointIndex;
        /// <summary>
        /// Returns the whole backing array, not a copy. Its length is the capacity, and entries
        /// past Count may be stale from before a Clear.
        /// </summary>
        public T[] ToArray => _array;

        /// <summary>
        /// Indexes the backing array directly and is not limited to Count; only an index outside
        /// the capacity throws.
        /// </summary>
        public T this[int index]
        {
            get { return _array[index]; }
            set { _array[index] = value; }
        }

        public FakeListArray(int size)
        {
            _array = new T[size];
        }

        public static implicit operator T[] (FakeListArray<T> rhs)
        {
            var array = new T[rhs.Count];
            Array.Copy(rhs._array, array, rhs.Count);
            return array;
        }

        public static implicit operator List<T>(FakeListArray<T> rhs)
        {
            var array = new T[rhs.Count];
            Array.Copy(rhs._array, array, rhs.Count);

            return array.ToList();
        }

        public void Add(T value)
        {
            // There is no capacity check, so adding past the size given to the constructor throws
            // IndexOutOfRangeException.
            _array[_pointIndex++] = value;
        }

        public void AddRange(IEnumerable<T> values)
        {
            foreach (var value in values)
            {
                Add(value);
            }
        }

        public void Clear()
        {
            // Items stay in the array; later Adds overwrite them starting from index 0.
            _pointIndex = 0;
        }

        public void RemoveAt(int index)
        {
            Debug.LogError("UUHHH. NO. Re-calculate this to not add the offending value");
        }
    }
}
