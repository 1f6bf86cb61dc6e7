// Waypoint kinds named by SuperMarket; they are LocationType values of MarketPathWaypoint.posType.
public static class MarketWaypointType
{
    public const LocationType Pedestrian = LocationType.Pedestrian;
}
