namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.AnalyticsAPI.Models
{
    /// <summary>
    /// The desktop screen categories that screen view times are collapsed into before upload.
    /// </summary>
    public enum DesktopScreenViewEvents
    {
        DS_DiveList,
        DS_Connect,
        DS_DiveDetails,
        DS_FullScreenInteractable,
        DS_Profile,
        DS_Other
    }
}
