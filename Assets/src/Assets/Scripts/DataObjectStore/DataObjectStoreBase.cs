/*
 * Gives each derived store type its own static dictionary through the self-referencing generic
 * parameter. _objects is static per closed type T, so every instance of the same T shares one
 * dictionary, and Import on any instance clears it for all of them. The importer is stored per
 * instance, and the same import failures are logged without being rethrown.
 */
using System.Collections.Generic;
using CalraTo;

namespace Assets.Scripts.DataObjectStore
{
    public class DataObjectStoreBase<T> where T : DataObjectStoreBase<T>
    {
        protected static Dictionary<object, object> _objects = new Dictionary<object, object>();

        private IDataObjectStoreImporter _importer;

        public T Initialize(IDataObjectStoreImporter importer)
        {
            _importer = importer;
            return (T) this;
        }

        public T Import()
        {
            _objects.Clear();
            try
            {
                _importer.Import(_objects);
            }
            catch (System.Exception e)
            {
                LogManager.Trace("DataObjectStoreBase.Import: " + e, LogManager.LOGLEVEL.ERROR);
            }

            return (T) this;
        }

        public static string Json
        {
            get { return _objects.ToJson(); }
        }
    }
}
