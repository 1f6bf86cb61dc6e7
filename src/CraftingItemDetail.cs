// The pop-up with a craftable item's name, description and making time, placed beside its cell.
using UnityEngine;

public class CraftingItemDetail : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel DescriptionLabel;
    public UILabel TimeLabel;
    public Vector2 _offsetToAnchor;

    public ProtoInventoryItem Item { get; private set; }

    public void Setup(ProtoInventoryItem item)
    {
        Item = item;
        if (item == null)
        {
            return;
        }
        if (NameLabel != null)
        {
            NameLabel.text = item.GetItemName();
        }
        if (DescriptionLabel != null)
        {
            DescriptionLabel.text = item.GetItemDescription();
        }
        if (TimeLabel != null)
        {
            TimeLabel.text = SVTime.SecondsAsFormattedString(item.creationTimeSeconds, 2, "dhms%");
        }
    }
}
