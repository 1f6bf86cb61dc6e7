// Offers to buy a missing crafting ingredient for premium currency; the callback buys it.
using System;
using UnityEngine;

public class CraftingBuyoutToaster : MonoBehaviour
{
    public UILabel TopLineLabel;
    public UILabel BottomLineLabel;
    public UILabel CenterLineLabel;
    public UILabel BuyButtonLabel;
    public UISprite ItemIcon;

    public Action callback;

    private bool _clicked;

    public string TopLine
    {
        get { return TopLineLabel == null ? null : TopLineLabel.text; }
        set { SetLine(TopLineLabel, value, false); }
    }

    public string BottomLine
    {
        get { return BottomLineLabel == null ? null : BottomLineLabel.text; }
        set { SetLine(BottomLineLabel, value, false); }
    }

    public string CenterLine
    {
        get { return CenterLineLabel == null ? null : CenterLineLabel.text; }
        set { SetLine(CenterLineLabel, value, true); }
    }

    public string BuyText
    {
        get { return BuyButtonLabel == null ? null : BuyButtonLabel.text; }
        set
        {
            if (BuyButtonLabel != null)
            {
                BuyButtonLabel.text = value;
            }
        }
    }

    public void SetUp(ProtoInventoryItem item)
    {
        if (ItemIcon != null && item != null)
        {
            ItemIcon.spriteName = item.icon;
        }
    }

    private void SetLine(UILabel label, string text, bool center)
    {
        if (label != null)
        {
            label.text = text;
            label.gameObject.SetActive(true);
        }
        UILabel other = center ? TopLineLabel : CenterLineLabel;
        if (other != null)
        {
            other.gameObject.SetActive(false);
        }
    }

    private void OnBuyButtonClick(GameObject sender)
    {
        if (_clicked)
        {
            return;
        }
        _clicked = true;
        if (callback != null)
        {
            callback();
        }
        SVUIManager.Instance.CloseDialog(gameObject);
    }
}
