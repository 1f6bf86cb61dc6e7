// The order board bonus bar: how many orders of the bonus are filled (kept in the player's flags).
using UnityEngine;

public class OrderboardProgressBar : MonoBehaviour
{
    public UISlider Slider;
    public UILabel ProgressLabel;
    public GameObject LockedGroup;

    public ProtoOrderboardBonus Bonus { get; private set; }
    public MerchantMangerComponent Merchant { get; private set; }

    public static string FillsFlag(ProtoOrderboardBonus bonus)
    {
        return "orderboardBonusFills_" + bonus.id;
    }

    public void Setup(ProtoOrderboardBonus bonus, MerchantMangerComponent merchant, bool showAsLocked)
    {
        Bonus = bonus;
        Merchant = merchant;
        int fills = InventoryHelper.GetFlag(FillsFlag(bonus));
        int needed = Mathf.Max(1, bonus.numberofFills);
        if (Slider != null)
        {
            Slider.sliderValue = Mathf.Clamp01(fills / (float)needed);
        }
        if (ProgressLabel != null)
        {
            ProgressLabel.text = Mathf.Min(fills, needed) + "/" + needed;
        }
        if (LockedGroup != null)
        {
            LockedGroup.SetActive(showAsLocked);
        }
    }
}
