using System.Collections.Generic;
using UnityEngine;

// The "you earned" dialog of the market: grants the rewards it is given and lists them.
public class EarnRewards : MonoBehaviour
{
    public List<MarketReward> rewards = new List<MarketReward>();
    private bool resetHud;

    public void Init(List<MarketReward> items, bool markethudReset)
    {
        rewards = new List<MarketReward>(items);
        resetHud = markethudReset;
        foreach (MarketReward reward in rewards)
        {
            Grant(reward);
        }
        SVGameManager.Instance.SaveUserBlob(true, false);
    }

    static void Grant(MarketReward reward)
    {
        if (reward.granted || string.IsNullOrEmpty(reward.itemId) || reward.amount <= 0)
        {
            return;
        }
        reward.granted = true;
        if (reward.itemId.StartsWith("userIcon_"))
        {
            UserIcon icon = MarketConfManager.instance.GetUserIcon(System.Convert.ToInt32(reward.itemId.Substring("userIcon_".Length)));
            if (icon != null && !icon.unlock)
            {
                icon.unlock = true;
                icon.redPointTip = true;
                MarketIconManager.RaiseUnlockIcon(icon);
            }
            return;
        }
        InventoryHelper.Currency.Add(reward.itemId, reward.amount, "MarketReward", false);
    }

    void OnDisable()
    {
        if (resetHud)
        {
            resetHud = false;
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
    }
}
