// The engine's event hub: every Raise* method hands its event to every handler registered.
using System;
using UnityEngine;

public class SVEngineNotifications
{
    public delegate void ResourceChangedHandler(string inventoryName, string itemName, int amount, int delta, bool allowMaxOverflow = false);
    public delegate void QuestEventHandler(string questId, SVQuestEventType eventType);
    public delegate void ButtonActionHandler(SVButtonAction button);
    public delegate void EntityDidLoadHandler(GameObject go);
    public delegate void PanelSnappedHandler(GameObject panel, GameObject page);
    public delegate void SellItemHandler(string itemId, int amount);
    public delegate void InventoryCurrencyChangedHandler(string reason, string currency, int amount);
    public delegate void NeedMorePremiumCurrencyHandler(string source, string action, int amount, Action callback, bool showDialog, string currency);

    public static event Action GameWillLoad;
    public static event Action GameDidLoad;
    public static event Action MissingEntityDuringLoad;
    public static event Action AlertManagerUpdate;
    public static event Action<string, string> AlertAdd;
    public static event Action<bool> UIFrozen;
    public static event Action<string> UICloseDialog;
    public static event Action<bool> FriendsDataUpdated;
    public static event Action<string, string> FastFinish;
    public static event Action<bool> GiftState;
    public static event Action<string> PlayerSuitClothChangEvent;
    public static event Action ViewChristmasTree;
    public static event Action ViewChristmasSnow;
    public static event Func<bool> EnteredSuperMarket;
    public static event Action OpenGameCenter;
    public static event Action ArtSwap;
    public static event Action<bool> PurchaseEnabled;
    public static event Action<bool> StorePanel;
    public static event Action<string> Sound;
    public static event Action<string, int> PremiumCurrencyPurchased;
    public static event ResourceChangedHandler ResourceChanged;
    public static event QuestEventHandler QuestEvent;
    public static event ButtonActionHandler ButtonAction;
    public static event EntityDidLoadHandler EntityDidLoad;
    public static event PanelSnappedHandler PanelSnapped;
    public static event SellItemHandler SellItem;
    public static event InventoryCurrencyChangedHandler InventoryCurrencyChangedEvent;
    public static event NeedMorePremiumCurrencyHandler NeedMorePremiumCurrency;

    // Last states told through the hub, for whoever asks later.
    public static bool IsUIFrozen;
    public static bool IsInSuperMarket;
    public static bool IsPurchaseEnabled = true;
    public static bool IsStorePanelOpen;

    public static void RaiseGameWillLoad() { if (GameWillLoad != null) GameWillLoad(); }
    public static void RaiseGameDidLoad() { if (GameDidLoad != null) GameDidLoad(); }
    public static void RaiseMissingEntityDuringLoad() { if (MissingEntityDuringLoad != null) MissingEntityDuringLoad(); }
    public static void RaiseAlertManagerUpdate() { if (AlertManagerUpdate != null) AlertManagerUpdate(); }
    public static void RaiseAlertAdd(string id, string category) { if (AlertAdd != null) AlertAdd(id, category); }
    public static void RaiseUICloseDialog(string dialogId) { if (UICloseDialog != null) UICloseDialog(dialogId); }
    public static void RaiseFriendsDataUpdated(bool error) { if (FriendsDataUpdated != null) FriendsDataUpdated(error); }
    public static void RaiseFastFinish(string itemId, string finishCurrency) { if (FastFinish != null) FastFinish(itemId, finishCurrency); }
    public static void RaiseViewChristmasTree() { if (ViewChristmasTree != null) ViewChristmasTree(); }
    public static void RaiseViewChristmasSnow() { if (ViewChristmasSnow != null) ViewChristmasSnow(); }
    public static void RaiseOpenGameCenter() { if (OpenGameCenter != null) OpenGameCenter(); }
    public static void RaiseArtSwap() { if (ArtSwap != null) ArtSwap(); }
    public static void RaiseSound(string soundId) { if (Sound != null) Sound(soundId); }
    public static void RaiseGiftState(bool open) { if (GiftState != null) GiftState(open); }
    public static void RaisePlayerSuitClothChangEvent(string suit) { if (PlayerSuitClothChangEvent != null) PlayerSuitClothChangEvent(suit); }
    public static void RaisePremiumCurrencyPurchased(string currencyId, int amount) { if (PremiumCurrencyPurchased != null) PremiumCurrencyPurchased(currencyId, amount); }
    public static void RaiseQuestEvent(string questId, SVQuestEventType eventType) { if (QuestEvent != null) QuestEvent(questId, eventType); }
    public static void RaiseButtonAction(SVButtonAction button) { if (ButtonAction != null) ButtonAction(button); }
    public static void RaiseEntityDidLoad(GameObject go) { if (EntityDidLoad != null) EntityDidLoad(go); }
    public static void RaisePanelSnapped(GameObject panel, GameObject page) { if (PanelSnapped != null) PanelSnapped(panel, page); }
    public static void RaiseSellItem(string itemId, int amount) { if (SellItem != null) SellItem(itemId, amount); }

    public static void RaiseUIFrozen(bool frozen)
    {
        IsUIFrozen = frozen;
        if (UIFrozen != null) UIFrozen(frozen);
    }

    public static void RaiseStorePanel(bool open)
    {
        IsStorePanelOpen = open;
        if (StorePanel != null) StorePanel(open);
    }

    public static void RaiseEnablePurchase()
    {
        IsPurchaseEnabled = true;
        if (PurchaseEnabled != null) PurchaseEnabled(true);
    }

    public static void RaiseDiablePurchase()
    {
        IsPurchaseEnabled = false;
        if (PurchaseEnabled != null) PurchaseEnabled(false);
    }

    // The super market tells whether it is shown; its listeners answer whether they are inside it.
    public static bool RaiseEnterSuperMarket(bool entered)
    {
        IsInSuperMarket = entered;
        bool inside = entered;
        if (EnteredSuperMarket != null)
        {
            foreach (Func<bool> handler in EnteredSuperMarket.GetInvocationList())
            {
                inside |= handler();
            }
        }
        return inside;
    }

    public static void RaiseResourceChanged(string inventoryName, string itemName, int amount, int delta, bool allowMaxOverflow = false)
    {
        if (ResourceChanged != null) ResourceChanged(inventoryName, itemName, amount, delta, allowMaxOverflow);
    }

    public static void RaiseInventoryCurrencyChanged(string reason, string currency, int amount)
    {
        if (InventoryCurrencyChangedEvent != null) InventoryCurrencyChangedEvent(reason, currency, amount);
    }

    // Asks for more premium currency (the market HUD opens the store on its tab; callback runs as it opens).
    public static void RaiseNeedMorePremiumCurrency(string source, string action, int amount = 0, Action callback = null, bool showDialog = true, string currency = "key")
    {
        if (NeedMorePremiumCurrency != null) NeedMorePremiumCurrency(source, action, amount, callback, showDialog, currency);
    }
}
