/*
 * Star NPC panel. Awake clones the hidden template cell once for each configured star NPC under
 * the template's parent, and moves the incoming-NPC HUD element and the FTUE background to the
 * StarPlayer layer. OnDestroy moves them back to MarketHud and puts any FTUE notification dialog
 * on the UI layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarketStarNpcPanel : MonoBehaviour {

    public static MarketStarNpcPanel instance;

    public GameObject cellPrefab;
    public GameObject bg;
    public Camera starCamera;

    public void Awake()
    {
        GMGSDKAssist.ShowCommonDomobVideo(8);

        // The template stays hidden; AddCell activates each clone.
        cellPrefab.SetActive(false);
        MarketHud.SetCurHudCamera(GetComponent<SVDialog>());
        Init();
        instance = this;
    }

    private void Init()
    {
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        Dictionary<int, MarketStarNpcConf>.ValueCollection starNpcs = MarketConfManager.instance.marketStarNpcs.Values;
        foreach (var e in starNpcs)
        {
            AddCell(e);
        }

        MarketHud.Instance.SetStarNpcIncommingLayer("StarPlayer");
        UIRoot.instance.ftueBg.layer = LayerMask.NameToLayer("StarPlayer");
    }


    private void AddCell(MarketStarNpcConf item) {
        MarketStarNpcPanelCell cell = Instantiate(cellPrefab).GetComponent<MarketStarNpcPanelCell>();
        cell.transform.parent = cellPrefab.transform.parent;
        cell.transform.localScale = Vector3.one;
        cell.gameObject.SetActive(true);
        cell.Setup(item);
    }

    public void OnDestroy() {
        MarketHud.Instance.SetStarNpcIncommingLayer("MarketHud");

        UIRoot.instance.ftueBg.layer = LayerMask.NameToLayer("MarketHud");
        if(MarketFTUENotifDialog._instance != null) NGUITools.SetLayer(MarketFTUENotifDialog._instance.gameObject, LayerMask.NameToLayer("UI"));
    }

	void OnClose()
	{
		SVUIManager.Instance.CloseDialog(this.gameObject, false, false);
	}

    public void OnDisable()
    {

        // The disperse tween is reset only when no dialog is queued and the HUD is not in visit
        // mode.
        if (!DialogManager.Instance.AnyQueuedDialogs() && !MarketHud.isVisitMode)
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
    }


}
