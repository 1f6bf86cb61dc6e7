/*
 * A clickable reward bubble over a shop. init wires it to its MarketShopControl, its shop data and
 * a click callback. A click outside decorate mode pulls the shop's output from the parent and
 * spawns one doober per item. It then credits coins to a daily mission, calls the callback and
 * destroys the bubble at once. Meanwhile a coroutine replays the bubble animation at random
 * intervals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MarketShopBubble : MonoBehaviour
{
    private MarketShopControl parent;
    private string animName = "ShopBubble";
    private MarketShopData data;
    private Action onclickCallback;

    public UISprite icon;
    public Animation anim;
    public Transform OverrideFlyFromPos;

    void Start()
    {
        StartCoroutine(BubbleAnimDelay());
    }

    public void init(MarketShopControl parent, MarketShopData shopData, Action callback)
    {
        this.parent = parent;
        this.data = shopData;
        this.onclickCallback = callback;
        updateMsg();
    }

    private void updateMsg()
    {
    }

    void OnClick()
    {
        if (SuperMarket.Instance.curDecorateMode == DecorateMode.Decor)
        {
            return;
        }

        ShowAward();
    }

    /// <summary>
    /// Without OverrideFlyFromPos every doober starts at the world origin. Coin amounts are added
    /// to the first daily mission with missionType 5, if one exists. The callback runs even when
    /// the parent returns no output.
    /// </summary>
    void ShowAward()
    {
        var outputItems = parent.GetShopOutput();
        if (outputItems != null && outputItems.Count > 0)
        {
            for (int i = 0; i < outputItems.Count; i++)
            {
                Vector3 spawn = Vector3.zero;
                if (OverrideFlyFromPos != null)
                {
                    spawn = OverrideFlyFromPos.position;
                }

                DooberReward(spawn, outputItems[i].key, outputItems[i].amount, outputItems.Count, i);
                if (outputItems[i].key == "coin")
                {
                    RandomMission randomMission = RandomMissionManager.instance.dailyMissionDatas.Find(v=>v.missionType==5);
                    if (randomMission != null)
                    {
                        randomMission.completeNum += outputItems[i].amount;
                    }
                }
            }
        }

        if (onclickCallback != null)
        {
            onclickCallback();
        }

        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// doorAmount and index pass the batch size and this item's position in the batch to
    /// CreateMyDoober.
    /// </summary>
    private void DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
    {
        GameObject go = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0, false, doorAmount, index);
        MyDoober dooberComponent = go.GetComponent<MyDoober>();
        dooberComponent.transform.position = loc;
        dooberComponent.pauseTime = 1f;
        dooberComponent.enableDooberSize = true;
        dooberComponent.inMarketHud = true;
        dooberComponent.flyPos = new Vector3(0.6f, -0.1f, -1);
        dooberComponent.sysLanguage = GameCenter.Instance.GameLanguage;
        dooberComponent.customDesc = LanguageConfManager.Instance.GetLanguageStrByKey(item);
        // For YJ_A the doober flies to the viewport point of gongchang's localPosition. The
        // factory guide quest starts when the player is not on rails, the factory guide is
        // incomplete and curPriseLevel is at least 7.
        if (item == "YJ_A")
        {
            if (SuperMarket.Instance.gongchang != null)
            {
                Vector3 vt = Camera.main.WorldToViewportPoint(SuperMarket.Instance.gongchang.localPosition);
                dooberComponent.desPos = vt;
            }
			if(!FTUEManager.IsOnRails()
               && !MarketGuideManager.IsFactoryComplete()
                && LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel >= 7)
				{
					var quest = SVQuestManager.Instance.GetQuest("QST_FTUE_SuperMarket_Factory_01");
					SuperMarket.Instance._quest = quest;
	                LocalMonitor.cur_quest = quest;
	                MarketGuideManager.StartQuest(quest);
				}
        }
    }

    /// <summary>
    /// Waits 0 to 3 seconds, plays the animation once, waits 5 to 7 seconds and then starts a new
    /// copy of itself, so the loop runs as long as the object lives.
    /// </summary>
    IEnumerator BubbleAnimDelay()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 3.0f));
        anim.CrossFade(animName);
        anim[animName].wrapMode = WrapMode.Once;
        yield return new WaitForSeconds(UnityEngine.Random.Range(5.0f, 7.0f));
        StartCoroutine(BubbleAnimDelay());
    }
}
