// The storage upgrade dialog: the premium prices of the barn (costList) and silo (costList2) levels, and the upgrade.
using System.Collections.Generic;
using UnityEngine;

public class StorageUpgradeDialog : MonoBehaviour
{
    public static List<int> costList = new List<int>();
    public static List<int> costList2 = new List<int>();

    public UILabel CostLabel;

    public FarmStorageType StorageType { get; private set; }

    public void Setup(FarmStorageType type)
    {
        StorageType = type;
        if (CostLabel != null)
        {
            CostLabel.text = Cost.ToString();
        }
    }

    // The price of the next level (the last known price past the list's end).
    public int Cost
    {
        get
        {
            List<int> prices = StorageType == FarmStorageType.Silo ? costList2 : costList;
            int level = FarmStorageManager.Instance.CurrentLevel(StorageType);
            if (prices.Count == 0)
            {
                return 0;
            }
            return prices[Mathf.Clamp(level - 1, 0, prices.Count - 1)];
        }
    }

    public void Upgrade()
    {
        string currency = InventoryHelper.HardCurrency;
        int cost = Cost;
        InventoryHelper.ConfirmCurrencyDeduction(currency, cost, InventoryHelper.Currency, "StorageUpgrade", delegate
        {
            if (InventoryHelper.Currency.Remove(currency, cost, "StorageUpgrade"))
            {
                FarmStorageManager.Instance.Upgrade(StorageType);
                SVUIManager.Instance.CloseDialog(gameObject);
            }
        }, null, false);
    }
}
