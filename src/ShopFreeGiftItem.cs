using System;
using UnityEngine;

// A free gift of the shop: its title, icon and contents; it can be taken once every `duration` seconds
// (once a day when no duration is set).
public class ShopFreeGiftItem : MonoBehaviour
{
    public UILabel titleLabel;
    public UISprite iconSprite;
    public UILabel itemsLabel;
    public GameObject claimButton;
    public UILabel waitLabel;

    private StoreCurrency gift;

    string LastClaimKey
    {
        get { return "ShopFreeGift_" + gift.id; }
    }

    long Cooldown
    {
        get { return gift.duration > 0 ? gift.duration : 24 * 3600; }
    }

    long SecondsLeft
    {
        get
        {
            long last = long.Parse(PlayerPrefs.GetString(LastClaimKey, "0"));
            return Math.Max(0, last + Cooldown - SVTime.CurrentUnix());
        }
    }

    public void setUp(StoreCurrency currency)
    {
        gift = currency;
        if (titleLabel != null)
        {
            titleLabel.text = currency.title;
        }
        if (iconSprite != null)
        {
            iconSprite.spriteName = currency.icon;
        }
        if (itemsLabel != null && currency.items != null)
        {
            string text = string.Empty;
            foreach (StoreCurrency.Item item in currency.items)
            {
                text += (text.Length > 0 ? " " : string.Empty) + item.key + "x" + item.amount;
            }
            itemsLabel.text = text;
        }
        Refresh();
    }

    void Update()
    {
        if (gift != null && waitLabel != null && SecondsLeft > 0)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        long left = SecondsLeft;
        if (claimButton != null)
        {
            claimButton.SetActive(left <= 0);
        }
        if (waitLabel != null)
        {
            waitLabel.gameObject.SetActive(left > 0);
            waitLabel.text = CYRINO.Dravalin.ZLocalization.LocaleFormatter.formatDuration((int)left, true, true);
        }
    }

    // Takes the gift: its items go to the inventory and the wait starts again.
    void OnClaimClick()
    {
        if (gift == null || SecondsLeft > 0)
        {
            return;
        }
        if (gift.items != null)
        {
            foreach (StoreCurrency.Item item in gift.items)
            {
                InventoryHelper.Currency.Add(item.key, item.amount, "ShopFreeGift", false);
            }
        }
        PlayerPrefs.SetString(LastClaimKey, SVTime.CurrentUnix().ToString());
        PlayerPrefs.Save();
        SVGameManager.Instance.SaveUserBlob(true);
        Refresh();
    }
}
