namespace Assets.QuabeRix.Modules.Location.LocationCore.Models
{
    // what a waypoint on the map stands for; the order is the order of the placement menu's buttons
    public enum MapWaypointType
    {
        DiveSite,
        DiveEntry,
        DiveExit,
        Custom
    }
}
