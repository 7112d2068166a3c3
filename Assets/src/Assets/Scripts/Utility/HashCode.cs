/*
 * Builds one hash from several values in a fluent chain such as Of(a).And(b).AndEach(list), and
 * converts implicitly to int. Each step returns a new immutable value, and null items hash as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Utility
{
    public struct HashCode
    {
        private readonly int value;

        private HashCode(int value)
        {
            this.value = value;
        }

        public static implicit operator int(HashCode hashCode)
        {
            return hashCode.value;
        }

        public static HashCode Of<T>(T item)
        {
            return new HashCode(GetHashCode(item));
        }

        public HashCode And<T>(T item)
        {
            return new HashCode(CombineHashCodes(value, GetHashCode(item)));
        }

        public HashCode AndEach<T>(IEnumerable<T> items)
        {
            if (items == null)
            {
                return this;
            }

            // An empty sequence contributes 0, which still changes the hash (value * 33 ^ 0); a
            // null sequence leaves the hash unchanged.
            var itemsHashCode = items.Any() ? items.Select(GetHashCode).Aggregate((left, right) => CombineHashCodes(left, right)) : 0;
            return new HashCode(CombineHashCodes(value, itemsHashCode));
        }

        private static int CombineHashCodes(int h1, int h2)
        {
            // Computes h1 * 33 XOR h2, so order matters: (1, 2) gives 33 ^ 2 = 35, while (2, 1)
            // gives 66 ^ 1 = 67.
            return (((h1 << 5) + h1) ^ h2);
        }

        private static int GetHashCode<T>(T item)
        {
            return item != null ? item.GetHashCode() : 0;
        }
    }
}
