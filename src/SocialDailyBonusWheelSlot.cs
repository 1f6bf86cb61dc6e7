using UnityEngine;

// One slot of the daily bonus wheel: the prize's icon and amount.
public class SocialDailyBonusWheelSlot : MonoBehaviour
{
    public UISprite Icon;
    public UILabel AmountLabel;
    public PrizeWheelReward Reward;

    public void SetItemIcon(PrizeWheelReward reward)
    {
        Reward = reward;
        if (Icon != null)
        {
            Icon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(reward.icon);
            Icon.spriteName = reward.icon;
        }
        if (AmountLabel != null)
        {
            AmountLabel.text = "x" + reward.amount;
        }
    }
}
