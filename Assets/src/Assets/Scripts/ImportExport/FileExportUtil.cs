using System;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.ImportExport
{
    /// <summary>
    /// The folder each export starts in, kept in the player prefs under the export's key.
    /// </summary>
    public static class FileExportUtil
    {
        public static string GetStartingFileExportDirectory(string key)
        {
            var directory = PlayerPrefs.GetString(key, string.Empty);
            return Directory.Exists(directory) ? directory : Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }

        public static void UpdateStartingFileExportDirectory(string key, string path)
        {
            PlayerPrefs.SetString(key, Path.HasExtension(path) ? Path.GetDirectoryName(path) : path);
        }
    }
}
