// Shows an item's icon, name and description; with a buy-through price, its buy button runs the buy callback.
using System;
using UnityEngine;

public class ShowItemsDetailDialog : MonoBehaviour
{
    public UISprite Icon;
    public UILabel NameLabel;
    public UILabel DescriptionLabel;
    public UILabel PriceLabel;
    public GameObject BuyButton;

    private Action _onBuy;

    public string ItemId { get; private set; }

    public void Setup(string itemId, string icon, string itemName, string description, bool showBuy, int price, Action onBuy)
    {
        ItemId = itemId;
        _onBuy = onBuy;
        if (Icon != null)
        {
            Icon.spriteName = icon;
        }
        if (NameLabel != null)
        {
            NameLabel.text = itemName;
        }
        if (DescriptionLabel != null)
        {
            DescriptionLabel.text = description;
        }
        if (PriceLabel != null)
        {
            PriceLabel.text = price.ToString();
        }
        if (BuyButton != null)
        {
            BuyButton.SetActive(showBuy);
        }
    }

    private void OnBuyButtonClick()
    {
        Action onBuy = _onBuy;
        _onBuy = null;
        SVUIManager.Instance.CloseDialog(gameObject);
        if (onBuy != null)
        {
            onBuy();
        }
    }
}
