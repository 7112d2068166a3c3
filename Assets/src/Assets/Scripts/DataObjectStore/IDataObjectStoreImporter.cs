/*
 * Declares a single import step that receives stored objects as a dictionary.
 */
using System.Collections.Generic;

namespace Assets.Scripts.DataObjectStore
{
    public interface IDataObjectStoreImporter
    {
        void Import(Dictionary<object, object> storageObjects);
    }
}
