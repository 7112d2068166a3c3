/*
 * Stores tile bytes as files named by key plus a .tile extension. The folder path is computed
 * once, and the directory is recreated wherever it may be missing.
 */
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Utils
{
    // the downloaded tile images on disk, one file a tile key, under the app's data folder
    public static class PersistentMapTileCache
    {
        private static string _cacheFolder;

        /// <summary>
        /// Resolved lazily on first use, so Application.persistentDataPath is read only at that
        /// point.
        /// </summary>
        public static string CacheFolder => _cacheFolder ??= Path.Combine(Application.persistentDataPath, "Location", "MapTileCache");

        public static void Init()
        {
            Directory.CreateDirectory(CacheFolder);
        }

        private static string GetPath(string key)
        {
            return Path.Combine(CacheFolder, key + ".tile");
        }

        public static bool CachedFileExists(string key)
        {
            return File.Exists(GetPath(key));
        }

        // null when the file is missing or can't be read
        public static byte[] TryLoad(string key)
        {
            // A missing file throws FileNotFoundException, which is an IOException, so that case
            // also returns null.
            try
            {
                return File.ReadAllBytes(GetPath(key));
            }
            catch (IOException)
            {
                return null;
            }
        }

        public static async Task SaveAsync(string key, byte[] data)
        {
            // Recreates the folder in case it was cleared. A write failure is only logged and is
            // never thrown to the caller.
            Directory.CreateDirectory(CacheFolder);
            try
            {
                await File.WriteAllBytesAsync(GetPath(key), data);
            }
            catch (IOException e)
            {
                Debug.Log($"PersistentMapTileCache could not save {key}: {e.Message}");
            }
        }

        public static void ClearPersistentStorage()
        {
            if (Directory.Exists(CacheFolder))
            {
                // Deletes recursively, then recreates the empty folder so later saves and loads
                // still find it.
                Directory.Delete(CacheFolder, true);
            }
            Directory.CreateDirectory(CacheFolder);
        }
    }
}
