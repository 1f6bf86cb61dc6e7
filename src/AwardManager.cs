// Draws what a treasure chest ("Treasure_01") gives: one reward of the mystery box list, by its chance.
public class AwardManager
{
    private static AwardManager _instance;

    public static AwardManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AwardManager();
            }
            return _instance;
        }
    }

    public MarketReward reward()
    {
        BoxRandomReward drawn = BoxRandomRewardManager.Instance.GetReward();
        return drawn == null ? null : new MarketReward(drawn.id, drawn.count, false);
    }
}
