/*
 * Widget references for one upgrade card, which MarketUpgradepanel.Show fills for the current or
 * next shelf level.
 */
using UnityEngine;

public class MarketUpgradeItem:MonoBehaviour
{
    public GameObject unLevelParent;
    public GameObject upLevelParent;

    public UISprite unLevelIcon;
    public UISprite upLevelIcon;

    public UILabel levelLabel;
    public UILabel restockNumLabel;

    public UILabel shelfNameLabel;

    void Start()
    {

    }


}
