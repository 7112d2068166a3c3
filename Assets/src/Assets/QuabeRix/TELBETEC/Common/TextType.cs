namespace Assets.QuabeRix.TELBETEC.Common
{
    /// <summary>
    /// The role of a text, which picks its platform font size.
    /// </summary>
    public enum TextType
    {
        Body,
        Header,
        Small
    }
}
