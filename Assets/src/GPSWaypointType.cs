/// <summary>
/// Start, end and three custom waypoint kinds, numbered zero to four.
/// </summary>
public enum GPSWaypointType
{
    StartLocation = 0,
    EndLocation = 1,
    CustomPoint_1 = 2,
    CustomPoint_2 = 3,
    CustomPoint_3 = 4
}
