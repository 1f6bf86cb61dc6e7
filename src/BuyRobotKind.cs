public enum BuyRobotKind
{
    None,
}
