/*
 * Holds a key-to-object dictionary filled by an importer and read back through typed lookups.
 * Initialize must run before Import, which clears the dictionary and lets the importer fill it.
 * Get converts numeric values through a table of Convert calls and turns any lookup or cast
 * failure into a logged warning and a default value. The fluent Initialize and Import return this,
 * so setup can be chained.
 */
using System;
using System.Collections.Generic;
using CalraTo;

namespace Assets.Scripts.DataObjectStore
{
    public class DataObjectStore
    {
        private IDataObjectStoreImporter _importer;

        protected readonly Dictionary<object, object> _objects = new Dictionary<object, object>();

        public DataObjectStore Initialize(IDataObjectStoreImporter importer)
        {
            _importer = importer;
            return this;
        }

        /// <summary>
        /// If the importer throws, the error is logged and the store keeps whatever entries were
        /// added before the throw. A missing importer also lands in this catch, as a
        /// NullReferenceException.
        /// </summary>
        public DataObjectStore Import()
        {
            _objects.Clear();
            try
            {
                _importer.Import(_objects);
            }
            catch (Exception e)
            {
                LogManager.Trace("DataObjectStoreBase.Import: " + e, LogManager.LOGLEVEL.ERROR);
            }

            return this;
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException and a bad cast throws InvalidCastException;
        /// both are SystemExceptions, so either yields default(T), which is 0 or null and looks the
        /// same as a stored default.
        /// </summary>
        public T Get<T>(object key)
        {

            var type = typeof(T);
            var typeString = type.ToString();

            try
            {
                var value = _objects[key];

                if (TypeReturnMap.ContainsKey(typeString))
                {
                    // Numeric requests go through Convert, so a stored double 3.7 read as int
                    // returns 4 (Convert rounds); a plain unbox cast from double to int would
                    // throw.
                    return (T) TypeReturnMap[typeString].Invoke(value);
                }

                return (T) value;

            }
            catch (SystemException e)
            {
                LogManager.Trace($"DataObjectStoreBase.Get:\nMap Error with Key[{key}]\n type[{type}]\nError [{e}]",
                    LogManager.LOGLEVEL.WARN);
            }

            return default(T);
        }

        public bool Contains(object key)
        {
            return _objects.ContainsKey(key);
        }

        public void Clear()
        {
            _objects.Clear();
        }

        public string Json
        {
            get { return _objects.ToJson(); }
        }

        /// <summary>
        /// Keyed by the type's full name, e.g. "System.Int32"; any type not listed is cast
        /// directly.
        /// </summary>
        static readonly Dictionary<string, Func<object, object>> TypeReturnMap = new Dictionary<string, Func<object, object>>
        {
            {typeof(byte).ToString(), value => Convert.ToByte(value)},
            {typeof(int).ToString(), value => Convert.ToInt32(value)},
            {typeof(float).ToString(), value => Convert.ToSingle(value)},
            {typeof(double).ToString(), value => (Convert.ToDouble(value))},
            {typeof(decimal).ToString(), value => (Convert.ToDecimal(value))}
        };
    }
}
