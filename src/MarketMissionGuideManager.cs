public class MarketMissionGuideManager
{
}
