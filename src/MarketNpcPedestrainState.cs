/*
 * Defines the customer states that MarketNpcPedestrain advances from FixedUpdate. PedestrianWander
 * either switches at once to the shop-bound state or walks from spawn to exit, pausing at each
 * node in normal mode. PedestrianShop hides the avatar for 5 to 10 seconds, pays out and shows a
 * bubble, then hands over to PedestrianShopEnd, which walks to the exit. The walking states end by
 * nulling cur_State and calling PushInPool. PedestrianIdle and PedestrianTalk do nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// 行人闲置
/// </summary>
public class PedestrianIdle : IPedestrianState
{
    /// <summary>
    /// 状态机可切换.
    /// </summary>
    public bool canStateChange { get; set; }

    /// <summary>
    /// Empty: a customer in this state stays where it is, since Process does nothing either.
    /// </summary>
    public void Enter(ICharacter pedestrian)
    {
    }

    public void Process(ICharacter pedestrian)
    {
    }

    public void Exit(ICharacter pedestrian)
    {
    }
}



/// <summary>
/// 行人闲逛状态
/// </summary>
public class PedestrianWander : IPedestrianState
{
    /// <summary>
    /// 行人实体.
    /// </summary>
    private MarketNpcPedestrain pedestrainEntity;

    /// <summary>
    /// 行人朝向点.
    /// </summary>
    private Transform orientPoint;

    /// <summary>
    /// 行人通过点.
    /// </summary>
    private Transform passPoint;

    /// <summary>
    /// 方向与距离.
    /// </summary>
    public Vector3 direction;

    /// <summary>
    /// 暂停
    /// </summary>
    public bool pause = false;

    /// <summary>
    /// 闲逛暂停的时间
    /// </summary>
    public float pauseTime = 3.0f;

    /// <summary>
    /// 是否去货柜范围.
    /// </summary>
    private bool toShop = false;

    /// <summary>
    /// 停止游动.
    /// </summary>
    public bool wanderEnd = true;

    /// <summary>
    /// 行人状态动画.
    /// </summary>
    private string npcWalkAnim = "Walk";
    /// <summary>
    /// Clip played while the customer is paused at a node in normal mode.
    /// </summary>
    private string npcIdleAnim = "idle_char";

    /// <summary>
    /// 闲逛概率.
    /// </summary>
    public float wanderProbability = 50.0f;

    /// <summary>
    /// 路点管理.
    /// </summary>
    private Dictionary<Transform, bool> nodesArrived = new Dictionary<Transform, bool>();



    /// <summary>
    /// 状态机可切换.
    /// </summary>
    public bool canStateChange { get; set; }

    /// <summary>
    /// State
    /// </summary>
    public bool StateChange(ICharacter pedestrianer, float stateLast)
    {
        return canStateChange;
    }

    /// <summary>
    /// 行人状态初始化
    /// </summary>
    public void Enter(ICharacter pedestrianer)
    {
        // Starts the walk clip, then asks the market manager for an unlocked shop. If there is
        // one, a roll below 60 out of 0..99 (60%) sends the customer shopping.
        this.pedestrainEntity = (MarketNpcPedestrain)pedestrianer;
        pedestrainEntity.Anim.CrossFade(npcWalkAnim);
        pedestrainEntity.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;
        pedestrainEntity.Anim[npcWalkAnim].speed = pedestrainEntity.animSpeed;

        MarketShopControl shop = LTComm.Singleton<SuperMarketMgr>.Instance.GetShopUnlock(null);
        if (shop != null)
        {
            int wantToShop = UnityEngine.Random.Range(0, 100);
            if (wantToShop < 60)
            {
                pedestrainEntity.targetShop = shop;
                toShop = true;
            }
        }

        // Going shopping switches states inside Enter, so this state never builds a route.
        // Otherwise the route runs from bornPoint to targetPoint, with targetPoint added last.
        if (toShop)
        {
            Exit(pedestrianer);
        }
        else
        {
            List<MarketPathWaypoint> pathNodes = MarketPathFinder.GetPathNodes(pedestrainEntity, pedestrainEntity.bornPoint, pedestrainEntity.targetPoint);

            foreach (MarketPathWaypoint point in pathNodes)
            {
                nodesArrived.Add(point.transform, false);
            }

            passPoint = pedestrainEntity.bornPoint.transform;
            // Dictionary.Add throws on a repeated key, so targetPoint must not already appear in
            // the path nodes.
            nodesArrived.Add(pedestrainEntity.targetPoint.transform, false);
            pedestrainEntity.prePoint = pedestrainEntity.bornPoint;

            // In normal mode SelectNode leaves turning to ComputeDirection here and to GoAhead
            // after each pause.
            SelectNode();
            ComputeDirection();
        }
    }

    /// <summary>
    /// 行人闲逛 状态再次进入
    /// </summary>
    public void GoAhead()
    {
        // Resumes after a pause. Later pauses last 1 s instead of the initial 3 s, the avatar
        // turns toward the new node, and the walk clip loops again; its speed is reset only for
        // gender 0.
        this.pause = false;
        this.pauseTime = 1f;
        ComputeDirection();
        pedestrainEntity.Anim.CrossFade(npcWalkAnim);
        pedestrainEntity.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;

        if (pedestrainEntity.gender == 0)
        {
            pedestrainEntity.Anim[npcWalkAnim].speed = pedestrainEntity.animSpeed;
        }
    }

    /// <summary>
    /// 行人行为处理
    /// </summary>
    public void Process(ICharacter pedestrianer)
    {
        if (toShop)
        {
            return;
        }
        else
        {
            if (pedestrainEntity != null && this.pause == false)
            {
                this.Move();
            }
            else
            {
                // Counts the pause down in fixed-step time, so a 1 s pause at 0.02 s steps lasts
                // 50 steps. Burst mode zeroes the timer so the customer resumes on the same step.
                this.pauseTime -= Time.fixedDeltaTime;
                if (SuperMarket.Mode() == MarketMode.Burst)
                {
                    this.pauseTime = 0f;
                }
                if (this.pauseTime <= 0)
                {
                    GoAhead();
                }
            }
        }
    }

    /// <summary>
    /// 行人状态反初始化
    /// </summary>
    public void Exit(ICharacter pedestrianer)
    {
        // The toShop branch replaces cur_State with PedestrianGotoShop and resets the flag. The
        // other branch ends the walk, drops the route and recycles the customer through
        // PushInPool.
        if (toShop)
        {
            pedestrainEntity.cur_State = new PedestrianGotoShop();
            pedestrainEntity.cur_State.Enter(pedestrianer);
            toShop = false;
        }
        else
        {
            nodesArrived.Clear();
            nodesArrived = null;
            pedestrainEntity.cur_State = null;
            pedestrainEntity.PushInPool();
        }
    }

    /// <summary>
    /// 行人路点移动
    /// </summary>
    public void Move()
    {
        // On reaching a node: marks it, makes it the pass and current point, and chooses the next
        // one. In normal mode it then switches to the idle clip and pauses.
        if (nodesArrived[orientPoint] == false && ArrivedPoint())
        {
            nodesArrived[orientPoint] = true;
            passPoint = orientPoint;
            pedestrainEntity.currentPoint = passPoint.GetComponent<MarketPathWaypoint>();
            SelectNode();
            pedestrainEntity.prePoint = pedestrainEntity.currentPoint;
            // wanderEnd is true once SelectNode finds no node left, so the final arrival does not
            // pause; burst mode never pauses.
            if (wanderEnd == false && SuperMarket.Mode() == MarketMode.Normal)
            {
                pedestrainEntity.Anim.CrossFade(npcIdleAnim);
                pedestrainEntity.Anim[npcIdleAnim].wrapMode = WrapMode.Loop;
                pause = true;
            }
        }

        direction = (orientPoint.localPosition - pedestrainEntity.transform.localPosition).normalized;

        pedestrainEntity.transform.localPosition += (direction * Time.fixedDeltaTime * pedestrainEntity.speed);
    }

    /// <summary>
    /// 行人选择下一路点
    /// </summary>
    public void SelectNode()
    {
        // Uses the same first-unvisited-node rule as the other walking states; with none left,
        // Exit recycles the customer.
        wanderEnd = true;
        foreach (Transform point in nodesArrived.Keys)
        {
            if (nodesArrived[point] == false)
            {
                orientPoint = point;
                wanderEnd = false;
                break;
            }
        }
        if (wanderEnd)
        {
            this.Exit(pedestrainEntity);
            return;
        }

        // Only burst mode turns the avatar here, because it never pauses and so never reaches
        // GoAhead.
        if (SuperMarket.Mode() == MarketMode.Burst)
        {
            ComputeDirection();
        }
    }

    /// <summary>
    /// 角色是否到达路点
    /// </summary>
    public bool ArrivedPoint()
    {
        return Vector3.Distance(pedestrainEntity.transform.localPosition, orientPoint.localPosition) <= 10f;
    }

    /// <summary>
    /// 计算人物方向
    /// </summary>
    public void ComputeDirection()
    {
        Vector3 newDir = MarketConfManager.GetPathDirection(passPoint.gameObject.name, orientPoint.gameObject.name);
        // Same lookup as the other states, applied as a quaternion; the result matches setting
        // localEulerAngles.
        pedestrainEntity.AvatarParent.transform.localRotation = Quaternion.Euler(newDir);
    }
}



/// <summary>
/// 行人去货柜买东西状态
/// </summary>
public class PedestrianShop : IPedestrianState
{
    /// <summary>
    /// The pedestrain entity.
    /// </summary>
    private MarketNpcPedestrain pedestrainEntity;

    /// <summary>
    /// 购物完成.
    /// </summary>
    private bool shopComplete = false;

    /// <summary>
    /// 进入商店.
    /// </summary>
    private bool inShop = false;

    /// <summary>
    /// 计时器.
    /// </summary>
    public float timerShop = 0.0f;
    
    /// <summary>
    /// 购物时长.
    /// </summary>
    private int times = 0;

    /// <summary>
    /// 离开商店.
    /// </summary>
    private bool isLeave = false;

    /// <summary>
    /// 进入商店等待时间.
    /// </summary>
    private float timerEnterWait = 0f;

    /// <summary>
    /// 离开商店等待时间.
    /// </summary>
    private float timerLeaveWait = 0f;
    
    /// <summary>
    /// 行人状态动画.
    /// </summary>
    private string npcShopAnim = "idle_char";

    /// <summary>
    /// 状态机可切换.
    /// </summary>
    public bool canStateChange { get; set; }

    /// <summary>
    /// State
    /// </summary>
    public bool StateChange(ICharacter pedestrianer, float stateLast)
    {
        return canStateChange;
    }

    /// <summary>
    /// 行人状态初始化
    /// </summary>
    public void Enter(ICharacter pedestrian)
    {
        // The idle clip loops while shopping. times is an int from Random.Range(5, 11), so the
        // visit lasts 5 to 10 whole seconds.
        pedestrainEntity = (MarketNpcPedestrain)pedestrian;
        pedestrainEntity.Anim.CrossFade(npcShopAnim);
        pedestrainEntity.Anim[npcShopAnim].wrapMode = WrapMode.Loop;
        pedestrainEntity.Anim[npcShopAnim].speed = pedestrainEntity.animSpeed;
        times = UnityEngine.Random.Range(5, 11);
    }

    /// <summary>
    /// 行人行为处理
    /// </summary>
    public void Process(ICharacter pedestrian)
    {
        // Three phases on successive Process calls. First the avatar hides on entering, then the
        // customer waits out times, then it reappears and pays, and 0.5 s later it speaks and
        // leaves. Time.deltaTime here is the fixed step, because Process runs from FixedUpdate.
        if (shopComplete == false)
        {
            if (inShop == false)
            {
                timerEnterWait += Time.deltaTime;
                // timerEnterWait never goes below zero, so the avatar hides on the first Process
                // call.
                if (timerEnterWait >= 0f)
                {
                    pedestrainEntity.AvatarParent.gameObject.SetActive(false);
                    inShop = true;
                }
            }
            else
            {
                // Compares against whole seconds; with times 7, shopping ends on the first step at
                // or past 7 s.
                timerShop += Time.deltaTime;
                if (timerShop >= times)
                {
                    shopComplete = true;
                    pedestrainEntity.AvatarParent.gameObject.SetActive(true);
                    // Turns the reappearing avatar to a fixed 225-degree yaw.
                    pedestrainEntity.AvatarParent.transform.localRotation = Quaternion.Euler(0, 225, 0);

                    pedestrainEntity.Anim.CrossFade(npcShopAnim);
                    pedestrainEntity.Anim[npcShopAnim].wrapMode = WrapMode.Loop;
                    pedestrainEntity.Anim[npcShopAnim].speed = pedestrainEntity.animSpeed;

                    // Income comes from the shop and is paid as coins through ShopPay; with no
                    // target shop nothing is paid.
                    if (pedestrainEntity.targetShop != null)
                    {
                        int income = pedestrainEntity.targetShop.BuyerIncome();

                        pedestrainEntity.ShopPay(ShopPayCategory.coin, income);
                    }
                }
            }
        }
        else
        {
            if (isLeave == false)
            {
                timerLeaveWait += Time.deltaTime;
                if (timerLeaveWait >= 0.5f)
                {
                    isLeave = true;
                    // The shop's localized name fills the bubble's XXX placeholder. Odds 100 makes
                    // the bubble certain, and it lasts 1.5 s.
                    string content = LanguageConfManager.Instance.GetLanguageStrByKey(pedestrainEntity.targetShop.ShopData.CurShopConf.name);
                    pedestrainEntity.ShowBubble(NpcBubbleType.Buyer, NpcBubbleKey.BuyerShopEnd, true, string.Empty, false, 100, 1.5f, content);

                    this.Exit(pedestrian);
                }
            }
        }
    }

    /// <summary>
    /// 行人状态反初始化
    /// </summary>
    public void Exit(ICharacter pedestrian)
    {
        // Makes the avatar visible before PedestrianShopEnd starts walking. revert then clears the
        // timers and flags, so this instance would start again from zero.
        pedestrainEntity.AvatarParent.gameObject.SetActive(true);
        pedestrainEntity.cur_State = new PedestrianShopEnd();
        pedestrainEntity.cur_State.Enter(pedestrian);
        revert();

    }

    /// <summary>
    ///  恢复状态
    /// </summary>
    private void revert()
    {
        shopComplete = false;
        timerShop = 0f;
        times = 0;
        inShop = false;
        isLeave = false;
        timerEnterWait = 0f;
        timerLeaveWait = 0f;
    }

}

/// <summary>
/// 行人离开商店状态
/// </summary>
public class PedestrianShopEnd : IPedestrianState
{
    /// <summary>
    /// The pedestrain entity.
    /// </summary>
    private MarketNpcPedestrain pedestrainEntity;

    /// <summary>
    /// The orient point.
    /// </summary>
    private Transform orientPoint;

    /// <summary>
    /// The pass point.
    /// </summary>
    private Transform passPoint;

    /// <summary>
    /// The direction.
    /// </summary>
    public Vector3 direction;

    /// <summary>
    /// 停止游动.
    /// </summary>
    private bool shopEnd = false;

    /// <summary>
    /// 行人状态动画.
    /// </summary>
    private string npcShopEndAnim = "Walk";

    /// <summary>
    /// 路点管理.
    /// </summary>
    private Dictionary<Transform, bool> nodesArrived = new Dictionary<Transform, bool>();


    /// <summary>
    /// 状态机可切换.
    /// </summary>
    public bool canStateChange { get; set; }
    /// <summary>
    /// State
    /// </summary>
    public bool StateChange(ICharacter pedestrianer, float stateLast)
    {
        return canStateChange;
    }


    /// <summary>
    /// 行人状态初始化
    /// </summary>
    public void Enter(ICharacter pedestrian)
    {
        // Walks from currentPoint, which is the shop's waypoint after PedestrianGotoShop, back to
        // the targetPoint picked at spawn. A MarketWaypoint target is added after the path nodes
        // and must not already be among them.
        pedestrainEntity = (MarketNpcPedestrain)pedestrian;
        pedestrainEntity.Anim.CrossFade(npcShopEndAnim);
        pedestrainEntity.Anim[npcShopEndAnim].wrapMode = WrapMode.Loop;
        pedestrainEntity.Anim[npcShopEndAnim].speed = pedestrainEntity.animSpeed;

        MarketPathWaypoint target = pedestrainEntity.targetPoint;
        List<MarketPathWaypoint> pathNodes = MarketPathFinder.GetPathNodes(pedestrainEntity, pedestrainEntity.currentPoint, target);

        foreach (MarketPathWaypoint point in pathNodes)
        {
            nodesArrived.Add(point.transform, false);
        }

        passPoint = pedestrainEntity.currentPoint.transform;

        if (target is MarketWaypoint)
        {
            nodesArrived.Add(target.transform, false);
        }

        // With an empty route, SelectNode exits straight away and recycles the customer.
        SelectNode();
    }

    /// <summary>
    /// 行人行为处理
    /// </summary>
    public void Process(ICharacter pedestrian)
    {
        if (pedestrainEntity != null)
        {
            Move();
        }
    }

    /// <summary>
    /// 行人状态反初始化
    /// </summary>
    public void Exit(ICharacter pedestrian)
    {
        // cur_State is nulled first so FixedUpdate stops calling this state; PushInPool then
        // deactivates the customer and destroys its avatar.
        nodesArrived.Clear();
        nodesArrived = null;
        pedestrainEntity.cur_State = null;
        pedestrainEntity.PushInPool();
    }

    /// <summary>
    /// 行人路点移动
    /// </summary>
    public void Move()
    {
        // Uses the same 10-unit arrival test as the shop-bound walk; reaching the last node leads
        // through SelectNode to Exit.
        if (nodesArrived[orientPoint] == false && ArrivedPoint())
        {
            nodesArrived[orientPoint] = true;
            passPoint = orientPoint;
            pedestrainEntity.currentPoint = passPoint.GetComponent<MarketPathWaypoint>();
            SelectNode();
            MarketPathWaypoint point = orientPoint.GetComponent<MarketPathWaypoint>();

        }

        // Moves straight at the current node by speed times the fixed step, e.g. 6.24 units per
        // step at 312 and 0.02 s.
        direction = (orientPoint.localPosition - pedestrainEntity.transform.localPosition).normalized;
        pedestrainEntity.transform.localPosition += (direction * Time.fixedDeltaTime * pedestrainEntity.speed);
    }

    /// <summary>
    /// 行人选择下一路点
    /// </summary>
    public void SelectNode()
    {
        // Picks the first node still marked false in enumeration order and turns toward it, or
        // exits when all are reached.
        shopEnd = true;
        foreach (Transform point in nodesArrived.Keys)
        {
            if (nodesArrived[point] == false)
            {
                orientPoint = point;
                shopEnd = false;
                break;
            }
        }

        if (shopEnd)
        {
            this.Exit(pedestrainEntity);
            return;
        }

        ComputeDirection();
    }

    /// <summary>
    /// 角色是否到达路点
    /// </summary>
    public bool ArrivedPoint()
    {
        return Vector3.Distance(pedestrainEntity.transform.localPosition, orientPoint.localPosition) <= 10f;
    }

    /// <summary>
    /// 计算人物方向
    /// </summary>
    public void ComputeDirection()
    {
        Vector3 newDir = MarketConfManager.GetPathDirection(passPoint.gameObject.name, orientPoint.gameObject.name);
        pedestrainEntity.AvatarParent.transform.localEulerAngles = newDir;
    }    
}


/// <summary>
/// 行人谈话状态
/// </summary>
public class PedestrianTalk : IPedestrianState
{
    /// <summary>
    /// 状态机可切换.
    /// </summary>
    public bool canStateChange { get; set; }

    /// <summary>
    /// Empty like PedestrianIdle: no movement or animation comes from this state.
    /// </summary>
    public void Enter(ICharacter pedestrian)
    {
    }

    public void Process(ICharacter pedestrian)
    {
    }

    public void Exit(ICharacter pedestrian)
    {
    }
}
