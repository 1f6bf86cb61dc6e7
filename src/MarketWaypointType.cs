public enum MarketWaypointType
{
    None,
}
