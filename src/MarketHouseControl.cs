/*
 * Controls one house building in the market. It binds to its MarketHouseData from the player's or
 * the visited player's list, creating the entry if missing, and shows the model for the house's
 * star level. Each frame it checks whether a production period has passed and, if so, spawns a
 * MarketHouseBubble. The bubble claims output through GethouseOutput and restarts the production
 * clock through its callback. Clicks play a tap animation and, past the praise-level gate, open
 * the upgrade panel; an upgrade notification resets production and refreshes the model.
 */
using System;
using System.Collections;
using UnityEngine;

public class MarketHouseControl : MonoBehaviour
{
    private string animName = "generic_tap_react_01";
    private float animTime = 1.0f;
    /// <summary>
    /// Praise level the player needs before a click opens the house panel.
    /// </summary>
    private int houseUnlockLevel = 7;
    private string PriceUnlockNeddTip = @"PriceUnlockNeedTip";

    [CNName("住宅ID")]
    public int HouseID;
    public MarketHouseData HouseData;
    public SVDialog HouseBuildDialog;
    public SVDialog HouseUpGradeDialog;
    //不同等级形象对应的3D模型
    public GameObject[] arrLevels;
    private Animation anim;
    public MarketWaypoint wayPoint;

    [HideInInspector]
    public bool bubbleReward = false;
    public GameObject bubblePrefab;
    public GameObject bubbleContainer;
    /// <summary>
    /// One position for each star level from 1 to 3, used only when exactly three are set.
    /// </summary>
    public Vector3[] containerPos;
    [CNName("领取奖励剩余时间")]
    public long rewardRemainTime = 0;

    private void Awake()
    {
        // Runs in Awake, before Start's init, so an unfinished house tutorial resets the stored
        // house data before it is bound.
        CheckFtueQuest();
    }

    private void Start()
    {
        init();
        updateMsg();

        MarketNotifications.MarketHouseUpGrade+=MarketHouseUpGradeCallback;
        // The coroutine only waits until the shops manager has server time and does nothing
        // afterwards.
        StartCoroutine(CheckServerTime());
    }

    IEnumerator CheckServerTime()
    {
        while (!MarketShopsManager.Instance.gotServerTime)
        {
            yield return null;
        }
    }

    void Update()
    {
        if (HouseData == null)
        {
            return;
        }
        // Level 0 means the house isn't built, so no production is checked.
        if (HouseData.level.Equals(0))
        {
            return;
        }
        //产币时间检测
        if (HouseData.state == 1 && (SVTime.ServerTimeUnix() - HouseData.produceStartTime) >= HouseData.CurHouseConf.ProduceTime && bubbleReward == false && MarketHud.isVisitMode == false)
        {
            bubbleReward = true;
            GameObject bubble_obj = NGUITools.AddChild(bubbleContainer, bubblePrefab);
            setBubblePos();
            var bubble = bubble_obj.GetComponent<MarketHouseBubble>();
            if (bubble != null)
            {
                bubble.init(this, HouseData, () =>
                {
                    bubbleReward = false;
                    // Restarting after the claim is correct because output that accrued while the
                    // bubble waited was already counted by GethouseOutput, up to its two-hour cap.
                    setOutputStartTime();
                });
            }
        }
    }

    void setOutputStartTime()
    {
        HouseData.produceStartTime = SVTime.ServerTimeUnix();
    }
    void setNextOutputTime()
    {
        HouseData.produceEndTime = SVTime.ServerTimeUnix() + HouseData.CurHouseConf.ProduceTime;
    }
    public System.Collections.Generic.List<Currency.Item> GethouseOutput()
    {
        var outputs = new System.Collections.Generic.List<Currency.Item>();
        // Elapsed seconds are capped at 7200, and only full production periods count, each worth
        // the config's haoping.
        var disstamp = (int)(SVTime.ServerTimeUnix() - HouseData.produceStartTime);
        if (disstamp > 7200)
        {
            disstamp = 7200;
        }
        // Example: 4000 s elapsed with ProduceTime 1500 and haoping 5 gives value 2 and 10 praise;
        // less than one full period gives an empty list.
        var value = disstamp / HouseData.CurHouseConf.ProduceTime;
        if (value > 0)
        {
            int outAmount = 0;
            for (int i = 0; i < value; i++)
            {
                outAmount += HouseData.CurHouseConf.haoping;
            }
            if (outAmount > 0)
            {
                // The item is built from a "market_prise,amount" string, and the list never holds
                // more than this one entry.
                outputs.Add(new Currency.Item("market_prise," + outAmount));
            }
        }
        return outputs;
    }

