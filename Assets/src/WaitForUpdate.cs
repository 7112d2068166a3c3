using UnityEngine;

/// <summary>
/// Yields until the next frame's update; awaited to continue on the next frame.
/// </summary>
public class WaitForUpdate : CustomYieldInstruction
{
    public override bool keepWaiting => false;
}
