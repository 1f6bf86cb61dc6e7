/*
 * Shows the storehouse's current and next storage capacity with the price of the next level, and
 * buys that level. Start fills the labels through Init and disperses the market HUD; OnDestroy
 * restores the HUD only when no other dialog is still open. OnClickExpand checks and spends the
 * unlock currency, raises the storage level, requests the dialog's close, hooks a success toaster
 * onto the dialog's close delegate and saves the user data.
 */
using UnityEngine;

public class StoreHouseExpandPanel : MonoBehaviour
{
    public UILabel anountText;
    public UILabel nextAmountText;
    public UILabel unlockItemCount;

    public UISprite unlockItemSprite;

    public UILabel LvText;
    public UILabel NextLvText;

    public GameObject MaxTip ;
    public GameObject ExpandTip ;

    public void Start()
    {
        Init();
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
    }

    public void OnDestroy()
    {
        if (!SVUIManager.Instance.AnyOpenDialogs())
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
    }

    public void OnClickExpand()
    {
        // The config for storageLevel + 1 supplies the price of the next level: its unlockItem
        // names the currency and unlockCount the amount.
        StoreHouseManager.StorageConfig lastConfig = StoreHouseManager.GetStorageConfigForLevel(StoreHouseManager.storageLevel + 1);
        if (InventoryHelper.Currency.GetCount(lastConfig.unlockItem) < lastConfig.unlockCount)
        {
            // When the player is short, only the need-more-currency notification is raised; no
            // currency is removed and the level stays unchanged.
            SVEngineNotifications.RaiseNeedMorePremiumCurrency("StoreHouseExpand", "StoreHouseExpand", lastConfig.unlockCount, null, false, lastConfig.unlockItem);
            return;
        }
        InventoryHelper.Currency.Remove(lastConfig.unlockItem, lastConfig.unlockCount);
        StoreHouseManager.StorageLevelAdd();
        OnClickCancel();
        SVDialog dialog = gameObject.GetComponent<SVDialog>();
        dialog.CloseDelegate += delegate
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("StockExpandSuccess"), 1.5f);
        };
        SVGameManager.Instance.SaveUserBlob(true);
    }

    public void OnClickCancel()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    public void Init()
    {
        bool isMax = StoreHouseManager.isMaxLevel;

        if (LvText != null)
            LvText.text = (StoreHouseManager.storageLevel + 1).ToString();
        if (NextLvText != null)
            NextLvText.text = (StoreHouseManager.storageLevel + 2).ToString();
        if (isMax)
        {
            MaxTip.SetActive(true);
            ExpandTip.SetActive(false);
        }
        else
        {
            MaxTip.SetActive(false);
            ExpandTip.SetActive(true);
            // The config returned for -1 fills the current-amount label, while the storageLevel +
            // 1 config fills the next amount and the price.
            StoreHouseManager.StorageConfig lastConfig = StoreHouseManager.GetStorageConfigForLevel(-1);
            StoreHouseManager.StorageConfig curconfig = StoreHouseManager.GetStorageConfigForLevel(StoreHouseManager.storageLevel + 1);
            anountText.text = lastConfig.storage.ToString();
            nextAmountText.text = curconfig.storage.ToString();
            // The unlock item's id doubles as the sprite name for its icon.
            unlockItemSprite.spriteName = curconfig.unlockItem;
            unlockItemCount.text = curconfig.unlockCount.ToString();
        }
    }
}
