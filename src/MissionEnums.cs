// Events that advance market missions; the value is the mission type (see MarketMissionManager).
public enum MissionEnums
{
    PaySuccess = 19,
}
