public class MarketCurrency
{
}
