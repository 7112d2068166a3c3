/// <summary>
/// The two arrangements a DynamicLayoutGroup switches between.
/// </summary>
public enum LayoutState
{
    Horizontal,
    Vertical
}
