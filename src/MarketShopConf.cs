/*
 * Describes one shop config row for a category and level, read from XML attributes by Load;
 * maxLevel asks MarketConfManager for the highest level of the row's category.
 */
using System;

public sealed class MarketShopConf
{
    public string name;
    public string icon;
    public ShopCategory category;
    public string desc;
    public int level;
    public int star;
    public int outputTime;
    public int currency;
    public YanJiuDianCategory yanJiuDian;
    public int yanJiuDianCount;
    public int probability;
    public Currency.Item upgradeConsume;
    public float iconScale;

    public static MarketShopConf Load(XMLNode node)
    {
        // Integer attributes go through Convert.ToInt32, and the enums are cast from those ints.
        // Only the first item of the parsed upgradeConsume list is kept, and an empty list throws.
        // iconScale is parsed with the invariant culture, so a value like 1.5 reads the same under
        // any locale.
        return new MarketShopConf
        {
            name = node.GetValue("@name"),
            icon = node.GetValue("@icon"),
            category = (ShopCategory) Convert.ToInt32(node.GetValue("@category")),
            desc = node.GetValue("@desc"),
            level = Convert.ToInt32(node.GetValue("@level")),
            star = Convert.ToInt32(node.GetValue("@star")),
            outputTime = Convert.ToInt32(node.GetValue("@outputTime")),
            currency = Convert.ToInt32(node.GetValue("@currency")),
            yanJiuDian = (YanJiuDianCategory) Convert.ToInt32(node.GetValue("@yanJiuDian")),
            yanJiuDianCount = Convert.ToInt32(node.GetValue("@yanJiuDianCount")),
            probability = Convert.ToInt32(node.GetValue("@probability")),
            upgradeConsume = Currency.Item.LoadList(node.GetValue("@upgradeConsume"))[0],
            iconScale = float.Parse(node.GetValue("@iconScale"), System.Globalization.CultureInfo.InvariantCulture)
        };
    }

    public int maxLevel
    {
        get { return MarketConfManager.instance.GetMarketShopMaxlevel(category); }
    }
}
