/*
 * Writes a dive's stored log data back out as the raw file bytes its format handler extracts.
 * ExportDive checks the single export object and passes only the directory part of the requested
 * path to ExportLogData. That method builds the name sf_<log id>_<suggested name>, replaces an
 * older copy or picks a free suffixed name, then writes the bytes. The session methods do nothing,
 * so each dive is handled on its own.
 */
using System.Threading.Tasks;
using System.IO;
using Assets.Scripts.Persistence.LocalCache.LogData;

namespace Assets.Scripts.FileFormats.Export
{
    public class SourceFileExporter : IDiveExport
    {
        /// <summary>
        /// Only raw log data is requested, which is why ExportDive expects exactly one object in
        /// exportData.
        /// </summary>
        public ExportDataType[] ExportDataTypes
        {
            get
            {
                return new ExportDataType[] { ExportDataType.LogData};
            }
        }

        public void StartExportSession(string[] diveIds, string path)
        {
            // Not needed
        }

        public void EndExportSession()
        {
            // Not needed
        }

        /// <summary>
        /// Runs synchronously and returns an empty string on success or a short error code
        /// otherwise; file errors thrown by ExportLogData are not turned into codes.
        /// </summary>
        public Task<string> ExportDive(object[] exportData, string fileNameWithPath)
        {
            if (exportData == null || exportData.Length != 1)
            {
                return Task.FromResult("MISSING_DATA");
            }

            Persistence.LocalCache.LogData.log_data logData = exportData[0] as Persistence.LocalCache.LogData.log_data;

            if (logData == null)
            {
                return Task.FromResult("INVALID_EXPORT_DATA");
            }

            // The file name the caller chose is dropped, and the written file's name comes from
            // the log data.
            string path = System.IO.Path.GetDirectoryName(fileNameWithPath);

            ExportLogData(logData, path);

            return Task.FromResult(string.Empty);
        }

        public static void ExportLogData(Persistence.LocalCache.LogData.log_data logData, string path)
        {
            string id = logData.log_id;

            // logData.format picks the handler that turns the stored record into file bytes and a
            // suggested name.
            Persistence.LocalCache.LogData.ExtractLogDataResult result = LogDataDiscriminator.GetFormatHandler(logData.format).ExtractLogDataForFile(logData);
            string suggestedName = result.SuggestedFileName;
            // The set of invalid characters depends on the platform. '/' is invalid everywhere, so
            // a suggested name "a/b.bin" for log id 42 becomes sf_42_a_b.bin.
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                suggestedName = suggestedName.Replace(c, '_');
            }

            string filePath = Path.Combine(path, "sf_" + id + "_" + suggestedName);

            // An earlier export of the same dive is replaced. If the delete throws, a "_0" suffix
            // is inserted before the extension so the new file gets a different name.
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch
                {
                    filePath = Path.Combine(path, "sf_" + id + "_" + Path.GetFileNameWithoutExtension(suggestedName) + "_0" + Path.GetExtension(suggestedName));
                }
            }

            int number = 1;

            // Steps the suffix _0, _1, _2, ... until the name is free. The suffix goes before
            // the extension, if there is one.
            while (File.Exists(filePath))
            {
                filePath = Path.Combine(path, "sf_" + id + "_" + Path.GetFileNameWithoutExtension(suggestedName) + $"_{number}" + Path.GetExtension(suggestedName));

                ++number;
            }

            File.WriteAllBytes(filePath, result.DataFileBytes);
        }
    }
}
