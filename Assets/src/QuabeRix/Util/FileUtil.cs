using System;
using System.IO;
using UnityEngine;

namespace QuabeRix.Util
{
    /// <summary>
    /// The folder the file browsers last used, kept in the player prefs.
    /// </summary>
    public static class FileUtil
    {
        private const string LAST_SAVED_PATH_KEY = "LastSavedPath";

        public static string LastSavedPath => PlayerPrefs.GetString(LAST_SAVED_PATH_KEY, Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));

        public static void SetLastSavedPath(string path)
        {
            PlayerPrefs.SetString(LAST_SAVED_PATH_KEY, File.Exists(path) ? Path.GetDirectoryName(path) : path);
        }
    }
}
