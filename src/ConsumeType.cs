// What the player spent keys on; the value is the id of MarketConsumeLogData.
public enum ConsumeType
{
    Upgrade = 1,
    Upspeed = 2,
    Expand = 3,
    Authorize = 4,
    Unlock = 5,
}
