// One trading-post offer: an item amount sold for a price in a cost item, with its seller, buyer and state.
using System;
using System.Collections.Generic;
using CYRINO.Dravalin.ZMiniJSON;

public class SeafarerOffer
{
    public enum OfferStatus
    {
        Empty = 0,
        Sold = 1,
        Locked = 2,
        Selling = 3,
    }

    public string id;
    public string itemId;
    public int amount;
    public int price;
    public string costItem;
    public int status;
    public int index;
    public string seller;
    public string buyer;
    public long autobuyTime;
    public bool autoBuy;
    public long createdAt;

    public static SeafarerOffer LoadFromDictionary(Dictionary<string, object> data)
    {
        SeafarerOffer offer = new SeafarerOffer();
        offer.id = Convert.ToString(data.GetOrDefault<object>("id", string.Empty));
        offer.itemId = data.GetOrDefault("itemId", (string)null);
        offer.amount = data.GetOrDefault("amount", 0);
        offer.price = data.GetOrDefault("price", 0);
        offer.costItem = data.GetOrDefault("costItem", "coin");
        offer.status = data.GetOrDefault("status", 0);
        offer.index = data.GetOrDefault("index", 0);
        offer.seller = Convert.ToString(data.GetOrDefault<object>("seller", null));
        offer.buyer = Convert.ToString(data.GetOrDefault<object>("buyer", string.Empty));
        offer.autobuyTime = data.GetOrDefault("autobuyTime", 0L);
        offer.autoBuy = data.GetOrDefault("autoBuy", false);
        offer.createdAt = data.GetOrDefault("createdAt", 0L);
        return offer;
    }

    public static SeafarerOffer LoadFromJson(string json)
    {
        Dictionary<string, object> data = Json.Deserialize(json) as Dictionary<string, object>;
        return data == null ? null : LoadFromDictionary(data);
    }

    // A JSON list of offers, or an object holding them under "cells".
    public static List<SeafarerOffer> LoadListFromJson(string json)
    {
        object data = Json.Deserialize(json);
        Dictionary<string, object> holder = data as Dictionary<string, object>;
        if (holder != null)
        {
            return LoadListFromList(holder.GetList("cells"));
        }
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        if (data is System.Collections.IEnumerable)
        {
            foreach (object entry in (System.Collections.IEnumerable)data)
            {
                if (entry is Dictionary<string, object>)
                {
                    list.Add((Dictionary<string, object>)entry);
                }
            }
        }
        return LoadListFromList(list);
    }

    public static List<SeafarerOffer> LoadListFromList(List<Dictionary<string, object>> list)
    {
        List<SeafarerOffer> offers = new List<SeafarerOffer>();
        if (list != null)
        {
            foreach (Dictionary<string, object> entry in list)
            {
                offers.Add(LoadFromDictionary(entry));
            }
        }
        return offers;
    }

    public string ToJson()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["id"] = id;
        data["itemId"] = itemId;
        data["amount"] = amount;
        data["price"] = price;
        data["costItem"] = costItem;
        data["status"] = status;
        data["index"] = index;
        data["seller"] = seller;
        data["buyer"] = buyer;
        data["autobuyTime"] = autobuyTime;
        data["autoBuy"] = autoBuy;
        data["createdAt"] = createdAt;
        return Json.Serialize(data);
    }
}
