using System.Collections.Generic;

// One seller's stall at the trading post: who sells and the offers on it.
// Form: {"id": seller id, "name": stall owner, "offers": [offer, ...]} ("cells" is read as well as "offers").
public class SellerOffers
{
    public string id;
    public string name;
    public List<SeafarerOffer> offers = new List<SeafarerOffer>();

    // From the dictionary when given, else from the JSON text.
    public static SellerOffers LoadFromJson(string json, Dictionary<string, object> data)
    {
        if (data == null)
        {
            data = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
        }
        SellerOffers seller = new SellerOffers();
        if (data == null)
        {
            return seller;
        }
        seller.id = LTUtil.GetOrDefault(data, "id", string.Empty);
        seller.name = LTUtil.GetOrDefault(data, "name", string.Empty);
        List<Dictionary<string, object>> list = LTUtil.GetList(data, data.ContainsKey("offers") ? "offers" : "cells");
        seller.offers = SeafarerOffer.LoadListFromList(list);
        return seller;
    }

    public Dictionary<string, object> ToDictionary()
    {
        List<object> list = new List<object>();
        foreach (SeafarerOffer offer in offers)
        {
            list.Add(MiniJSON.Json.Deserialize(offer.ToJson()));
        }
        return new Dictionary<string, object> { { "id", id }, { "name", name }, { "offers", list } };
    }

    // The sellers (SellerOffers objects) as plain data for the save blob.
    public static List<object> SaveList(List<object> sellers)
    {
        List<object> result = new List<object>();
        foreach (object entry in sellers)
        {
            SellerOffers seller = entry as SellerOffers;
            if (seller != null)
            {
                result.Add(seller.ToDictionary());
            }
        }
        return result;
    }

    public static List<object> LoadList(object saved)
    {
        List<object> result = new List<object>();
        System.Collections.IList list = saved as System.Collections.IList;
        if (list != null)
        {
            foreach (object entry in list)
            {
                Dictionary<string, object> dict = entry as Dictionary<string, object>;
                if (dict != null)
                {
                    result.Add(LoadFromJson(null, dict));
                }
            }
        }
        return result;
    }
}