    void setBubblePos()
    {
        if (containerPos != null && containerPos.Length == 3)
        {
            if (HouseData.CurHouseConf.star >= 1)
            {
                // Stars 1–3 map to indices 0–2; star 0 leaves the container where it is.
                bubbleContainer.transform.localPosition = containerPos[HouseData.CurHouseConf.star - 1];
            }
        }
    }

    void OnDestroy()
    {
        MarketNotifications.MarketHouseUpGrade -= MarketHouseUpGradeCallback;
    }

    void init()
    {
        var emitter = GetComponent<UIForwardEvents>();
        // Input is forwarded to the drag background only if no target has been set yet.
        if (emitter != null && emitter.target == null)
            emitter.target = MarketDragBg.instance.gameObject;

        if (this.anim == null)
        {
            anim = gameObject.GetComponent<Animation>();
        }
        // In visit mode the house comes from the visited player's list; in both cases a missing
        // entry is created through AddHouseData.
        if (MarketHud.isVisitMode == false)
        {
            HouseData = SuperMarketMgr.Instance.houseDatas.Find((v) => v.id == HouseID);
            if (HouseData == null)
            {
                HouseData = SuperMarketMgr.AddHouseData(HouseID);
            }
        }
        else
        {
            HouseData = SuperMarketMgr.Instance.someoneHouseDatas.Find((v) => v.id == HouseID);
            if (HouseData == null)
            {
                HouseData = SuperMarketMgr.AddHouseData(HouseID);
            }
        }
    }
    private void updateMsg()
    {
        if (HouseData != null
            && arrLevels != null)
        {
            // Only a four-model setup is handled: index 0 for star 0 and indices 1–3 for stars
            // 1–3, with one model active at a time.
            if (arrLevels.Length.Equals(4))
            {
                if (HouseData.CurHouseConf.star == 0)
                {
                    arrLevels[0].SetActive(true);
                    arrLevels[1].SetActive(false);
                    arrLevels[2].SetActive(false);
                    arrLevels[3].SetActive(false);
                }
                else
                {
                    arrLevels[0].SetActive(false);
                    arrLevels[1].SetActive(HouseData.CurHouseConf.star == 1);
                    arrLevels[2].SetActive(HouseData.CurHouseConf.star == 2);
                    arrLevels[3].SetActive(HouseData.CurHouseConf.star == 3);
                }
            }
        }
    }

    void OnClick()
    {
        // The tap animation plays even when the checks below ignore the click.
        playAnim();

        if (SuperMarket.Instance.curDecorateMode == DecorationMode.Edit)
            return;

        if (MarketDecorationSetting.Instance.isEditor.Value || MarketHud.isVisitMode)
            return;

        // Below praise level 7 a toaster explains the unlock and nothing opens.
        if (SuperMarketMgr.Instance.curPriseLevel < houseUnlockLevel)
        {
            ToasterHelper.ShowUnockInfoToaster(houseUnlockLevel);
            return;
        }
        ProtoQuest quest = SVQuestManager.Instance.GetQuest("QST_FTUE_SuperMarket_House");
        // Starts the house tutorial quest the first time; the panel opens either way.
        if (!MarketGuideManager.IsQuestCompleted(quest))
        {
            SuperMarket.Instance._quest = quest;
            LocalMonitor.cur_quest = quest;
            MarketGuideManager.StartQuest(quest);
        }
        OpenUpGradePanel();
        OnTap();
    }

