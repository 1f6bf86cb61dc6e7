/*
 * Tabbed welfare dialog. Awake sets the static instance, and Start tweens the HUD away and shows
 * tab 3 only when the robot system is unlocked. Init and SetTab select a tab by its index in
 * arrTabs. On destroy it runs DestoryAction if it is set, and otherwise resets the HUD tween when
 * no dialogs are queued.
 */
using UnityEngine;
using System.Linq;
using System;

public class WelfareDialog : MonoBehaviour {

    public static WelfareDialog instance;

    public GameObject[] arrTabs;

    public EnumTabType defaultTab;

    public Action DestoryAction;

    public void Awake() {
        instance = this;
    }

	public void Start() {
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        if (!MarketConst.RobotSysUnlock)
        {
            arrTabs[3].SetActive(false);
        }
	    else
	    {
            arrTabs[3].SetActive(true);
        }

	}
	
    public void OnDestroy() {
        if( DestoryAction!=null )
            DestoryAction();
        else if( DialogManager.Instance!=null && !DialogManager.Instance.AnyQueuedDialogs() )
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
    }

    void OnClose()
    {
        SVUIManager.Instance.CloseDialog(this.gameObject);
    }

    public void SetTab(EnumTabType type)
    {
        arrTabs[(int)type].GetComponent<RalmeBex.TabSelect>().Select();
    }


    public void Init()
    {
        // Picks a tab from the purchase state of two gifts. If neither is bought, the tab is
        // random, 1 or 2, because Range's upper bound is exclusive. If only Xinshou is bought, tab
        // 1 is chosen; if only Chengzhang is bought, tab 2; if both are bought, tab 0.
        if (!WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Chengzhang) || !WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Xinshou))
        {
            if (!WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Chengzhang) && !WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Xinshou))
            {
                EnumTabType type = (EnumTabType)UnityEngine.Random.Range(1, 3);
                arrTabs[(int)type].GetComponent<RalmeBex.TabSelect>().Select();
            }
            else if (!WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Chengzhang))
            {
                arrTabs[1].GetComponent<RalmeBex.TabSelect>().Select();
            }
            else
            {
                arrTabs[2].GetComponent<RalmeBex.TabSelect>().Select();
            }
        }
        else
        {
            arrTabs[0].GetComponent<RalmeBex.TabSelect>().Select();
        }
    }
}
