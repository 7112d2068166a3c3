namespace Assets.TelveTo.TELBETEC.FileBrowser
{
    /// <summary>
    /// The file dialogs answer a cancel with no path.
    /// </summary>
    public static class FileTools
    {
        public static bool IsCanceled(string path)
        {
            return string.IsNullOrEmpty(path);
        }

        public static bool IsCanceled(string[] paths)
        {
            return paths == null || paths.Length == 0;
        }
    }
}