    public virtual void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            playAnim();
        }
    }

    void playAnim()
    {
        if (anim != null)
        {
            anim.Play(animName);
            anim[animName].wrapMode = WrapMode.Once;
        }
    }

    void MarketHouseUpGradeCallback(MarketHouseData data, JzUpgradeType type)
    {
        // Every house receives each upgrade notification, and only the one with the matching id
        // reacts.
        if (data.id.Equals(HouseData.id))
        {
            var buildingName = LanguageConfManager.Instance.GetLanguageStrByKey(string.Format("ZHouseName_{0}", data.id));//更名;
            // Upgrading restarts production and sets state 1, which lets Update count toward the
            // next bubble.
            setOutputStartTime();
            HouseData.state = 1;
            updateMsg();
            playAnim();

            if (type == JzUpgradeType.Unlock || type == JzUpgradeType.Star)
            {
                // During the tutorial the mask is lifted instead of reopening the panel; otherwise
                // the panel reopens after animTime (1 s) so the tap animation plays first.
                if (FTUEManager.IsOnRails() || !MarketGuideManager.IsQuestCompleted("QST_FTUE_SuperMarket_House"))
                {
                    MarketNotifications.RaiseMarketMask(false);
                }
                else
                {
                    // Invoke calls the method by name, so renaming OpenUpGradePanel breaks this
                    // delayed call.
                    this.Invoke("OpenUpGradePanel", this.animTime);
                }

                if (type == JzUpgradeType.Unlock)
                    MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("HouseUnlockTips"), 1.5f);
                else
                    MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("StarLevelUpTips"), buildingName), 1.5f);
            }

            // 升级log
            GameCenter.Instance.SendPageTypeLog(UnitySDK.Scripts.MyExtension.StayPageType.Forage,
                       UnitySDK.Scripts.MyExtension.MyStayPositionType.Building.ToString(),
                       string.Format("住宅:{0} 等级:{1}",
                                     LanguageConfManager.Instance.GetStrByLanguage(string.Format("ZHouseName_{0}", HouseData.id), SystemLanguage.Chinese),
                                     HouseData.level),
                       string.Empty);

            // Counts toward the daily upgrade-each-house mission for every upgrade type, not only
            // unlock and star.
            var missionData = RandomMissionManager.instance.dailyMissionDatas.Find(v => v.missionType == (int)RandomMissionType.对每间住宅升级一次);
            if (missionData != null)
                missionData.completeNum += 1;
        }
    }

    private void OpenUpGradePanel()
    {
        MarketHud.Instance.OpenJzPanel(MarketJzCategory.House, HouseData);
    }

    private bool OnTap()
    {
        TapReactionAnimation tapAnim = GetComponent<TapReactionAnimation>();
        if (tapAnim != null)
        {
            // Plays only the first animation component and the first particle system, each only
            // when it is present.
            if (tapAnim.animComponents.Length > 0 && tapAnim.animComponents[0] != null
                && tapAnim.defaultAnimation != null)
            {
                // play the default animation
                tapAnim.animComponents[0].Play(tapAnim.defaultAnimation.name);
            }
            if (tapAnim.particleSystems.Length > 0 && tapAnim.particleSystems[0] != null)
            {
                tapAnim.particleSystems[0].Play();
            }
        }
        return true;
    }

    private void CheckFtueQuest()
    {
        // Until the house tutorial quest is done, the saved house is reset so the tutorial starts
        // from a fresh house.
        if (!MarketGuideManager.IsQuestCompleted("QST_FTUE_SuperMarket_House"))//房间第一个任务还没完成
        {
            HouseData = SuperMarketMgr.Instance.houseDatas.Find(v => v.id == HouseID);
            if (HouseData != null)
                HouseData.Reset();
        }
    }
}
