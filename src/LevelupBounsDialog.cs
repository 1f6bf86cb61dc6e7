// The level-up bonus card dialog: draws one reward of the card class by the rewards' rates and grants it.
using System.Collections.Generic;
using UnityEngine;

public class LevelupBounsDialog : MonoBehaviour
{
    public static Dictionary<int, List<LevelUpRewardItem>> LevelupCardContentList = new Dictionary<int, List<LevelUpRewardItem>>();

    public UILabel RewardLabel;

    public LevelUpRewardItem Drawn { get; private set; }

    public static LevelUpRewardItem Draw(int rewardClass)
    {
        List<LevelUpRewardItem> items;
        if (!LevelupCardContentList.TryGetValue(rewardClass, out items) || items.Count == 0)
        {
            return null;
        }
        int total = 0;
        foreach (LevelUpRewardItem item in items)
        {
            total += Mathf.Max(0, item.rewardItemRate);
        }
        int roll = Random.Range(0, Mathf.Max(1, total));
        foreach (LevelUpRewardItem item in items)
        {
            roll -= Mathf.Max(0, item.rewardItemRate);
            if (roll < 0)
            {
                return item;
            }
        }
        return items[items.Count - 1];
    }

    public void Setup(int rewardClass)
    {
        Drawn = Draw(rewardClass);
        if (Drawn == null)
        {
            return;
        }
        InventoryHelper.Currency.Add(Drawn.rewardItemKey, Drawn.rewardItemCount, "LevelUpBonus");
        if (RewardLabel != null)
        {
            RewardLabel.text = "x" + Drawn.rewardItemCount;
        }
    }
}
