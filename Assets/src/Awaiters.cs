using UnityEngine;

/// <summary>
/// Ready-made yield instructions to await: the next frame's update or the end of the current frame.
/// </summary>
public static class Awaiters
{
    public static WaitForUpdate NextFrame => new WaitForUpdate();

    public static WaitForEndOfFrame EndOfFrame => new WaitForEndOfFrame();
}
