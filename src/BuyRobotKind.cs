// Rental periods of the market robot.
public enum BuyRobotKind
{
    SixHours,
    OneDay,
    ThreeDay,
    SevenDay,
}
