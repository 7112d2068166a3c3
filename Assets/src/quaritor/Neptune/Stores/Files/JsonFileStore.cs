/*
 * Stores objects as indented JSON, one file per object, in a single folder. A file name is
 * FileNamePattern formatted with a type name as {0} and the NId as {1}, so the default pattern
 * gives names like Item_42.json. Commit takes the type name from each object's runtime type, while
 * get and delete use typeof(T), so a file is found again only when the object's runtime type is T.
 * All file work runs synchronously, and the results come back as already completed tasks.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace quaritor.Neptune.Stores.Files
{
    public class FileTarget
    {
        public string FolderPath { get; private set; }
        public string FileNamePattern { get; private set; }
    }

    public class JsonFileStore : INeptuneStore, ICommit, IGet, IDelete, IGetNIds
    {
        public string FolderPath { get; private set; }
        public string FileNamePattern { get; private set; }
        /// <summary>
        /// The pattern must take two format arguments. The folder must already exist, because
        /// neither writing nor listing creates it.
        /// </summary>
        public JsonFileStore(string folderPath, string fileNamePattern = "{0}_{1}.json")
        {
            this.FolderPath = folderPath;
            this.FileNamePattern = fileNamePattern;
        }
        
        public Task<StoreResult<T>> CommitAsync<T>(List<T> items, params object[] otherData)
        {
            var fileTarget = OtherDataUtils.Get<FileTarget>(otherData);
            foreach(var item in items)
            {
                var json = JsonConvert.SerializeObject(item, Formatting.Indented);
                // The as-cast yields null for objects that are not INeptuneObject, and reading NId
                // then throws NullReferenceException.
                var nId = (item as INeptuneObject).NId;
                var path = string.Format(
                    FileNamePattern, 
                    item.GetType().Name, 
                    nId);
                // An existing file with the same name is overwritten, so committing an object
                // again replaces its previous JSON.
                File.WriteAllText(Path.Combine(FolderPath, path), json);
            }
            return Task.FromResult(new StoreResult<T>()
            {
                Items = items
            });
        }

        public Task<StoreResult<T>> DeleteAsync<T>(List<string> ids, params object[] otherData)
        {
            // The files are read before they are deleted so the result can report what was
            // removed. Blocking on .Result returns at once because GetAsync returns a completed
            // task.
            var deleted = GetAsync<T>(ids).Result.Items;
            foreach (var id in ids)
            {
                var path = string.Format(FileNamePattern, typeof(T).Name, id);
                File.Delete(Path.Combine(FolderPath, path));
            }
            // Only Deleted is set, and ids without a file are absent from it; Items stays null.
            return Task.FromResult(new StoreResult<T>()
            {
                Deleted = deleted
            });
        }

        public Task<StoreResult<T>> GetAsync<T>(List<string> ids, params object[] otherData)
        {
            var items = new List<T>();
            foreach (var id in ids)
            {
                var path = string.Format(
                    FileNamePattern,
                    typeof(T).Name,
                    id);
                var filePath = Path.Combine(FolderPath, path);
                // Missing files are logged and skipped, so the result can be shorter than ids
                // without saying which ones were absent.
                if (!File.Exists(filePath))
                {
                    Debug.Log("JsonFileStore.GetAsync: " + filePath + " does not exist");
                    continue;
                }
                var json = File.ReadAllText(filePath);
                var item = JsonConvert.DeserializeObject<T>(json);
                items.Add(item);
            }
            return Task.FromResult(new StoreResult<T>()
            {
                Items = items
            });
        }

        public Task<List<string>> GetNIds<T>(params object[] otherData)
        {
            // Only files whose names fit the pattern for T are read as a T.
            var searchPattern = string.Format(FileNamePattern, typeof(T).Name, "*");
            // The * in place of the NId matches any text. Each matching file is deserialized only
            // to read its NId, and a file that does not yield an INeptuneObject throws.
            var files = Directory.GetFiles(FolderPath, searchPattern);
            var ids = new List<string>();
            foreach (var file in files)
            {
                var json = File.ReadAllText(file);
                var item = JsonConvert.DeserializeObject<T>(json);
                var id = (item as INeptuneObject).NId;
                ids.Add(id);
            }
            return Task.FromResult(ids);
        }
    }
}
