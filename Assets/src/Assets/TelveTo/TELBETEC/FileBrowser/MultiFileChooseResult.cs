namespace Assets.TelveTo.TELBETEC.FileBrowser
{
    /// <summary>
    /// Paths chosen by the user in a multi-file dialog; IsCanceled when none was chosen.
    /// </summary>
    public class MultiFileChooseResult
    {
        public bool IsCanceled { get; set; }
        public string[] Paths { get; set; }
    }
}
