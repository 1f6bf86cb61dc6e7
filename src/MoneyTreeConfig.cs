/*
 * Describes one money-tree level read from an XML Tree node: its level, seed price, growing time
 * in seconds and base output. MoneyTreeManager stores these by level.
 */
using System;

public class MoneyTreeConfig
{
    public const int MAX_STEAL_PERCENT = 50;
    public int type;
    public int lv;
    public int seedCoin;
    public int growSeconds;
    public int baseProduct;
    public static MoneyTreeConfig Load(XMLNode node)
    {
        return new MoneyTreeConfig()
        {
            lv = Convert.ToInt32(node.GetValue("@lv")),
            seedCoin = Convert.ToInt32(node.GetValue("@price")),
            growSeconds = Convert.ToInt32(node.GetValue("@time")),
            baseProduct = Convert.ToInt32(node.GetValue("@output"))

        };
    }

}
