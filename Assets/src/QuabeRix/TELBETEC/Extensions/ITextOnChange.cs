namespace QuabeRix.TELBETEC.Extensions
{
    /// <summary>
    /// A component told when the text beside it changes through SetText.
    /// </summary>
    public interface ITextOnChange
    {
        void OnTextChange(string text);
    }
}
