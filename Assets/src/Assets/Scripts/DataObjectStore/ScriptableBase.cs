/*
 * Base asset type whose subclasses add entries to a data store and can export their content. The
 * export delegates return an empty string unless a subclass assigns its own. Each export writes to
 * a path built from the asset's name, for example, dataPath/exportedresources/Gases.json for an
 * asset named Gases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.DataObjectStore
{
    public class ScriptableBase : ScriptableObject
    {
        public const string WriteFilePath = "exportedresources";

        protected Func<string> JsonScriptableExport = () => { return ""; };
        protected Func<string> XmlScriptableExport = () => { return ""; };


        /// <summary>
        /// Called by the importer with the shared store dictionary; the base does nothing, so a
        /// subclass must override it to contribute entries.
        /// </summary>
        public virtual void DataStorePopulate(Dictionary<object, object> storage)
        {
        }

        public void ExportFileJson()
        {
            var file = JsonScriptableExport();
            var outputFilename = name;

            var outputpath = Application.dataPath + "/" + WriteFilePath + "/" + outputFilename + ".json";

            WriteFile(outputpath, file);
        }

        public void ExportFileXml()
        {
            var file = XmlScriptableExport();
            var outputFilename = name;

            var outputpath = Application.dataPath + "/" + WriteFilePath + "/" + outputFilename + ".xml";

            WriteFile(outputpath, file);
        }

        public void WriteFile(string path, string data)
        {
            
        }
    }
}
