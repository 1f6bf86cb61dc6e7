// One craftable item in the crafting dialog; pressing it selects the item there, and a tap crafts it once unlocked (as dropping
// it on the workshop does): its ingredients go, or the buy-out of the missing ones is offered; a full queue is shown.
using System;
using UnityEngine;

public class CraftingCell : MonoBehaviour
{
    public static event Action<bool> ShowCraftArrow;

    public UISprite Icon;
    public UILabel NameLabel;
    public UILabel CountLabel;
    public Vector3 _oldPosition;

    private CraftingDialog _dialog;

    public string ItemId { get; private set; }

    public static void RaiseShowCraftArrow(bool visible)
    {
        if (ShowCraftArrow != null)
        {
            ShowCraftArrow(visible);
        }
    }

    public void Setup(ProtoInventoryItem item, CraftingDialog dialog)
    {
        _dialog = dialog;
        ItemId = item == null ? null : item.id;
        _oldPosition = transform.localPosition;
        if (item == null)
        {
            return;
        }
        if (Icon != null)
        {
            Icon.spriteName = item.icon;
        }
        if (NameLabel != null)
        {
            NameLabel.text = item.GetItemName();
        }
        if (CountLabel != null)
        {
            CountLabel.text = InventoryHelper.Currency.GetCount(item.id).ToString();
        }
    }

    private void OnPress(bool pressed)
    {
        if (_dialog != null && ItemId != null)
        {
            _dialog.OnKindPress(pressed, ItemId);
        }
    }

    private void OnClick()
    {
        if (_dialog == null || ItemId != _dialog._selectedItem || ItemManager.Instance.GetItem(ItemId).locked())
        {
            return;
        }
        _dialog._selectedCell = this;
        if (!_dialog.CheckQueueAvailable())
        {
            _dialog.ShowQueueFullToaster();
            return;
        }
        SVGameNotifications.RaiseCraftingIngredient(_dialog.CheckAllIngredients());
    }
}
