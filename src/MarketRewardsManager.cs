/*
 * Opens the earn-rewards dialog from a single item, a list of items, a key with an amount, or a
 * ready-made reward list. Each overload turns its input into a MarketReward list with the flag set
 * to false, opens EarnRewardsDialog, and passes the list and markethudReset to the EarnRewards
 * component when one is present. A null or empty item input opens no dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketRewardsManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so callers reach the most recently awakened instance.
    /// </summary>
    public static MarketRewardsManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public SVDialog EarnRewardsDialog;

    public void ShowRewards(Currency.Item item, bool markethudReset = false)
    {
        List<MarketReward> itemL = new List<MarketReward>();
        // A null item creates no dialog.
        if (item != null)
        {
            itemL.Add(new MarketReward(item.key, item.amount, false));
            GameObject instanceObj = SVUIManager.Instance.OpenDialog(EarnRewardsDialog);
            EarnRewards earnRewards = instanceObj.GetComponent<EarnRewards>();
            if (earnRewards != null)
            {
                earnRewards.Init(itemL, markethudReset);
            }
        }
    }

    public void ShowRewards(List<Currency.Item> items, bool markethudReset = false)
    {
        List<MarketReward> itemL = new List<MarketReward>();
        if (items != null && items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                itemL.Add(new MarketReward(items[i].key, items[i].amount, false));
            }
            GameObject instanceObj = SVUIManager.Instance.OpenDialog(EarnRewardsDialog);
            EarnRewards earnRewards = instanceObj.GetComponent<EarnRewards>();
            if (earnRewards != null)
            {
                earnRewards.Init(itemL, markethudReset);
            }
        }
    }
      
    /// <summary>
    /// Unlike the other overloads, this one has no empty check and opens the dialog for any key and
    /// amount.
    /// </summary>
    public void ShowRewards(string item, int amount, bool markethudReset = false)
    {
        List<MarketReward> itemL = new List<MarketReward>();
        itemL.Add(new MarketReward(item, amount, false));
        GameObject instanceObj = SVUIManager.Instance.OpenDialog(EarnRewardsDialog);
        EarnRewards earnRewards = instanceObj.GetComponent<EarnRewards>();
        if (earnRewards != null)
        {
            earnRewards.Init(itemL, markethudReset);
        }
    }

    public void ShowRewards(List<MarketReward> items, bool markethudReset = false)
    {
        if (items != null && items.Count > 0)
        {
            GameObject instanceObj = SVUIManager.Instance.OpenDialog(EarnRewardsDialog);
            EarnRewards earnRewards = instanceObj.GetComponent<EarnRewards>();
            if (earnRewards != null)
            {
                earnRewards.Init(items, markethudReset);
            }
        }
    }
}
