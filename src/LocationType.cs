// Where a market waypoint lies: inside the market, at the welcome door, outside, or on the pedestrians' street.
public enum LocationType
{
    Inner,
    Welcome,
    Outside,
    Outter = Outside,
    Outer = Outside,
    Pedestrian,
}
