public class MarketDecorateMode
{
}
