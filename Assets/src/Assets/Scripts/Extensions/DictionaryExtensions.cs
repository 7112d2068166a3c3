/*
 * Adds two helpers to Dictionary: a lookup that falls back to a given value when the key is
 * missing, and an in-place filter that removes entries failing a predicate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Assets.Scripts.Extensions
{
    public static class DictionaryExtensions
    {
        public delegate bool Predicate<TKey, TValue>(KeyValuePair<TKey, TValue> d);

        /// <summary>
        /// Returns defaultValue only when the key is absent. A stored null or default value is
        /// still returned.
        /// </summary>
        public static TValue TryGetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue defaultValue = default)
        {
            return dict.ContainsKey(key) 
                ? dict[key] 
                : defaultValue;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void Filter<TKey, TValue>(this Dictionary<TKey, TValue> hashtable, Predicate<TKey, TValue> p)
        {
            // ToList copies the entries first, so removing keys inside the loop does not break the
            // enumeration. Entries for which p returns true are kept.
            foreach (KeyValuePair<TKey, TValue> d in hashtable.ToList().Where(value => !p(value)))
            {
                hashtable.Remove(d.Key);
            }
        }
    }
}
