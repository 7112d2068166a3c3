/*
 * Wraps the Crosstales file browser in callback and Task-based calls for saving a file, opening
 * one or more files and opening a folder. Each call packs the outcome into a FileChooseResult or
 * MultiFileChooseResult with a cancel flag. Overloads split a combined directory-and-file path
 * with Path.GetDirectoryName and Path.GetFileName, and some use a localized default title.
 * SaveFilePanel, OpenFolderPanel and OpenMultipleFiles call the browser's synchronous methods and
 * invoke the callback straight away. OpenFilePanel and the Async methods use the browser's async
 * callbacks, and the Async methods turn those callbacks into a Task through a
 * TaskCompletionSource.
 */
using System.IO;
using Assets.Scripts.UI;

namespace Assets.TelveTo.TELBETEC.FileBrowser
{
    public static class SWCFileBrowser
    {
        /// <summary>
        /// For example, "C:\logs\dive.csv" starts in "C:\logs" with "dive.csv" as the default name.
        /// </summary>
        public static void SaveFilePanel(string startingDirectoryAndFileName,string[] extensions,System.Action<FileChooseResult> callback) => 
            SaveFilePanel(I2.Loc.ScriptLocalization.file.save,startingDirectoryAndFileName,extensions,callback);

        public static void SaveFilePanel(string title,string startingDirectoryAndFileName,string[] extensions,System.Action<FileChooseResult> callback)
        {
            var startingDirectory = Path.GetDirectoryName(startingDirectoryAndFileName);
            var defaultFileName = Path.GetFileName(startingDirectoryAndFileName);
            SaveFilePanel(title,startingDirectory,defaultFileName,extensions,callback);
        }

        public static void SaveFilePanel(string title, string startingDirectory, string defaultName, string[] extensions,
            System.Action<FileChooseResult> callback)
        {
            var path = Crosstales.FB.FileBrowser.Instance.SaveFile(title, startingDirectory, defaultName, extensions);
            // The path is stored exactly as returned, with no empty-string fallback as in the
            // async variant.
            var result = new FileChooseResult { IsCanceled = FileTools.IsCanceled(path), Path = path };
            callback?.Invoke(result);
        }
        
        public static async System.Threading.Tasks.Task<FileChooseResult> SaveFilePanelAsync(string startingDirectoryAndFileName,string[] extensions)=>
            await SaveFilePanelAsync(I2.Loc.ScriptLocalization.file.save,Path.GetDirectoryName(startingDirectoryAndFileName),Path.GetFileName(startingDirectoryAndFileName),
            extensions);

        public static async System.Threading.Tasks.Task<FileChooseResult> SaveFilePanelAsync(string title,string startingDirectoryAndFileName,string[] extensions)=>
            await SaveFilePanelAsync(title,Path.GetDirectoryName(startingDirectoryAndFileName),Path.GetFileName(startingDirectoryAndFileName),extensions);

        public static async System.Threading.Tasks.Task<FileChooseResult> SaveFilePanelAsync(string title, string startingDirectory, string defaultName, string[] extensions)
        {
            var tcs =
                new System.Threading.Tasks.TaskCompletionSource<FileChooseResult>();

            // The task completes only when the browser calls this callback.
            Crosstales.FB.FileBrowser.Instance.SaveFileAsync(path =>
            {
                // A null path becomes an empty string.
                tcs.SetResult(new FileChooseResult { IsCanceled = FileTools.IsCanceled(path), Path = path ?? string.Empty });
            }, title, startingDirectory,defaultName, extensions);
            
            return await tcs.Task;
        }

        /// <summary>
        /// The title stays null when not given; OpenFilePanelAsync falls back to a localized title
        /// instead.
        /// </summary>
        public static void OpenFilePanel(string startPath, string title = null, string[] extensionArray = null,
            System.Action<FileChooseResult> callback = null)
        {
            // false here asks for a single selection, unlike the true passed by
            // OpenMultipleFilesAsync.
            Crosstales.FB.FileBrowser.Instance.OpenFilesAsync(paths =>
            {
                // Cancel means no array, an empty array or an empty first path, and only the first
                // path is kept.
                var isCancelled = paths == null || paths.Length <= 0 || string.IsNullOrEmpty(paths[0]);
                var result = new FileChooseResult{IsCanceled = isCancelled, Path = (paths != null && paths.Length > 0 ? paths[0] : null) ?? string.Empty};
                callback?.Invoke(result);
            },title,startPath,string.Empty,false, extensionArray);
        }
        
        public static async System.Threading.Tasks.Task<FileChooseResult> OpenFilePanelAsync(string startPath, string title = null, string[] extensionArray = null)
        {
            var tcs =
                new System.Threading.Tasks.TaskCompletionSource<FileChooseResult>();

            Crosstales.FB.FileBrowser.Instance.OpenFilesAsync(paths =>
            {
                // A null or empty array gives an empty Path, so the callback cannot throw and
                // leave the task incomplete.
                tcs.SetResult(new FileChooseResult{IsCanceled = FileTools.IsCanceled(paths), Path = (paths != null && paths.Length > 0 ? paths[0] : null) ?? string.Empty});
            },title ?? I2.Loc.ScriptLocalization.file.open_file,startPath,string.Empty,false, extensionArray);
            
            return await tcs.Task;
        }
        
        public static void OpenFolderPanel(string title, string startingDirectory, System.Action<FileChooseResult> callback)
        {
            // Synchronous: the callback runs before this method returns.
            var path = Crosstales.FB.FileBrowser.Instance.OpenSingleFolder(title, startingDirectory);
            var result = new FileChooseResult { IsCanceled = FileTools.IsCanceled(path), Path = path };
            callback?.Invoke(result);
        }
        
        public static async System.Threading.Tasks.Task<FileChooseResult> OpenFolderPanelAsync(string title, string startingDirectory)
        {
            var tcs =
                new System.Threading.Tasks.TaskCompletionSource<FileChooseResult>();

            // Only the first chosen folder is kept, and null or empty results give an empty Path.
            Crosstales.FB.FileBrowser.Instance.OpenFoldersAsync(paths =>
            {
                tcs.SetResult(new FileChooseResult { IsCanceled = FileTools.IsCanceled(paths), Path = (paths != null && paths.Length > 0 ? paths[0] : null) ?? string.Empty });
            },title, startingDirectory,false);
            
            return await tcs.Task;
        }

        public static void OpenMultipleFiles(string title, string startingDirectory, string[] extensions, System.Action<MultiFileChooseResult> callback)
        {
            // The paths array is stored exactly as returned.
            var paths = Crosstales.FB.FileBrowser.Instance.OpenFiles(title, startingDirectory,"", extensions);
            var result = new MultiFileChooseResult { IsCanceled = FileTools.IsCanceled(paths), Paths = paths };
            callback?.Invoke(result);
        }
        
        public static async System.Threading.Tasks.Task<MultiFileChooseResult> OpenMultipleFilesAsync(string startPath, string title = null, string[] extensionArray = null)
        {
            var tcs =
                new System.Threading.Tasks.TaskCompletionSource<MultiFileChooseResult>();

            Crosstales.FB.FileBrowser.Instance.OpenFilesAsync(paths =>
            {
                // Paths is not replaced when empty, so it holds whatever the browser returned,
                // which may be null; IsCanceled is the field to check.
                tcs.SetResult(new MultiFileChooseResult{IsCanceled = FileTools.IsCanceled(paths), Paths = paths});
            },title ?? I2.Loc.ScriptLocalization.file.open_files,startPath,string.Empty,true, extensionArray);
            
            return await tcs.Task;
        }
    }
}
