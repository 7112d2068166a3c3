/// <summary>
/// Constant class used to Hide and Show a status UI component during Portable Service handling.
/// </summary>
public class ServiceStatusKind
{
    /// <summary>
    /// Constant <c>int</c> for hiding UI components that wrap the value.
    /// </summary>
    public const int Hidden = 0;
    /// <summary>
    /// Constant <c>int</c> for showing UI components that wrap the value.
    /// </summary>
    public const int Show = 1;
}
