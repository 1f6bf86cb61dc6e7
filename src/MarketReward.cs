// One reward shown and granted by the market's reward dialog (EarnRewards): an item id and an amount.
// "userIcon_<id>" unlocks a player icon instead of adding an item.
public class MarketReward
{
    public string itemId;
    public int amount;
    // true once the reward has been put into the player's inventory
    public bool granted;

    public MarketReward(string itemId, int amount, bool granted)
    {
        this.itemId = itemId;
        this.amount = amount;
        this.granted = granted;
    }
}
