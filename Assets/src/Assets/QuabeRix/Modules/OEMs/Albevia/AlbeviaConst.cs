namespace Assets.QuabeRix.Modules.OEMs.Albevia
{
    /// <summary>Device pump states that have no name in AlbeviaUtil's status list (0 to 3).</summary>
    public static class AlbeviaConst
    {
        public enum AlbeviaPumpStatus
        {
            Stopped = 4,
            Starting = 5
        }
    }
}
