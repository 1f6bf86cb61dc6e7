/*
 * Displays one gift item as a cell, showing its amount as "x5" and its icon, with the atlas looked
 * up from the sprite name.
 */
using UnityEngine;

public class WelfareHorizoncell : MonoBehaviour {

    public UILabel count_label;
    public UISprite icon;

    WelfareGift.GiftItem _giftItem;
    
    public void SetUp(WelfareGift.GiftItem giftItem)
    {
        _giftItem = giftItem;
        UpdateMessage();
    }

    #region NewWelfareScene events
    
    void UpdateMessage()
    {
        count_label.text = string.Format("x{0}", _giftItem.amount);
        icon.spriteName = _giftItem.Icon;
        icon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(_giftItem.Icon);
    }
    #endregion
}
