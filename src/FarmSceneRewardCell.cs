// One possible reward of a farm scene: the item, its amount, and a luck meter of how likely it drops.
using UnityEngine;

public class FarmSceneRewardCell : MonoBehaviour
{
    public UISprite Icon;
    public UILabel AmountLabel;
    public UISlider LuckMeter;
    public UISprite LuckColor;
    public ParticleSystem SparkleEffect;
    public bool DisableTooltip;
    public string Rarity;

    private int _amount;

    public ProtoInventoryItem Item { get; private set; }

    public int Amount
    {
        get { return _amount; }
        set
        {
            _amount = value;
            if (AmountLabel != null)
            {
                AmountLabel.text = value > 0 ? "x" + value : string.Empty;
            }
        }
    }

    public void Setup(ProtoInventoryItem item, int amount)
    {
        Item = item;
        Amount = amount;
        if (Icon != null && item != null)
        {
            Icon.spriteName = item.icon;
        }
    }
}
