/*
 * Wraps the callback-based file browser panels in awaitable tasks. Each core method creates a
 * TaskCompletionSource, opens the panel and completes the task from the panel's callback, with
 * null meaning the user cancelled. A returned FileChooseResult therefore always has IsCanceled
 * false. Convenience overloads split a combined path or fill in localized default labels before
 * delegating to the core save and folder methods.
 */
using I2.Loc;
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using FileBrowserDependancy;

namespace Assets.Scripts.UI
{
    public static class FileBrowserAsync
    {
        /// <summary>
        /// Splits the combined path, so "logs/dive1.csv" opens in "logs" with "dive1.csv" as the
        /// default name; a path ending in a separator leaves the name empty.
        /// </summary>
        public async static Task<FileChooseResult> SaveFilePanelAsync(
            string startingDirectoryAndFileName, string[] extensions,
            string title = null,
            string message = null,
            string confirmButtonText = null
        )
        {
            var startingDirectory = Path.GetDirectoryName(startingDirectoryAndFileName);
            var defualtFileName = Path.GetFileName(startingDirectoryAndFileName);

            title = title ?? ScriptLocalization.file.save;
            message = message ?? ScriptLocalization.file.save;
            confirmButtonText = confirmButtonText ?? ScriptLocalization.file.save;

            return await SaveFilePanelAsync(startingDirectory, defualtFileName, extensions, title, message, confirmButtonText);
        }
        public async static Task<FileChooseResult> SaveFilePanelAsync(
            string startingDirectory, string defaultName, string[] extensions,
            string title,
            string message,
            string confirmButtonText)
        {
            // The defaults are applied again because this overload is public and may be called
            // directly with null labels.
            title = title ?? ScriptLocalization.file.save;
            message = message ?? ScriptLocalization.file.save;
            confirmButtonText = confirmButtonText ?? ScriptLocalization.file.save;

            TaskCompletionSource<FileChooseResult> tcs = new TaskCompletionSource<FileChooseResult>();
            FileBrowser.SaveFilePanel(title, message, startingDirectory, defaultName, extensions, confirmButtonText, (isCanceled, path) =>
            {
                // Cancelling completes the task with null rather than a result marked cancelled,
                // so callers must test for null.
                if (isCanceled)
                {
                    tcs.SetResult(null);
                    return;
                }

                var fileSaveResult = new FileChooseResult
                {
                    IsCanceled = isCanceled,
                    Path = path
                };
                tcs.SetResult(fileSaveResult);
            });
            // The await finishes only once the panel's callback has run; if the callback never
            // runs, the task stays pending.
            return await tcs.Task;
        }
        public async static Task<FileChooseResult> OpenFolderPanelAsync(
            string title,
            string startingDirectory,
            string confirmButtonText
        )
        {
            TaskCompletionSource<FileChooseResult> tcs = new TaskCompletionSource<FileChooseResult>();
            FileBrowser.OpenFolderPanel(
                title, startingDirectory, confirmButtonText,
                (isCanceled, path) =>
                {
                    if (isCanceled)
                    {
                        tcs.SetResult(null);
                        return;
                    }

                    var fileSaveResult = new FileChooseResult
                    {
                        IsCanceled = isCanceled,
                        Path = path
                    };
                    tcs.SetResult(fileSaveResult);
                }
            );
            return await tcs.Task;
        }
        public async static Task<FileChooseResult> OpenSaveFolderPanelAsync(
            string startingDirectory,
            string title = null,
            string confirmButtonText = null)
        {
            // The folder panel takes no message text, so only the title and button get save
            // defaults.
            title = title ?? ScriptLocalization.file.save;
            confirmButtonText = confirmButtonText ?? ScriptLocalization.file.save;
            return await OpenFolderPanelAsync(title, startingDirectory, confirmButtonText);
        }
    }

    /// <summary>
    /// Returned by the panel methods only for a confirmed choice; a cancelled panel yields null
    /// instead.
    /// </summary>
    public class FileChooseResult
    {
        public bool IsCanceled { get; set; }
        public string Path { get; set; }
    }
}
