/*
 * A build dialog for a shop that is still at level 0. SetUp shows the name and icon from the
 * current level's config. OnBuild raises the level to 1, runs the callback and closes the dialog
 * with a HUD disperse reset.
 */
using System;
using UnityEngine;

public class MarketShopBuild : MonoBehaviour
{
    private MarketShopConf shopConf;
    private MarketShopData shopData;
    private System.Action buildCallback;

    public UISprite icon;
    public UILabel lblName;

    public void SetUp(MarketShopData data, System.Action callback = null)
    {
        if (data == null)
        {
            return;
        }

        shopData = data;
        shopConf = shopData.CurShopConf;
        buildCallback = callback;
        updateMsg();
    }

    void updateMsg()
    {
        lblName.text = shopConf.name;
        UISpriteExtensions.SetSprite(icon, shopConf.icon, false);
        // Multiplies the icon's existing scale instead of setting it, so a scale of 1 becomes 1.5
        // with an iconScale of 1.5.
        icon.transform.localScale *= shopConf.iconScale;
    }

    void OnBuild()
    {
        if (shopData.curLevel.Equals(0))
        {
            shopData.curLevel++;
            if (buildCallback != null)
            {
                buildCallback();
            }

            OnClose();
        }
    }

    void OnClose()
    {
        MarketHudTween.RaiseReset(HUDTweenType.disperse);
        SVUIManager.Instance.CloseDialog(this.gameObject);
    }
}
