public class MarketPathFinder
{
}
