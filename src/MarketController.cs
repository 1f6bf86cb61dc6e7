using System;

// The farm market's buy-and-place flow: which item is being placed from the market, and the events of
// placing it and of paying with crowns (cash).
public class MarketController
{
    private static MarketController _instance;

    public static MarketController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MarketController();
            }
            return _instance;
        }
    }

    public static event Action<string, int, string, string, string> MarketCrownBuyout;
    public static event Action<string> MarketItemStartPlace;
    // item id, cancelled
    public static event Action<string, bool> MarketItemPlaceEvent;

    private IProtoMarketItem pendingItem;

    public IProtoMarketItem GetPendingItem()
    {
        return pendingItem;
    }

    public static void RaiseMarketCrownBuyout(string currency, int amount, string categoryId, string itemId, string source)
    {
        if (MarketCrownBuyout != null)
        {
            MarketCrownBuyout(currency, amount, categoryId, itemId, source);
        }
    }

    public static void RaiseMarketItemStartPlace(string itemId)
    {
        Instance.pendingItem = SVProtoDatabase.GetDataByTypeAndId<ProtoData>(itemId) as IProtoMarketItem;
        if (MarketItemStartPlace != null)
        {
            MarketItemStartPlace(itemId);
        }
    }

    public static void RaiseMarketItemPlaceEvent(string itemId, bool cancelled)
    {
        Instance.pendingItem = null;
        if (MarketItemPlaceEvent != null)
        {
            MarketItemPlaceEvent(itemId, cancelled);
        }
    }
}
