/*
 * Runs a visiting star NPC through a chain of buyer states, each handing over by assigning
 * cur_State and calling Enter on the new state. StarBuyerEnter plays the car arrival and spawns
 * fans. StarBuyerGotoBuy walks the star in and may divert to StarBuyerStroll. StarBuyerBuy either
 * goes on to StarBuyerPay and StarBuyerPayQueue, or retargets another shelf, or fails.
 * StarBuyerPayEnd walks the star back to its born point, and StarBuyerOut plays the car departure
 * and destroys it. The shared static MarketStarNpcManager.isStarNpcInMarket is set true at the
 * welcome call on the way in and false on the way out, which the fan states poll.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Star variant of the buy step: goods are booked against the star's NPC id, and a failed purchase
/// first tries another shelf before counting as a failed task.
/// </summary>
public class StarBuyerBuy : BuyerBuy
{
    MarketStarNpcBuyer starBuyer;

    protected override void BuyGoods()
    {
        buyerentity.targetShelf.RefreshGoodsBuyAmount(buyerentity, starBuyer.getStarNpcId());
    }

    public override void Exit(ICharacter buyer)
    {
        // Each branch leaves a new cur_State in place before the shared Enter call below:
        // StarBuyerPay on success, StarBuyerGotoBuy from TryRetarget, or StarBuyerPayEnd from
        // SetFail.
        if (buyerentity.buySuccess)
        {
            MarketHud.Instance.ShowStarNpcBuySuccess(starBuyer.getNpcConfig(), starBuyer.targetBuy);
            buyerentity.cur_State = new StarBuyerPay();
            starBuyer.SetTaskState(StarNpcTaskState.PayItem);
        }
        else if (!TryRetarget(starBuyer))
        {
            SetFail();
        }
        buyerentity.cur_State.Enter(buyer);
    }

    /// <summary>
    /// Picks the shelf whose current offer has the most items left; the count must be above zero,
    /// and on a tie the first shelf wins because the comparison is strict. For offers of 3, 7 and 7
    /// the second shelf is chosen. On success it points the star at that shelf and sets cur_State
    /// to a new StarBuyerGotoBuy without entering it, so the caller must call Enter. It returns
    /// false and changes nothing if no shelf has stock.
    /// </summary>
    public static bool TryRetarget(MarketStarNpcBuyer starBuyer)
    {
        var find = MarketConfManager.instance.markeGoods.Find((v) => { return v.id == starBuyer.getNpcConfig().preferecesItem; });

        MarketShelf shelf = null;
        int maxRemainNum = 0;
        foreach (var s in SuperMarket.Instance.shelfList)
        {
            if (s.cur_GoodsOffer != null)
            {
                int remainNum = s.cur_GoodsOffer.remainNum;
                if (remainNum > maxRemainNum)
                {
                    maxRemainNum = remainNum;
                    shelf = s;
                }
            }
        }

        if (shelf == null)
        {
            return false;
        }
        starBuyer.targetShelf = shelf;
        starBuyer.targetBuy = shelf.cur_GoodsConf;
        starBuyer.targetPoint = shelf.wayPoint;
        starBuyer.cur_State = new StarBuyerGotoBuy();
        return true;
    }

    /// <summary>
    /// Marks the task failed and, only when SuperMarket.CanAddEnergy() allows, lowers energy by the
    /// star's decEnergyCount, floored at zero: energy 3 with a cost of 5 gives 0. It only sets the
    /// next state; Exit enters it.
    /// </summary>
    void SetFail()
    {
        starBuyer.SetTaskState(StarNpcTaskState.DoneFail);
        int dec = MarketConfManager.instance.marketStarNpcs[starBuyer.getStarNpcId()].decEnergyCount;
        if (SuperMarket.CanAddEnergy())
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy = Mathf.Max(0, LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy - dec);
            MarketNotifications.RaisePopularityChange(LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy);
        }
        buyerentity.cur_State = new StarBuyerPayEnd();
    }

    public override void Enter(ICharacter buyer)
    {
        // starBuyer is read by BuyGoods, Exit and SetFail, so it is assigned before base.Enter
        // runs.
        starBuyer = (MarketStarNpcBuyer)buyer;
        base.Enter(buyer);
    }
}

/// <summary>
/// Arrival state: the star stays hidden while the car drives in, and Exit runs 1.2 seconds after
/// the car-in callback. Process does nothing; the timed callbacks drive the state.
/// </summary>
public class StarBuyerEnter : IBuyerState
{
    public bool canStateChange { get; set; }

    public BuyState state { get { return BuyState.BuyerGotoBuy; } }

    MarketStarNpcBuyer buyerentity;

    public bool StateChange(ICharacter buyer, float stateLast)
    {
        return canStateChange;
    }

    public void Enter(ICharacter buyer)
    {
        buyerentity = (MarketStarNpcBuyer)buyer;
        // Stays hidden until StarBuyerGotoBuy.Enter makes VisableNode active again.
        buyerentity.VisableNode.SetActive(false);
        MarketMissionManager.instance.OnMissionProcessChanged(9, 1);
        // A daily mission of type 4 gains one completion only when its missionName equals this
        // star's NPC id written as a string.
        var RandomMission = RandomMissionManager.instance.dailyMissionDatas.Find((RandomMission v) => { return v.missionType == 4; });

        if (RandomMission != null)
        {
            if (RandomMission.missionName == buyerentity.getStarNpcId().ToString())
            {
                RandomMission.completeNum++;
            }
        }
        StarNpcCarController.instance.PlayCarIn(() =>
        {
            CoroutineHelper.StartYieldWaitSecondsCallback(1.2f, () =>
            {
                Exit(buyer);
            });
        });
        // Fans are created in Enter, before the car finishes arriving, so they exist before the
        // star appears.
        if (GlobalConfigSingleton.config.OpenStarFans)
        {
            MarketStarNpcManager.CreateStarNpcFans();
        }
    }

    public void Process(ICharacter buyer)
    {

    }

    public void Exit(ICharacter buyer)
    {
        buyerentity.SetTaskState(StarNpcTaskState.WalkBuy);
        buyerentity.cur_State = new StarBuyerGotoBuy();
        buyerentity.cur_State.Enter(buyer);
    }

}

/// <summary>
/// Walks the star into the market. Until the quest "QST_FTUE_SuperMarket_StarNpc_1" is completed,
/// pauses are cut to zero and the star never strolls.
/// </summary>
public class StarBuyerGotoBuy : BuyerGotoBuy
{
    public MarketStarNpcBuyer starBuyerEndity;

    public override void Exit(ICharacter buyer)
    {
        nodesArrived.Clear();
        nodesArrived = null;
        if (isToStroll())
        {
            buyerentity.cur_State = new StarBuyerStroll();
            buyerentity.cur_State.Enter(buyerentity);
        }
        else
        {
            buyerentity.cur_State = new StarBuyerBuy();
            buyerentity.cur_State.Enter(buyerentity);
        }
    }

    public override void Enter(ICharacter buyer)
    {
        starBuyerEndity = (MarketStarNpcBuyer)buyer;
        starBuyerEndity.VisableNode.SetActive(true);
        base.Enter(buyer);
        if (!SVQuestManager.isQuestCompleted("QST_FTUE_SuperMarket_StarNpc_1"))
        {
            pauseTime = 0;
        }
    }

    /// <summary>
    /// Setting isStarNpcInMarket here is what releases waiting fans. When the star is due to
    /// stroll, it leaves this state at the welcome point instead of walking on to its shelf.
    /// </summary>
    protected override void CallOutWelcome()
    {
        MarketStarNpcManager.isStarNpcInMarket = true;
        base.CallOutWelcome();
        ShowStarDialog(starBuyerEndity, MarketConfManager.instance.marketStarNpcs[starBuyerEndity.getStarNpcId()].InDoorText, starBuyerEndity.getNpcConfig().prefab);
        if (isToStroll())
        {
            Exit(starBuyerEndity);
        }
    }

    /// <summary>
    /// strollTime is only consulted once the quest is completed; a value of 0 or less sends the
    /// star straight to buying.
    /// </summary>
    bool isToStroll()
    {
        if (!SVQuestManager.isQuestCompleted("QST_FTUE_SuperMarket_StarNpc_1"))
        {
            return false;
        }
        return starBuyerEndity.strollTime > 0;
    }

    public static void ShowStarDialog(MarketStarNpcBuyer buyer, string text, string path)
    {
        buyer.ShowBubble(text, 3);
    }

    public override void Process(ICharacter buyer)
    {
        // Resuming after a pause needs both pauseTime at or below zero and getNpcPaused() false;
        // Burst mode zeroes the countdown on each call.
        if (buyerentity != null && !pause)
        {
            Move();
        }
        else
        {
            pauseTime -= Time.fixedDeltaTime;
            if (SuperMarket.Mode() == MarketMode.Burst)
            {
                pauseTime = 0f;
            }
            if (pauseTime <= 0 && !starBuyerEndity.getNpcPaused())
                GoAhead();
        }
    }

    public override void GoAhead()
    {
        // The base GoAhead runs first, so the zero pause set here wins over whatever the base
        // sets.
        base.GoAhead();
        if (!SVQuestManager.isQuestCompleted("QST_FTUE_SuperMarket_StarNpc_1"))
        {
            pauseTime = 0;
        }
    }
}

/// <summary>
/// Departure: hides the star, waits 1.2 seconds, then plays the car-out animation, and only in its
/// callback destroys the star and hides the car.
/// </summary>
public class StarBuyerOut : IBuyerState
{
    public bool canStateChange { get; set; }

    public BuyState state { get { return BuyState.BuyerPayEnd; } }

    MarketNpcBuyer buyerentity;

    public bool StateChange(ICharacter buyer, float stateLast)
    {
        return canStateChange;
    }

    public void Enter(ICharacter buyer)
    {
        buyerentity = (MarketNpcBuyer)buyer;
        buyerentity.VisableNode.SetActive(false);
        CoroutineHelper.StartYieldWaitSecondsCallback(1.2f, () =>
        {
            StarNpcCarController.instance.PlayCarOut(() =>
            {
                Exit(buyer);
            });
        });
    }

    public void Process(ICharacter buyer)
    {

    }

    public void Exit(ICharacter buyer)
    {
        // Clearing cur_State stops further state calls on the NPC, since Unity destroys the
        // GameObject only at the end of the frame.
        buyerentity.cur_State = null;
        GameObject.Destroy(buyerentity.gameObject);
        StarNpcCarController.instance.HideCar();
    }

}

/// <summary>
/// Hands the star to StarBuyerPayQueue once buying ends.
/// </summary>
public class StarBuyerPay : BuyerPay
{
    protected override void OnBuyEnd()
    {
        buyerentity.cur_State = new StarBuyerPayQueue();
        buyerentity.cur_State.Enter(buyerentity);
    }
}


/// <summary>
/// Walks the star out to the object named by its bornPoint, then hands it to StarBuyerOut.
/// </summary>
public class StarBuyerPayEnd : BuyerPayEnd
{
    private MarketStarNpcBuyer starBuyerEndity;

    protected override MarketPathWaypoint getNpcBackTarget()
    {
        return GameActionUtils.FindObjectByName(starBuyerEndity.bornPoint).GetComponent<MarketPathWaypoint>();
    }

    public override void Exit(ICharacter buyer)
    {
        nodesArrived.Clear();
        nodesArrived = null;
        buyerentity.cur_State = new StarBuyerOut();
        buyerentity.cur_State.Enter(buyer);
    }

    /// <summary>
    /// Overridden with an empty body, so the base implementation does not run for a star.
    /// </summary>
    protected override void descBuyerNumber()
    {

    }

    protected override void CallOutWelcome()
    {
        // Clearing isStarNpcInMarket is what sends surrounding fans to StarNpcFanLeave; the
        // farewell text depends on buySuccess.
        MarketStarNpcManager.isStarNpcInMarket = false;
        base.CallOutWelcome();
        if (buyerentity.buySuccess)
        {
            StarBuyerGotoBuy.ShowStarDialog(starBuyerEndity, MarketConfManager.instance.marketStarNpcs[starBuyerEndity.getStarNpcId()].OutDoorTextSuccess, starBuyerEndity.getNpcConfig().prefab);
        }
        else
        {
            StarBuyerGotoBuy.ShowStarDialog(starBuyerEndity, MarketConfManager.instance.marketStarNpcs[starBuyerEndity.getStarNpcId()].OutDoorTextFail, starBuyerEndity.getNpcConfig().prefab);
        }
    }

    public override void Enter(ICharacter buyer)
    {
        starBuyerEndity = (MarketStarNpcBuyer)buyer;
        base.Enter(buyer);
    }

    protected override int getToShopRage()
    {
        return 0;
    }
}

public class StarBuyerPayQueue : BuyerPayQueue
{
    MarketStarNpcBuyer starBuyer;
    /// <summary>
    /// The task is marked successful and the everyday work task raised before the star leaves the
    /// pay queue and its wallet is shown; then it moves to StarBuyerPayEnd.
    /// </summary>
    public override void Exit(ICharacter buyer)
    {
        starBuyer.SetTaskState(StarNpcTaskState.DoneSuccess);
        EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.明星任务);
        SuperMarket.Instance.PopNpcFromPayQueue();
        buyerentity.wallet.gameObject.SetActive(true);
        buyerentity.cur_State = new StarBuyerPayEnd();
        buyerentity.cur_State.Enter(buyer);
    }

    public override void Enter(ICharacter buyer)
    {
        starBuyer = (MarketStarNpcBuyer)buyer;
        base.Enter(buyer);
    }

    /// <summary>
    /// PayCash is set whenever the base check passes, even on calls where getNpcPaused() makes this
    /// return false, so it can be set on several calls before payment goes through.
    /// </summary>
    protected override bool CheckPayValid()
    {
        var value = base.CheckPayValid();
        if (value)
        {
            starBuyer.SetTaskState(StarNpcTaskState.PayCash);
        }
        return value && !starBuyer.getNpcPaused();
    }
}

/// <summary>
/// Wanders the star between random inner target points until StrollTime runs out. nodesArrived
/// holds the route, keyed by waypoint transform, with a flag per node that is set once the node is
/// reached. SelectNode steers toward the first unreached node and Move walks to it. In Normal mode
/// the star pauses at each node for pauseTime before GoAhead goes on. When a route is used up
/// SelectNode draws a new one, so only the StrollTime check in Process ends the state.
/// </summary>
public class StarBuyerStroll : IBuyerState
{
    public bool canStateChange { get; set; }

    public BuyState state
    {
        get { return BuyState.BuyerStroll; }
    }

    protected MarketNpcBuyer buyerentity;

    Transform orientPoint;
    Transform passPoint;

    public Vector3 direction;

    public bool pause;

    public static System.Action OnBuyerVisitEvt;

    INPCStroll stroll;

    public string npcWalkAnim = "Walk";
    public string npcIdleAnim = "idle_char";

    public float wanderProbability = 50;

    protected Dictionary<Transform, bool> nodesArrived = new Dictionary<Transform, bool>();

    public bool buyEnd = true;

    /// <summary>
    /// Starts at 1, so the first pause lasts one second; GoAhead rolls each later pause.
    /// </summary>
    protected float pauseTime = 1;


    public bool StateChange(ICharacter buyer, float stateLast)
    {
        return canStateChange;
    }

    public virtual void Enter(ICharacter buyer)
    {
        buyerentity = (MarketNpcBuyer)buyer;
        stroll = (INPCStroll)buyer;

        buyerentity.Anim.CrossFade(npcWalkAnim);

        buyerentity.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;

        buyerentity.Anim[npcWalkAnim].speed = buyerentity.animSpeed;

        RandomWayPoint();
    }

    void RandomWayPoint()
    {
        var target = getOneTargetWayPoint();
        List<MarketPathWaypoint> nodes = MarketPathFinder.GetPathNodes(buyerentity, buyerentity.currentPoint, target, false);
        nodesArrived.Clear();
        foreach (MarketPathWaypoint node in nodes)
        {
            nodesArrived.Add(node.transform, false);
        }

        passPoint = buyerentity.currentPoint.transform;
        nodesArrived.Add(target.transform, false);
        buyerentity.prePoint = buyerentity.currentPoint;
        // Marking the current point reached keeps SelectNode from choosing it as the next node if
        // the path contains it.
        nodesArrived[passPoint] = true;
        SelectNode();
        ComputeDirection();
    }

    MarketWaypoint getOneTargetWayPoint()
    {
        var res = MarketPathMgr.Instance.targetPoints.FindAll((v) =>
        {
            // Candidates exclude the ShouYinTai location, the current point, non-inner points and
            // inactive objects. At least one must remain: with none, Random.Range(0, 0) returns 0
            // and res[0] throws.
            return v.Location != MarketLocation.ShouYinTai && v != buyerentity.currentPoint && v.posType == LocationType.Inner && v.gameObject.activeInHierarchy;
        });
        return res[Random.Range(0, res.Count)];
    }

    /// <summary>
    /// Reroutes to newTarget only while an unreached MarketTransferpoint remains on the route,
    /// starting from the MarketTransferpoint on the node being approached. It returns false and
    /// leaves the route untouched otherwise.
    /// </summary>
    public bool ReComputePath(MarketWaypoint newTarget)
    {
        bool ret = false;
        foreach (var v in nodesArrived.Keys)
        {
            if (v.GetComponent<MarketTransferpoint>() != null && !nodesArrived[v])
            {
                ret = true;
                break;
            }
        }
        if (!ret)
        {
            return ret;
        }
        List<MarketPathWaypoint> nodes = MarketPathFinder.GetPathNodes(buyerentity, orientPoint.GetComponent<MarketTransferpoint>(), newTarget);
        nodesArrived.Clear();
        foreach (MarketPathWaypoint node in nodes)
        {
            nodesArrived.Add(node.transform, false);
        }
        nodesArrived.Add(newTarget.transform, false);
        buyerentity.prePoint = passPoint.GetComponent<MarketPathWaypoint>();
        SelectNode();
        ComputeDirection();
        return ret;
    }

    public virtual void GoAhead()
    {
        pause = false;
        // Each resume rolls the next pause length, between 2 and 3 seconds.
        pauseTime = Random.Range(2f, 3f);
        ComputeDirection();
        buyerentity.Anim.CrossFade(npcWalkAnim);
        buyerentity.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;
        if (buyerentity.gender == 0)
        {
            buyerentity.Anim[npcWalkAnim].speed = buyerentity.animSpeed;
        }
    }

    public virtual void Process(ICharacter buyer)
    {
        // StrollTime counts down on every call, moving or paused, but Exit is only checked in the
        // paused branch, so the stroll ends at the first pause after the time runs out.
        if (stroll.StrollTime > 0)
        {
            stroll.StrollTime -= Time.fixedDeltaTime;
        }
        if (buyerentity != null && !pause)
        {
            Move();
        }
        else
        {
            pauseTime -= Time.fixedDeltaTime;
            if (SuperMarket.Mode() == MarketMode.Burst)
            {
                pauseTime = 0f;
            }
            if (pauseTime <= 0)
            {
                if (stroll.StrollTime <= 0)
                {
                    Exit(buyerentity);
                }
                else
                {
                    GoAhead();
                }
            }
        }
    }

    public virtual void Exit(ICharacter buyer)
    {
        nodesArrived.Clear();
        nodesArrived = null;
        // TryRetarget's result is not checked. It updates the star's shelf and target when one has
        // stock, but the next line replaces the cur_State it sets. So the star always walks to buy
        // next, with whatever target it then has.
        StarBuyerBuy.TryRetarget((MarketStarNpcBuyer)buyerentity);
        buyerentity.cur_State = new StarBuyerGotoBuy();
        buyerentity.cur_State.Enter(buyerentity);
    }

    public void Move()
    {
        // ArrivedPoint uses a 5-unit radius and steps are not clamped: at speed 100 with a fixed
        // step of 0.02 the star moves 2 units per call, which cannot jump across the 10-unit-wide
        // zone.
        if (!nodesArrived[orientPoint] && ArrivedPoint())
        {
            nodesArrived[orientPoint] = true;
            passPoint = orientPoint;
            buyerentity.currentPoint = passPoint.GetComponent<MarketPathWaypoint>();
            SelectNode();
            buyerentity.prePoint = buyerentity.currentPoint;
            // SelectNode always leaves buyEnd false by drawing a new route when needed. So in
            // Normal mode the star stops with the idle clip at every node it reaches, and Process
            // counts the pause down.
            if (!buyEnd && SuperMarket.Mode() == MarketMode.Normal)
            {
                buyerentity.Anim.CrossFade(npcIdleAnim);
                buyerentity.Anim[npcIdleAnim].wrapMode = WrapMode.Loop;
                pause = true;
            }
        }
        direction = (orientPoint.localPosition - buyerentity.transform.localPosition).normalized;
        buyerentity.transform.localPosition += direction * Time.fixedDeltaTime * buyerentity.speed;
    }

    public void SelectNode()
    {
        buyEnd = true;
        // Picks the first key, in the dictionary's enumeration order, still marked false.
        foreach (Transform v in nodesArrived.Keys)
        {
            if (nodesArrived[v] == false)
            {
                orientPoint = v;
                buyerentity.orientPoint = orientPoint.GetComponent<MarketPathWaypoint>();
                buyEnd = false;
                break;
            }
        }
        // With every node reached, RandomWayPoint builds a fresh route and selects from it itself;
        // the second SelectNode call picks the same node again.
        if (buyEnd)
        {
            RandomWayPoint();
            SelectNode();
            return;
        }

        if (SuperMarket.Mode() == MarketMode.Burst)
        {
            ComputeDirection();
        }
    }

    public bool ArrivedPoint()
    {
        return Vector3.Distance(buyerentity.transform.localPosition, orientPoint.localPosition) <= 5;
    }

    /// <summary>
    /// The facing comes from GetPathDirection for the segment from passPoint to orientPoint, used
    /// as Euler angles; fans are told to reset their targets only when a star's facing actually
    /// changes.
    /// </summary>
    public void ComputeDirection()
    {
        Vector3 dir = buyerentity.GetPathDirection(passPoint.gameObject.name, orientPoint.gameObject.name);
        bool changeDir = false;
        if (buyerentity.AvatarParent.transform.localRotation != Quaternion.Euler(dir))
        {
            changeDir = true;
        }
        buyerentity.AvatarParent.transform.localRotation = Quaternion.Euler(dir);
        if (changeDir && buyerentity is MarketStarNpcBuyer)
        {
            MarketStarNpcManager.ResetFansTarget(dir);
        }
    }
}
