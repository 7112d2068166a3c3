/*
 * Reads a file in the JSONExporter model and rebuilds one dive log from it, with its samples
 * attached. A null result, not an empty list, signals that the file is not usable: malformed JSON,
 * no log, or a dive ID that is empty or "0".
 */
using System.Collections.Generic;
using Assets.Scripts.FileFormats.Import;
using System.IO;
using Newtonsoft.Json;
using DiveLogModels;
using CalraTo;

namespace Assets.Scripts.FileFormats.Export
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class JSONImporter : IDiveImport
    {
        public List<DiveLog> ImportDives(string filename)
        {
            // File read errors are not caught here and reach the caller.
            string content = File.ReadAllText(filename);
            JSONExporter.JsonExportModel importModel;
            try
            {
                importModel = JsonConvert.DeserializeObject<JSONExporter.JsonExportModel>(content);
            }
            catch (JsonException e)
            {
                LogManager.Trace($"JSONExporter.ImportDives: Unable to import json\n{e}");
                // not formatted
                return null;
            }

            if (importModel == null || importModel.Log == null || string.IsNullOrEmpty(ExtendedCoreParserUtilities.DiveLogSerialNumberUtil.GetDiveID(importModel.Log)) || ExtendedCoreParserUtilities.DiveLogSerialNumberUtil.GetDiveID(importModel.Log).Equals("0"))
            {
                // Not a Json file for import
                return null;
            }

            // The model keeps samples apart from the log, so they are copied onto it before
            // returning.
            importModel.Log.DiveLogSamples = importModel.Samples;

            return new List<DiveLog>() { importModel.Log };
        }
    }
}
