/*
 * Upgrade dialog for a house: SetUp stores the current and next configs and fills the two
 * population labels, and OnUpGrade raises the level by one, runs the callback and closes the
 * dialog, resetting the HUD tween.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable so each column's label can be assigned in the inspector.
/// </summary>
[Serializable]
public class HouseUpgradeInfo
{
    public UILabel lblPopulation;
}

public class MarketHouseUpGrade : MonoBehaviour
{
    private MarketHouseData houseData;
    private MarketHouseConf houseConf;
    private MarketHouseConf nextHouseConf;
    private Action upgradeCallback;

    public HouseUpgradeInfo CurrentInfo;
    public HouseUpgradeInfo NextInfo;

    public void SetUp(MarketHouseData data, Action callback = null)
    {
        if (data == null)
            return;

        this.houseData = data;
        this.houseConf = houseData.CurHouseConf;
        this.nextHouseConf = houseData.NextHouseConf;
        this.upgradeCallback = callback;

        updateMsg();
    }

    void updateMsg()
    {
        // Both configs must exist; otherwise the labels keep their previous text.
        if (this.houseConf != null
            && this.nextHouseConf != null)
        {
            CurrentInfo.lblPopulation.text = string.Format("人口：+{0}", this.houseConf.population);
            NextInfo.lblPopulation.text = string.Format("人口：+{0}", this.nextHouseConf.population);
        }
    }

    private void OnUpGrade()
    {
        // The level is raised before the callback runs, so the callback sees the new level.
        this.houseData.level++;
        if (this.upgradeCallback != null)
        {
            this.upgradeCallback();
        }
        this.OnClose();
    }

    private void OnClose()
    {
        MarketHudTween.RaiseReset(HUDTweenType.disperse);
        SVUIManager.Instance.CloseDialog(gameObject);
    }
}
