// Looks up the market's missions by id for the mission log (MisLogModel).
public static class ShopData
{
    // The mission with this id; an empty mission of type 0 when there is none.
    public static MarketMission getMissionDataByID(int id)
    {
        MarketMission mission = MarketConfManager.instance != null ? MarketConfManager.instance.marketMisssionList.Find(v => v.id == id) : null;
        if (mission == null)
        {
            mission = new MarketMission();
            mission.id = id;
        }
        return mission;
    }
}
