// The role (character) that made a market sale, kept on a MarketSellRecord.
public class RoleConfigData
{
}
