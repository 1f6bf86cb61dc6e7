// The player's inventories by purpose, and the checks and deductions of requirements against them.
using System;
using System.Collections.Generic;

public static class InventoryHelper
{
    public const string CurrencyInventoryName = "currency";

    public static SVInventory Currency
    {
        get { return SVPlayer.Instance.GetInventory(CurrencyInventoryName); }
    }

    public static SVInventory Flags
    {
        get { return SVPlayer.Instance.GetInventory("flags"); }
    }

    public static SVInventory Doobers
    {
        get { return SVPlayer.Instance.GetInventory("doobers"); }
    }

    public static SVInventory GrantedMarketItems
    {
        get { return SVPlayer.Instance.GetInventory("grantedMarketItems"); }
    }

    public static string HardCurrency
    {
        get { return SettingOr("HardCostCurrency", "key"); }
    }

    public static string SoftCurrency
    {
        get { return SettingOr("SoftCostCurrency", "coin"); }
    }

    private static string SettingOr(string name, string fallback)
    {
        ProtoSetting setting = SVProtoDatabase.GetSetting(name);
        string value = setting == null ? null : (string)setting;
        return string.IsNullOrEmpty(value) ? fallback : value;
    }

    public static int GetFlag(string flag)
    {
        return Flags.GetCount(flag);
    }

    public static void SetFlag(string flag, int value)
    {
        Flags.SetCount(flag, value, "SetFlag");
    }

    public static void AddItem(string inventoryName, string itemId, int amount, string reason)
    {
        SVPlayer.Instance.GetInventory(inventoryName).Add(itemId, amount, reason);
    }

    public static void AddProgress(int amount)
    {
        Currency.Add("progress", amount, "progress");
    }

    public static void ResetProgress()
    {
        Currency.SetCount("progress", 0, "progress");
    }

    public static bool CheckItems(IEnumerable<KeyValuePair<string, int>> requirements, SVInventory inventory)
    {
        return GetRemainingItems(requirements, inventory).Count == 0;
    }

    // What is still missing of the requirements, by item.
    public static Dictionary<string, int> GetRemainingItems(IEnumerable<KeyValuePair<string, int>> requirements, SVInventory inventory)
    {
        Dictionary<string, int> needed = new Dictionary<string, int>();
        if (requirements == null)
        {
            return needed;
        }
        foreach (KeyValuePair<string, int> req in requirements)
        {
            int total;
            needed.TryGetValue(req.Key, out total);
            needed[req.Key] = total + req.Value;
        }
        Dictionary<string, int> missing = new Dictionary<string, int>();
        foreach (KeyValuePair<string, int> req in needed)
        {
            int have = inventory == null ? 0 : inventory.GetCount(req.Key);
            if (have < req.Value)
            {
                missing[req.Key] = req.Value - have;
            }
        }
        return missing;
    }

    // Premium currency that buys what is missing: coins at the level's coins-per-crown, items at their hard cash price.
    public static int GetRemainingItemsCost(IEnumerable<KeyValuePair<string, int>> requirements, SVInventory inventory)
    {
        int cost = 0;
        string hard = HardCurrency;
        string soft = SoftCurrency;
        foreach (KeyValuePair<string, int> missing in GetRemainingItems(requirements, inventory))
        {
            if (missing.Key == hard)
            {
                cost += missing.Value;
            }
            else if (missing.Key == soft)
            {
                ProtoLevel level = SVProtoDatabase.GetProtoLevelForLevel(SVLevelManager.CurLevel);
                int coinsPerCrown = level != null && level.coinsPerCrown > 0 ? level.coinsPerCrown : 100;
                cost += (missing.Value + coinsPerCrown - 1) / coinsPerCrown;
            }
            else
            {
                ProtoInventoryItem proto = ItemManager.Instance.GetItem(missing.Key);
                int price = proto != null && proto.hardCashPrice > 0 ? proto.hardCashPrice : 1;
                cost += missing.Value * price;
            }
        }
        return cost;
    }

    public static bool DeductRequirements(IEnumerable<KeyValuePair<string, int>> requirements, SVInventory inventory, string reason)
    {
        int cost = 0;
        return DeductRequirements(requirements, inventory, ref cost, null, reason);
    }

    // Takes the requirements, buying what is missing with premium currency; false (nothing taken) when that is short too.
    public static bool DeductRequirements(IEnumerable<KeyValuePair<string, int>> requirements, SVInventory inventory, ref int premiumCost, Dictionary<string, int> boughtItems, string reason)
    {
        if (inventory == null)
        {
            return false;
        }
        if (requirements == null)
        {
            return true;
        }
        string hard = HardCurrency;
        Dictionary<string, int> missing = GetRemainingItems(requirements, inventory);
        premiumCost = GetRemainingItemsCost(requirements, inventory);
        int hardNeeded = 0;
        foreach (KeyValuePair<string, int> req in requirements)
        {
            if (req.Key == hard)
            {
                hardNeeded += req.Value;
            }
        }
        int missingHard;
        missing.TryGetValue(hard, out missingHard);
        if (premiumCost > 0 && inventory.GetCount(hard) < hardNeeded - missingHard + premiumCost)
        {
            return false;
        }
        foreach (KeyValuePair<string, int> req in requirements)
        {
            if (req.Key != hard)
            {
                inventory.Remove(req.Key, Math.Min(req.Value, inventory.GetCount(req.Key)), reason);
            }
        }
        inventory.Remove(hard, hardNeeded - missingHard + premiumCost, reason);
        if (boughtItems != null)
        {
            foreach (KeyValuePair<string, int> item in missing)
            {
                boughtItems[item.Key] = item.Value;
            }
            if (premiumCost > 0)
            {
                boughtItems[hard] = premiumCost;
            }
        }
        return true;
    }

    // Asks the player to confirm spending amount of currency; onConfirm does the spending. Short of it: asks for more.
    public static void ConfirmCurrencyDeduction(string currency, int amount, SVInventory inventory, string reason, Action onConfirm, Action onCancel = null, bool showConfirmation = true)
    {
        if (inventory == null || inventory.GetCount(currency) < amount)
        {
            int have = inventory == null ? 0 : inventory.GetCount(currency);
            SVEngineNotifications.RaiseNeedMorePremiumCurrency(reason, "confirm_deduction", amount - have, null, true, currency);
            if (onCancel != null)
            {
                onCancel();
            }
            return;
        }
        SpendConfirmDialog dialog = showConfirmation && amount > 0 && SVUIManager.Instance != null ? SVUIManager.Instance.OpenCustomDialog<SpendConfirmDialog>() : null;
        if (dialog == null)
        {
            if (onConfirm != null)
            {
                onConfirm();
            }
            return;
        }
        dialog.Setup(string.Empty, amount + " " + currency, amount.ToString());
        dialog.SetConfirmCallback(delegate
        {
            SVUIManager.Instance.CloseDialog(dialog.gameObject);
            if (onConfirm != null)
            {
                onConfirm();
            }
        });
        dialog.SetCancelCallback(delegate
        {
            SVUIManager.Instance.CloseDialog(dialog.gameObject);
            if (onCancel != null)
            {
                onCancel();
            }
        });
    }
}
