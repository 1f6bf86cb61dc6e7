// An ingredient a crafting recipe needs: the amount the player has against the amount needed.
using UnityEngine;

public class CraftingRequirementCell : MonoBehaviour
{
    public UISprite Icon;
    public UILabel CountLabel;

    private ProtoInventoryItem _item;
    private int _required;

    public int LastAmount { get; private set; }

    public CraftingDialog Dialog { get; private set; }

    // What the player has of the ingredient now.
    public int Amount
    {
        get { return _item == null ? 0 : InventoryHelper.Currency.GetCount(_item.id); }
    }

    public void Setup(ProtoInventoryItem item, int required, int lastAmount, CraftingDialog dialog)
    {
        _item = item;
        _required = required;
        LastAmount = lastAmount;
        Dialog = dialog;
        if (Icon != null && item != null)
        {
            Icon.spriteName = item.icon;
        }
        if (CountLabel != null)
        {
            CountLabel.text = Amount + "/" + required;
        }
    }
}
