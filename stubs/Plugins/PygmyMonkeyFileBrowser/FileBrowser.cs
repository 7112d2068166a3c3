// Stand-in for the PygmyMonkey file browser (FileBrowserDependancy.FileBrowser): open/save panels answered on the console.
using System;
using Assets.PygmyMonkey.FileBrowser.Scripts;

namespace FileBrowserDependancy
{
    public static class FileBrowser
    {
        /// <summary>onDone gets (isCanceled, path).</summary>
        public static void OpenFilePanel(string title, string startingDirectory, string[] extensions, string confirmButtonText,
            Action<bool, string> onDone)
        {
            var path = FileBrowserConsolePrompt.Ask(title, startingDirectory, Join(extensions));
            // In this stub onDone runs before the panel method returns, while the real file
            // browser calls it later, once the user answers its panel.
            onDone?.Invoke(path == null, path);
        }

        public static void SaveFilePanel(string title, string message, string startingDirectory, string defaultName,
            string[] extensions, string confirmButtonText, Action<bool, string> onDone)
        {
            var path = FileBrowserConsolePrompt.Ask(title + ": " + message, System.IO.Path.Combine(startingDirectory ?? "", defaultName ?? ""), Join(extensions));
            onDone?.Invoke(path == null, path);
        }

        public static void OpenFolderPanel(string title, string startingDirectory, string confirmButtonText, Action<bool, string> onDone)
        {
            var path = FileBrowserConsolePrompt.Ask(title, startingDirectory, "folder");
            onDone?.Invoke(path == null, path);
        }

        private static string Join(string[] extensions) => extensions == null ? null : string.Join(",", extensions);
    }
}
