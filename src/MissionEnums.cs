public enum MissionEnums
{
    None,
}
