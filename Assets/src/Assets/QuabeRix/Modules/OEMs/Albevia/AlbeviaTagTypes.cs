namespace Assets.QuabeRix.Modules.OEMs.Albevia
{
    /// <summary>Event tag types of the OEM dives, numbered clear of the device tag types 0 to 5.</summary>
    public enum AlbeviaTagTypes : uint
    {
        StartOfDive = 100,
        EndOfDive = 101,
        EnterWater = 102,
        ExitWater = 103,
        BottomLand = 104,
        SurfacingEvent = 105
    }
}
