/*
 * Drives one piece of rubbish on the market floor, from its random look and idle animation to
 * being swept up by the player or a robot. Start picks a visual, starts the click-then-dust
 * animation and subscribes CloseTool to new-operation notifications. Player taps spawn a sweeping
 * tool whose callback is Close, while SweepByRobot calls Close directly. Both paths update mission
 * progress once, guarded by the sweep flag. Close grants a possible extra reward, removes the
 * rubbish from the market's pool and counter, and destroys the rubbish and any tool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarketRubbish : MonoBehaviour
{
    public GameObject clearTool;
    [SerializeField] private GameObject[] rubbishes;
    private Animation rubAnim;
    private MarketRubbishTool tool;
    public GameObject rubbishTool;

    //打扫
    private bool sweep;

    public UIForwardEvents forwardEvents;

    public MarketWaypoint wayPoint;
    public float robotDir;

    void Start()
    {
        int length = rubbishes.Length;
        // The integer Range excludes its upper bound, so r is a valid index. With three visuals r
        // is 0, 1 or 2, and only that one stays active.
        int r = UnityEngine.Random.Range(0, length);
        for (int i = 0; i < length; i++)
        {
            rubbishes[i].SetActive(i == r);
        }

        MarketNotifications.ClickNewOperation += CloseTool;

        if (rubAnim == null)
        {
            rubAnim = this.GetComponent<Animation>();
        }
        StartCoroutine(rubbishAnimPlay());

        // Drags that start on the rubbish are passed to the market background, so the view can
        // still be scrolled.
        forwardEvents.target = MarketDragBg.instance.gameObject;
    }

    void OnDestroy()
    {
        MarketNotifications.ClickNewOperation -= CloseTool;
    }

    private void CloseTool()
    {
        if (tool != null)
        {
            Destroy(tool.gameObject);
        }
    }

    public void OnClick()
    {
        if (!sweep)
        {
            // Close is only handed to the tool here; it runs later, when the tool reports the
            // sweep.
            initRubbishTool(Close);
            sweep = true;
            MarketMissionManager.instance.OnMissionProcessChanged(0);
            // Counts toward the daily mission of type 3, if today's list has one.
            RandomMission mission = RandomMissionManager.instance.dailyMissionDatas.Find(v=>v.missionType == 3);
            if (mission != null)
            {
                mission.completeNum++;
            }
        }
    }

    public void SweepByRobot()
    {
        if (!sweep)
        {
            // Close is called before sweep is set. Unity defers Destroy to the end of the frame,
            // so the lines after it still run.
            Close();
            sweep = true;
            MarketMissionManager.instance.OnMissionProcessChanged(0);
            RandomMission mission = RandomMissionManager.instance.dailyMissionDatas.Find(v => v.missionType == 3);
            if (mission != null)
            {
                mission.completeNum++;
            }
        }
    }

    void Close()
    {
        int num = 1; //清理垃圾掉落
        //更新本周工作
        EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.清理垃圾);

        //添加物品
        ExtraReward reward = MarketExtraRewardsManager.Instance.GetExtraReward();
        if (reward != null)
        {
            if (reward.itemKey.Equals("coin"))
            {
                // For coin, the currency is added and the coin sound plays through the callback
                // that DooberReward runs right away.
                Action cb = () =>
                {
                    InventoryHelper.Currency.Add("coin", reward.itemValue, "cleanRubbish");
                    SuperMarket.Instance.PlaySound("jinbi", "Sounds/TinyFarmSound/");
                };
                DooberReward(MarketResourceType.COIN, new Vector3(this.transform.position.x, this.transform.position.y, -1), "coin", reward.itemValue, num, 0, cb); 
            }
            else if (reward.itemKey.Equals("market_prise"))
            {
                Action cb = () =>
                {
                    SuperMarketMgr.AddPrise(reward.itemValue);
                };
                DooberReward(MarketResourceType.PRISE, new Vector3(this.transform.position.x, this.transform.position.y, -1), "market_prise", reward.itemValue, num, 0, cb);
            }
            else if (reward.itemKey.Equals("market_energy"))
            {
                // Energy is granted only while the market can take more. Otherwise this reward is
                // dropped with no floating text.
                if (SuperMarket.CanAddEnergy())
                {
                    Action cb = () =>
                    {
                        SuperMarketMgr.AddEnergy(reward.itemValue);
                    };
                    DooberReward(MarketResourceType.ENERGY, new Vector3(this.transform.position.x, this.transform.position.y, -1), "market_energy", reward.itemValue, num, 0, cb);
                }
            }
        }

        if (SuperMarket.Instance.marketRubbishPool.Contains(this))
        {
            SuperMarket.Instance.marketRubbishPool.Remove(this);
        }
        // Keeps the market's rubbish count matching the objects that still exist.
        SuperMarket.Instance.cur_RubbishNum--;
        Destroy(this.gameObject);

        if (tool != null)
        {
            Destroy(tool.gameObject);
        }
    }

    /// <summary>
    /// Runs the reward callback at once, then shows the floating amount at loc. The reward itself
    /// does not wait for the float.
    /// </summary>
    protected void DooberReward(MarketResourceType resorceType, Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0, Action reachOutCallback = null)
    {
        if (reachOutCallback != null)
        {
            reachOutCallback();
        }

        FloatingReward.CreateFloatingRewardByItem(loc, item, amount);
    }

    IEnumerator rubbishAnimPlay()
    {
        // Plays "click" once to its end, then blends into a looping "dust" idle.
        yield return StartCoroutine(RubbishAnim(rubAnim, "click", WrapMode.Once, 1, true));
        rubAnim.CrossFade("dust");
        rubAnim["dust"].wrapMode = WrapMode.Loop;
    }

    public IEnumerator RubbishAnim(Animation anim, string animname, WrapMode wrapmode, float speed = 1, bool order = true)
    {
        // A reverse play starts at the clip's end with negative speed, so it runs backward to the
        // start.
        if (!order)
        {
            anim[animname].time = anim[animname].clip.length;
            anim[animname].speed = -speed;
        }
        else
        {
            anim[animname].speed = speed;
        }
        anim[animname].wrapMode = wrapmode;
        anim.Play(animname);

        // Yields one frame at a time until the clip stops, so callers can wait on this coroutine.
        while (anim.IsPlaying(animname))
        {
            yield return null;
        }
    }

    void initRubbishTool(Action onSweep)
    {
        GameObject to = NGUITools.AddChild(this.transform.parent.gameObject, rubbishTool);
        // Raises the tool 50 units and brings it 300 units toward the camera relative to where it
        // spawns under the rubbish's parent.
        to.transform.localPosition += new Vector3(0, 50, -300);

        RubbishToolCtrl toolCtrl = to.GetComponent<RubbishToolCtrl>();
        if (toolCtrl != null)
        {
            toolCtrl.SetUp(onSweep);
        }
    }
}
