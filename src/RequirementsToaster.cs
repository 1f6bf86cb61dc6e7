// Tells the player which item is missing and how many; its buy button runs the callback (usually a buy-through).
using System;
using UnityEngine;

public class RequirementsToaster : MonoBehaviour
{
    public UISprite ItemIcon;
    public UILabel TopLabel;
    public UILabel RightLabel;
    public UILabel AmountLabel;

    private Action _callback;
    private bool _clicked;

    public string ItemId { get; private set; }
    public int Requirement { get; private set; }

    public void Setup(string itemId, int requirement, string top, string right, Action callback)
    {
        ItemId = itemId;
        Requirement = requirement;
        _callback = callback;
        ProtoInventoryItem item = ItemManager.Instance.GetItem(itemId);
        if (ItemIcon != null && item != null)
        {
            ItemIcon.spriteName = item.icon;
        }
        if (TopLabel != null)
        {
            TopLabel.text = top;
        }
        if (RightLabel != null)
        {
            RightLabel.text = right;
        }
        if (AmountLabel != null)
        {
            AmountLabel.text = InventoryHelper.Currency.GetCount(itemId) + "/" + requirement;
        }
    }

    private void OnBuyButtonClick(GameObject sender)
    {
        if (_clicked)
        {
            return;
        }
        _clicked = true;
        if (_callback != null)
        {
            _callback();
        }
        SVUIManager.Instance.CloseDialog(gameObject);
    }
}
