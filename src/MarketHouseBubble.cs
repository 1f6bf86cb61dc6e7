/*
 * Shows a tappable reward bubble over a house, with a bounce animation that plays once after a
 * random 0–3 s delay and repeats every 5–7 s. A click outside decoration edit mode asks the owning
 * MarketHouseControl for its accrued output. It then flies a doober for the first reward item that
 * adds the praise when it arrives, and counts that praise toward the daily mission. Finally it
 * runs the init callback and destroys the bubble at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarketHouseBubble : MonoBehaviour
{
    private string animName = "HouseBubble";
    private MarketHouseControl parent;
    private MarketHouseData data;
    private Action onclickCallback;

    public UISprite icon;
    public Animation anim;
    public Transform OverrideFlyFromPos;

    private void Start()
    {
        StartCoroutine(BubbleAnimDelay());
    }

    public void init(MarketHouseControl parent, MarketHouseData houseData, Action callback)
    {
        this.parent = parent;
        this.data = houseData;
        this.onclickCallback = callback;

        updateMsg();
    }

    private void updateMsg()
    {
    }

    private void OnClick()
    {
        if (SuperMarket.Instance.curDecorateMode == DecorationMode.Edit)
            return;
        ShowAward();
    }

    private void ShowAward()
    {
        // Only reward[0] is read; GethouseOutput returns at most one item.
        var reward = this.parent.GethouseOutput();
        if (reward != null && reward.Count > 0)
        {
            Vector3 point = Vector3.zero;
            if (OverrideFlyFromPos != null)
                point = OverrideFlyFromPos.position;
            // The praise is added when the doober arrives, not at click time.
            Action callback = () => { SuperMarketMgr.AddPrise(reward[0].amount, true); };
            DooberReward(MarketResourceType.PRISE, transform, "market_prise",
                reward[0].amount, 1, 0, callback);

            //好评度数量统计，用于成就系统统计
            var missionData = RandomMissionManager.instance.dailyMissionDatas.Find(v => v.missionType == (int)RandomMissionType.进账好评度);
            if (missionData != null)
                missionData.completeNum += reward[0].amount;
        }
        if (this.onclickCallback != null)
        {
            this.onclickCallback();
        }

        // The bubble is removed within the same click, after the callback has let the house
        // restart its production timing.
        DestroyImmediate(this.gameObject);
    }

    public void DooberReward(MarketResourceType resorceType, Transform startPoint, string item,
        int amount, int doorAmount = 1, int index = 0, System.Action reachCallback = null)
    {
        GameObject go = SVUIManager.Instance.CreateMyDoober(item, amount,
            new Vector3(startPoint.position.x, startPoint.position.y, 0), 0, false, doorAmount, index);
        MyDoober doober = go.GetComponent<MyDoober>();
        doober.pauseTime = 0;
        doober.sourceTran = startPoint;
        doober.enableDooberSize = true;
        // The doober doesn't add to inventory, so the amount is granted only through
        // reachCallback.
        doober.addInventory = false;
        doober.grantImmediately = false;
        doober.ReachOutCallback = reachCallback;
        doober.sysLanguage = LanguageMgr.Instance.CurLanguageType;
    }

    private IEnumerator BubbleAnimDelay()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 3.0f));
        anim.CrossFade(animName);
        anim[animName].wrapMode = WrapMode.Once;
        yield return new WaitForSeconds(UnityEngine.Random.Range(5.0f, 7.0f));
        // Each cycle starts a fresh coroutine instead of looping, so both delays are rolled again
        // every time.
        StartCoroutine(BubbleAnimDelay());
    }
}
