// One way to get an item, in the item info dialog: its icon, and how many the player has of the amount needed.
using UnityEngine;

public class RequirementsCell : MonoBehaviour
{
    public UISprite Icon;
    public UILabel CountLabel;

    public ProtoInventoryItem Item { get; private set; }
    public int Required { get; private set; }

    public void Setup(ProtoInventoryItem item, int required)
    {
        Item = item;
        Required = required;
        if (Icon != null && item != null)
        {
            Icon.spriteName = item.icon;
        }
        if (CountLabel != null && item != null)
        {
            int have = InventoryHelper.Currency.GetCount(item.id);
            CountLabel.text = required > 0 ? have + "/" + required : have.ToString();
        }
    }
}
