/*
 * Holds one store offer's settings, read from an XML node by LoadStoreCurrency, which fills a new
 * instance attribute by attribute. The nested Item type turns an "@items" string of '|'-separated
 * entries into reward items. Each entry is read as key, amount and icon separated by commas.
 * Numeric attributes go through Convert, so a non-numeric value throws. giftid uses TryParse and
 * stays 0 instead.
 */
using System;
using System.Collections.Generic;

public class StoreCurrency
{
    public int id;
    public float price;
    public string title;
    public string icon;
    public string[] desc;
    public List<Item> items;
    public int preprice;
    public int duration;
    public int tab;             //0:新手礼包  1:首冲礼包  2:资源礼包  3:装饰礼包  4:黄金礼包  5:免广告  6:购买金币
    public int payid;
    /// <summary>
    /// Set to the local time at which the instance is constructed.
    /// </summary>
    public DateTime cdTime=DateTime.Now;
    public int discount;
    public int ishotSail;       //ishotSail:0:不是热卖1：热卖商品
    public bool issmallprefab;
    public bool isNeedDownload;
    public string type;
    public int dialog;//弹出优惠窗口
    public int odds;//出现的概率
    public string name;//装饰礼包的名称
    public int cd;//计算出的装饰礼包Cd时间
    public int giftid = 0;
    public float unifiedPrice;//统一价 不需要付款
    public class Item
    {
        public string key = string.Empty;
        public int amount;
        public string icon = string.Empty;

        /// <summary>
        /// Missing or non-numeric parts give safe defaults: "coin,100" gives key "coin", amount 100
        /// and an empty icon. "coin" alone gives amount 0, because TryParse fails on the empty
        /// string and writes 0.
        /// </summary>
        public Item(string str)
        {
            string[] parts = str.Split(',');
            string id = parts[0];
            string number = parts.Length > 1 ? parts[1] : string.Empty;
            string icon = parts.Length > 2 ? parts[2] : string.Empty;
            this.key = id;
            int.TryParse(number, out this.amount);

            this.icon = icon;
        }
        /// <summary>
        /// Reads the icon text as a number and returns 0 when it is not one, for example "abc"
        /// gives 0.
        /// </summary>
        public float getIconToFloat()
        {
            float i = 0.0f;
            float.TryParse(this.icon,out i);
            return i;
        }
        /// <summary>
        /// Returns an empty list for null or empty input. "a,1|b,2" gives two items, and a trailing
        /// '|' adds an item with an empty key.
        /// </summary>
        public static List<Item> LoadList(string str)
        {
            List<Item> list = new List<Item>();

            if (!string.IsNullOrEmpty(str))
            {
                string[] items = str.Split('|');
                foreach (string item in items)
                {

                    Item item1 = new Item(item);
                    list.Add(item1);
                }
            }
            return list;
        }
    }
    public static StoreCurrency LoadStoreCurrency(XMLNode node)
    {
        StoreCurrency _StoreCurrency = new StoreCurrency();
        _StoreCurrency.id = Convert.ToInt32(node.GetValue("@id"));
        _StoreCurrency.tab = Convert.ToInt32(node.GetValue("@tab"));
        _StoreCurrency.payid = Convert.ToInt32(node.GetValue("@payid"));
        _StoreCurrency.type = node.GetValue("@type");
        // The invariant culture makes "1.99" parse with a dot whatever the device locale is.
        _StoreCurrency.price = (float)Convert.ToDouble(node.GetValue("@price"), System.Globalization.CultureInfo.InvariantCulture);
        var uprice = node.GetValue("@unifiedPrice");
        // unifiedPrice stays 0 when the attribute is absent or empty.
        if(!string.IsNullOrEmpty(uprice))
        {
            _StoreCurrency.unifiedPrice = Convert.ToSingle(uprice, System.Globalization.CultureInfo.InvariantCulture);
        }
        _StoreCurrency.ishotSail = Convert.ToInt32(node.GetValue("@ishotSail"));
        // Only the exact text "0" gives false; any other value counts as true.
        _StoreCurrency.isNeedDownload = node.GetValue("@isneedDownload").Equals("0") ? false : true;
        _StoreCurrency.discount = Convert.ToInt32(node.GetValue("@discount"));
        _StoreCurrency.icon = node.GetValue("@icon");
        _StoreCurrency.desc = node.GetValue("@desc").Split('|');
        _StoreCurrency.items = Item.LoadList(node.GetValue("@items"));
        _StoreCurrency.title = node.GetValue("@title");
        // If giftid is not an integer, TryParse sets it to 0.
        int.TryParse(node.GetValue("@giftid"), out _StoreCurrency.giftid);
        return _StoreCurrency;
    }
}
