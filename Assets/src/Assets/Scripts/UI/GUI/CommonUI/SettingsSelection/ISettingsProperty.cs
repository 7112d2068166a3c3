namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
    /// <summary>
    /// One user setting as the settings widgets show it: its localisation term, its choices and
    /// the index of the chosen one.
    /// </summary>
    public interface ISettingsProperty
    {
        string Title { get; }
        string TitleSuffix { get; }
        string[] SelectionList { get; }
        int Value { get; set; }
        string SelectionName { get; }
    }
}
