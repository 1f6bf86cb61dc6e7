public class MarketMission
{
}
