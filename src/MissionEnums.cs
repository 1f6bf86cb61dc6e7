// Events that advance market missions.
public enum MissionEnums
{
    PaySuccess = 1,
}
