// A shop entry of the game's store: a currency pack or gift package (price, pay id, the items it gives) read from the shop XML.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Currency
{
    // One item of a pack: "key,amount[,icon]"; lists are joined with '|'.
    public class Item
    {
        public string key = string.Empty;
        public int amount;
        public string icon = string.Empty;

        public Item()
        {
        }

        public Item(string spec)
        {
            string[] parts = (spec ?? string.Empty).Split(',');
            key = parts[0].Trim();
            if (parts.Length > 1)
            {
                int.TryParse(parts[1].Trim(), out amount);
            }
            if (parts.Length > 2)
            {
                icon = parts[2].Trim();
            }
        }

        public Item(string key, int amount)
        {
            this.key = key;
            this.amount = amount;
        }

        // The sprite of the item: its own icon when given, else its game-data icon.
        public string Icon
        {
            get
            {
                if (!string.IsNullOrEmpty(icon))
                {
                    return icon;
                }
                ProtoInventoryItem proto = ItemManager.Instance.GetItem(key);
                return proto == null ? key : proto.icon;
            }
        }

        public static List<Item> LoadList(string spec)
        {
            List<Item> list = new List<Item>();
            if (!string.IsNullOrEmpty(spec))
            {
                foreach (string part in spec.Split('|'))
                {
                    if (part.Trim().Length > 0)
                    {
                        list.Add(new Item(part));
                    }
                }
            }
            return list;
        }
    }

    public int id;
    public int giftid;
    public string type = string.Empty;
    public int tab;
    public string name = string.Empty;
    public string title = string.Empty;
    public string[] desc = new string[0];
    public string icon = string.Empty;
    public float price;
    public float preprice;
    public int payId;
    public int dialog;
    public int odds;
    public int openPos;
    public int num;
    public int cd;
    public DateTime cdTime = DateTime.Now;
    public List<Item> items = new List<Item>();
    public List<Item> buyingItems = new List<Item>();

    private static int Int(XMLNode node, string name)
    {
        int value;
        int.TryParse(node.GetValue("@" + name), out value);
        return value;
    }

    private static float Float(XMLNode node, string name)
    {
        float value;
        float.TryParse(node.GetValue("@" + name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
        return value;
    }

    private static string Text(XMLNode node, string name)
    {
        return node.GetValue("@" + name) ?? string.Empty;
    }

    // A currency pack of the shop ("Shops>0>Shop").
    public static Currency LoadCurrency(XMLNode node)
    {
        Currency currency = new Currency();
        currency.id = Int(node, "id");
        currency.giftid = Int(node, "giftid");
        currency.type = Text(node, "type");
        currency.tab = Int(node, "tab");
        currency.name = Text(node, "name");
        currency.title = Text(node, "title");
        currency.desc = Text(node, "desc").Split('|');
        currency.icon = Text(node, "icon");
        currency.price = Float(node, "price");
        currency.preprice = Float(node, "preprice");
        currency.payId = Int(node, "payId");
        currency.items = Item.LoadList(Text(node, "items"));
        return currency;
    }

    // A gift package ("Hotsells>0>Hotsell"): a pack plus what it is bought with, how it is offered and its cool-down.
    public static Currency LoadGift(XMLNode node)
    {
        Currency gift = LoadCurrency(node);
        gift.buyingItems = Item.LoadList(Text(node, "buyingItems"));
        gift.dialog = Int(node, "dialog");
        gift.odds = Int(node, "odds");
        gift.openPos = Int(node, "openPos");
        gift.num = Int(node, "num");
        gift.cd = Int(node, "cd");
        gift.cdTime = DateTime.Now;
        return gift;
    }
}
