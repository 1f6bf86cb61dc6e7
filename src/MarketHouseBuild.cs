/*
 * Build dialog for a house: SetUp stores the house data and callback, and OnBuild raises the level
 * from 0 to 1, runs the callback and closes the dialog, resetting the HUD tween.
 */
using System;
using UnityEngine;

public class MarketHouseBuild : MonoBehaviour
{
    private MarketHouseConf houseConf;
    private MarketHouseData houseData;
    private Action buildCallback;

    public void SetUp(MarketHouseData data, Action action = null)
    {
        if (data == null)
            return;

        this.houseData = data;
        this.houseConf = houseData.CurHouseConf;
        this.buildCallback = action;
    }

    private void OnBuild()
    {
        // Only an unbuilt house (level 0) is built; at any other level the click does nothing and
        // the dialog stays open.
        if (houseData.level.Equals(0))
        {
            this.houseData.level++;
            if (this.buildCallback != null)
            {
                this.buildCallback();
            }
            this.OnClose();
        }
    }

    private void OnClose()
    {
        MarketHudTween.RaiseReset(HUDTweenType.disperse);
        SVUIManager.Instance.CloseDialog(gameObject);
    }
}
