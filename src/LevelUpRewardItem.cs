// One possible level-up card reward read from the shop data: its class, item, count and draw rate.
public class LevelUpRewardItem
{
    public int rewardItemClass;
    public string rewardItemKey;
    public int rewardItemCount;
    public int rewardItemRate;
}
