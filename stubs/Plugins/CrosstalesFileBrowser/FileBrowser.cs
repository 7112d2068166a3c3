// Stand-in for the Crosstales FileBrowser asset (Crosstales.FB.FileBrowser): each dialog asks for the path on the console.
using System;
using System.IO;
using Assets.PygmyMonkey.FileBrowser.Scripts;

namespace Crosstales.FB
{
    public class FileBrowser
    {
        private static FileBrowser _instance;
        public static FileBrowser Instance => _instance ?? (_instance = new FileBrowser());

        /// <summary>The chosen path, or an empty string on cancel.</summary>
        public string SaveFile(string title, string directory, string defaultName, params string[] extensions)
        {
            return FileBrowserConsolePrompt.Ask(title, Path.Combine(directory ?? "", defaultName ?? ""), Join(extensions)) ?? string.Empty;
        }

        public void SaveFileAsync(Action<string> cb, string title, string directory, string defaultName, params string[] extensions)
        {
            cb?.Invoke(SaveFile(title, directory, defaultName, extensions));
        }

        /// <summary>The chosen paths, or null on cancel.</summary>
        public string[] OpenFiles(string title, string directory, string defaultName, params string[] extensions)
        {
            return Ask(true, title, directory, Join(extensions));
        }

        public void OpenFilesAsync(Action<string[]> cb, string title, string directory, string defaultName, bool multiselect,
            params string[] extensions)
        {
            cb?.Invoke(Ask(multiselect, title, directory, Join(extensions)));
        }

        public string OpenSingleFolder(string title, string directory)
        {
            return FileBrowserConsolePrompt.Ask(title, directory, "folder") ?? string.Empty;
        }

        public void OpenFoldersAsync(Action<string[]> cb, string title, string directory, bool multiselect)
        {
            cb?.Invoke(Ask(multiselect, title, directory, "folder"));
        }

        private static string[] Ask(bool many, string title, string directory, string extensions)
        {
            if (many) return FileBrowserConsolePrompt.AskMany(title, directory, extensions);
            var path = FileBrowserConsolePrompt.Ask(title, directory, extensions);
            return path == null ? null : new[] { path };
        }

        private static string Join(string[] extensions) => extensions == null ? null : string.Join(",", extensions);
    }
}
