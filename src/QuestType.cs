// Daily-mission kinds as the market's quest code names them; the values are those of RandomMissionType.
public enum QuestType
{
    SuperMarketUpgradeShops = (int)RandomMissionType.升级商店,
}
