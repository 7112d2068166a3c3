/*
 * Supports importing an external database file without altering it. The file is copied to a
 * uniquely named temp file, the copy is patched up to the minimum schema version, and the file is
 * removed afterwards.
 */
using System;
using System.IO;
using Assets.Scripts.Persistence.LocalCache;

namespace Assets.Scripts.ImportExport.Import
{
    /// <summary>
    /// Prepares a temporary copy of a database file for import, so the chosen file is never changed.
    /// </summary>
    public static class FileImportSanitizer
    {
        public static string CopyFileForSanitizing(string filePath)
        {
            // A hyphen-free GUID names the copy, so repeated imports do not collide. Overwrite is
            // allowed in any case.
            var tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            File.Copy(filePath, tempPath, true);
            return tempPath;
        }

        public static void SanitizeQuabeRixDB(string filePath)
        {
            var dataService = new DataService(filePath);
            // The connection is closed even when patching throws, so the copied file is not left
            // open.
            try
            {
                new DataServicePatcher().UpdateDbToMinVersion(dataService.Connection, dataService);
            }
            finally
            {
                dataService.CloseConnection();
            }
        }

        public static void RemoveFileIfExisting(string filePath)
        {
            // A missing file is ignored, so calling this twice does no harm.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
    }
}
