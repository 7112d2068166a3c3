namespace QuabeRix.TELBETEC.Frames
{
    /// <summary>
    /// Which camera of the scene's CameraStack a canvas renders through, if any.
    /// </summary>
    public enum CameraType
    {
        ScreenSpace,
        UI,
        Overlay
    }

    /// <summary>
    /// The sorting layer of a camera canvas; the value is its plane distance.
    /// </summary>
    public enum CameraLayer
    {
        Default = 100
    }
}
