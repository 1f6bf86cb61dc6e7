// Tells the player about the order board bonus of their level and its reward.
using UnityEngine;

public class OrderboardBonusToaster : MonoBehaviour
{
    public UILabel MessageLabel;

    public ProtoOrderboardBonus Bonus { get; private set; }

    public void Setup(ProtoOrderboardBonus bonus)
    {
        Bonus = bonus;
        if (MessageLabel != null && bonus != null)
        {
            MessageLabel.text = bonus.numberofFills + " / " + bonus.totalXP;
        }
    }
}
