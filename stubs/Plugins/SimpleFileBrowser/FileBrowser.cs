// Stand-in for the SimpleFileBrowser asset: ShowLoadDialog asks for the path on the console and calls onSuccess or onCancel.
using Assets.PygmyMonkey.FileBrowser.Scripts;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        public delegate void OnSuccess(string path);
        public delegate void OnCancel();

        public static bool ShowLoadDialog(OnSuccess onSuccess, OnCancel onCancel, bool folderMode = false,
            string initialPath = null, string title = "Load", string loadButtonText = "Select")
        {
            var path = FileBrowserConsolePrompt.Ask(title, initialPath, folderMode ? "folder" : null);
            if (path == null) onCancel?.Invoke();
            else onSuccess?.Invoke(path);
            return true;
        }
    }
}
