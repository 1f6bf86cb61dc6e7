// The game's event hub: every Raise* method hands its event to every handler registered.
using System;

public class SVGameNotifications
{
    public delegate void HeroRosterUpdateHandler();
    public delegate void SeafarerBuyHandler(string id);
    public delegate void SeafarerDeleteHandler(string id);
    public delegate void FarmStorageChangedHandler(FarmStorageType type, string itemName, int delta);
    public delegate void GloomEdgeEffectHandler(GloomEdgeEffectMeshController sender, int edgeCount);
    public delegate void MarketOpenHandler(string categoryId, int categoryItemCount);

    // Ids that the sales log is told for each merchant kind.
    public static class MarketSaleType
    {
        public const int ORDER = 1;
        public const int VINTOR = 2;
        public const int PIKE = 3;
    }

    public static event Action<QualityLevel> DeviceQualityCallback;
    public static event Action<string> BuildingConstructionComplete;
    public static event Action<bool> CraftingIngredient;
    public static event Action<bool> FTUEOnRails;
    public static event FarmStorageChangedHandler FarmStorageChanged;
    public static event Action<long> GetServerTime;
    public static event GloomEdgeEffectHandler GloomEdgeEffect;
    public static event HeroRosterUpdateHandler HeroRosterUpdate;
    public static event ItemIdEventHandler LandExpansion;
    public static event Action MarketClose;
    public static event MarketOpenHandler MarketOpen;
    public static event SeafarerBuyHandler SeafarerBuy;
    public static event SeafarerDeleteHandler SeafarerDelete;
    public static event Action IAPDialogClosed;
    public static event Action ItemAddedToStorage;
    public static event Action<string, IProtoMarketItem, string> MarketBuy;
    public static event Action<string, IProtoMarketItem, string, bool> MarketBuyComplete;
    public static event Action<string, int, string> MarketSell;
    public static event Action<string, string> TradingBuyItem;
    public static event Action<string, int> TradingCollectSale;
    public static event Action<string, int> RiverMaidAwardPrize;

    public static void RaiseDeviceQuality(QualityLevel level) { if (DeviceQualityCallback != null) DeviceQualityCallback(level); }
    public static void RaiseBuildingConstructionComplete(string itemId) { if (BuildingConstructionComplete != null) BuildingConstructionComplete(itemId); }
    public static void RaiseCraftingIngredient(bool success) { if (CraftingIngredient != null) CraftingIngredient(success); }
    public static void RaiseFTUEOnRails(bool onRails) { if (FTUEOnRails != null) FTUEOnRails(onRails); }
    public static void RaiseFarmStorageChanged(FarmStorageType type, string itemName, int delta) { if (FarmStorageChanged != null) FarmStorageChanged(type, itemName, delta); }
    public static void RaiseGetServerTime(long serverTime) { if (GetServerTime != null) GetServerTime(serverTime); }
    public static void RaiseGloomEdgeEffect(GloomEdgeEffectMeshController sender, int edgeCount) { if (GloomEdgeEffect != null) GloomEdgeEffect(sender, edgeCount); }
    public static void RaiseHeroRosterUpdate() { if (HeroRosterUpdate != null) HeroRosterUpdate(); }
    public static void RaiseLandExpansion(string id, string action) { if (LandExpansion != null) LandExpansion(id, action); }
    public static void RaiseMarketOpen(string categoryId, int categoryItemCount) { if (MarketOpen != null) MarketOpen(categoryId, categoryItemCount); }
    public static void RaiseMarketClose() { if (MarketClose != null) MarketClose(); }
    public static void RaiseSeafarerBuy(string id) { if (SeafarerBuy != null) SeafarerBuy(id); }
    public static void RaiseSeafarerDelete(string id) { if (SeafarerDelete != null) SeafarerDelete(id); }
    public static void RaiseIAPDialogClosed() { if (IAPDialogClosed != null) IAPDialogClosed(); }
    public static void RaiseItemAddedToStorage() { if (ItemAddedToStorage != null) ItemAddedToStorage(); }
    public static void RaiseMarketBuy(string itemId, IProtoMarketItem item, string categoryId = null) { if (MarketBuy != null) MarketBuy(itemId, item, categoryId); }
    public static void RaiseMarketBuyComplete(string itemId, IProtoMarketItem item, string categoryId, bool free) { if (MarketBuyComplete != null) MarketBuyComplete(itemId, item, categoryId, free); }
    public static void RaiseMarketSell(string itemId, int amount, string merchantId) { if (MarketSell != null) MarketSell(itemId, amount, merchantId); }
    public static void RaiseTradingBuyItem(string tab, string itemId) { if (TradingBuyItem != null) TradingBuyItem(tab, itemId); }
    public static void RaiseTradingCollectSale(string itemId, int amount) { if (TradingCollectSale != null) TradingCollectSale(itemId, amount); }
    public static void RaiseRiverMaidAwardPrize(string itemId, int amount) { if (RiverMaidAwardPrize != null) RiverMaidAwardPrize(itemId, amount); }
}
