public class MarketReward
{
}
