/*
 * Walks a buyer along a waypoint path to its target point and then hands it to BuyerBuy. Enter
 * builds a dictionary from the path finder's nodes plus the target and marks the start point
 * reached. SelectNode always aims at the first unreached key, and Move steps toward that key each
 * fixed step and marks it reached within 10 units. Move also reacts when the buyer crosses from
 * Outside to Welcome, Welcome to Inner or Outside to Inner. In normal mode Process alternates
 * between Move and a pause countdown that GoAhead ends. ReComputePath can rebuild the path
 * mid-walk while a transfer point is still ahead.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BuyerGotoBuy : IBuyerState
{
    protected MarketNpcBuyer buyerentity;
    protected Transform orientPoint;
    Transform passPoint;
    public Vector3 direction;
    /// <summary>
    /// Maps each path node to whether it has been reached. SelectNode takes the first false entry
    /// it enumerates, so path order comes from the order keys are added. Exit nulls it, so this
    /// instance cannot walk again.
    /// </summary>
    protected Dictionary<Transform, bool> nodesArrived = new Dictionary<Transform, bool>();
    public bool buyEnd = true;
    public bool pause;
    /// <summary>
    /// The first stop lasts 1 second; GoAhead rerolls it to 2 to 3 seconds for later stops.
    /// </summary>
    protected float pauseTime = 1f;

    public string npcWalkAnim = "Walk";
    public string npcIdleAnim = "idle_char";
    public float wanderProbability = 50f;

    public bool canStateChange { get; set; }

    public BuyState state
    {
        get
        {
            return BuyState.BuyerGotoBuy;
        }
    }

    public bool StateChange(ICharacter buyer, float stateLast)
    {
        return this.canStateChange;
    }

    public virtual void Enter(ICharacter buyer)
    {
        buyerentity = (MarketNpcBuyer)buyer;
        buyerentity.Anim.CrossFade(npcWalkAnim);
        buyerentity.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;
        buyerentity.Anim[npcWalkAnim].speed = buyerentity.animSpeed;

        //中途有地图传送点摆在路上，获得路径点后，需要重新对路线排序
        var nodes = MarketPathFinder.GetPathNodes(buyerentity, buyerentity.currentPoint, buyerentity.targetPoint, false);
        foreach (var item in nodes)
        {
            // Add throws on a duplicate key, so the path nodes must not repeat and must not
            // already contain the target added below.
            nodesArrived.Add(item.transform, false);
        }
        // passPoint must be set before SelectNode and ComputeDirection, because they look up the
        // facing by the names of passPoint and orientPoint.
        passPoint = buyerentity.currentPoint.transform;
        nodesArrived.Add(buyerentity.targetPoint.transform, false);

        this.buyerentity.prePoint = buyerentity.currentPoint;
        // The indexer adds the start point if the path left it out, marked reached so SelectNode
        // skips it.
        nodesArrived[passPoint] = true;
        this.SelectNode();
        this.ComputeDirection();
        if (buyerentity is MarketStarNpcBuyer)
        {
            MarketStarNpcManager.ResetFansTarget(buyerentity.transform.localRotation.eulerAngles);
        }
    }

    public virtual void GoAhead()
    {
        pause = false;
        // Each resume rerolls the length of the next waypoint stop.
        pauseTime = UnityEngine.Random.Range(2f, 3f);
        ComputeDirection();
        buyerentity.Anim.CrossFade(npcWalkAnim);
        buyerentity.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;
        if (buyerentity.gender == 0)
        {
            buyerentity.Anim[npcWalkAnim].speed = buyerentity.animSpeed;
        }
    }


    /// <summary>
    /// Returns false and leaves the path untouched unless some unreached node has a
    /// MarketTransferpoint. Otherwise it rebuilds the path from the node currently aimed at to
    /// newTarget and aims again.
    /// </summary>
    public bool ReComputePath(MarketWaypoint newTarget)
    {

        bool shouldAdjustPath = false;
        foreach (Transform key in nodesArrived.Keys)
        {
            if (key.GetComponent<MarketTransferpoint>() != null && nodesArrived[key] == false)
            {
                shouldAdjustPath = true;
                break;
            }
        }
        if (!shouldAdjustPath)
        {
            return shouldAdjustPath;
        }

        var nodes = MarketPathFinder.GetPathNodes(buyerentity
                        , orientPoint.GetComponent<MarketPathWaypoint>(), newTarget);

        nodesArrived.Clear();
        foreach (var item in nodes)
        {
            nodesArrived.Add(item.transform, false);
        }
        nodesArrived.Add(newTarget.transform, false);

        // The cleared dictionary no longer holds the last passed point, so prePoint is restored
        // from passPoint for Move's location-type checks.
        buyerentity.prePoint = passPoint.GetComponent<MarketPathWaypoint>();
        SelectNode();
        ComputeDirection();

        return shouldAdjustPath;
    }

    public virtual void Process(ICharacter buyer)
    {
        if (buyerentity != null && !pause)
        {
            Move();
        }
        else
        {
            pauseTime -= Time.fixedDeltaTime;
            // Burst mode skips the stop by zeroing the countdown, so GoAhead runs on this same
            // call.
            if (SuperMarket.Mode() == MarketMode.Burst)
            {
                pauseTime = 0;
            }
            if (pauseTime <= 0)
            {
                GoAhead();

            }

        }
    }

    public virtual void Exit(ICharacter buyer)
    {
        nodesArrived.Clear();
        nodesArrived = null;
        buyerentity.cur_State = new BuyerBuy();
        buyerentity.cur_State.Enter(buyerentity);
    }

    public void Move()
    {
        if (nodesArrived[orientPoint] == false && ArrivedPoint())
        {
            nodesArrived[orientPoint] = true;
            this.passPoint = orientPoint;
            buyerentity.currentPoint = passPoint.GetComponent<MarketPathWaypoint>();
            if (buyerentity.currentPoint.posType == LocationType.Welcome && buyerentity.prePoint.posType == LocationType.Outside)
            {
                CallOutWelcome();

                // A handler of the welcome event may have replaced the buyer's state. In that case
                // this instance stops here instead of moving an NPC that another state now drives.
                if (!object.ReferenceEquals(this.buyerentity.cur_State, this))
                {
                    return;
                }
            }
            if (buyerentity.currentPoint.posType == LocationType.Inner && buyerentity.prePoint.posType == LocationType.Welcome)
            {
                buyerentity.TryShowClickBubble();
                buyerentity.isNpcInMarket = true;
            }
            // Going straight from Outside to Inner shows the enter-gate tips after a delay equal
            // to the current pauseTime.
            if (buyerentity.currentPoint.posType == LocationType.Inner && buyerentity.prePoint.posType == LocationType.Outside)
            {
                buyerentity.StartCoroutine(buyerentity.DelayShowTip(CallEnterGate, pauseTime));
            }
            SelectNode();
            // Updated only after the checks above, so those checks compare the newly reached point
            // with the one before it.
            buyerentity.prePoint = buyerentity.currentPoint;

            // In Normal mode the buyer idles at every reached waypoint except the last. Process
            // then counts pauseTime down before GoAhead resumes walking.
            if (!buyEnd && (int)SuperMarket.Mode() == (int)MarketMode.Normal)
            {
                buyerentity.Anim.CrossFade(npcIdleAnim);
                buyerentity.Anim[npcIdleAnim].wrapMode = WrapMode.Loop;
                pause = true;
            }

        }
        // Example: speed 100 with a 0.02 step moves 2 units per call toward orientPoint, well
        // inside the 10-unit arrival radius.
        direction = (orientPoint.localPosition - buyerentity.transform.localPosition).normalized;
        buyerentity.transform.localPosition += direction * Time.fixedDeltaTime * buyerentity.speed;
    }

    /// <summary>进门时收银员与顾客的提示</summary>
    protected virtual void CallEnterGate()
    {
        MarketCashier.ShowTip(NpcBubbleType.Cashier, NpcBubbleKey.EnterGate);
        buyerentity.ShowBubble(NpcBubbleType.Buyer, NpcBubbleKey.EnterGate, true, string.Empty, false);
    }

    public static Action OnBuyerVisitEvt;
    /// <summary>欢迎光临</summary>
    protected virtual void CallOutWelcome()
    {
        if (OnBuyerVisitEvt != null)
        {
            OnBuyerVisitEvt();
        }
    }

    public void SelectNode()
    {
        this.buyEnd = true;
        foreach (var node in this.nodesArrived.Keys)
        {
            if (nodesArrived[node] == false)
            {
                orientPoint = node;
                buyerentity.orientPoint = orientPoint.GetComponent<MarketPathWaypoint>();
                this.buyEnd = false;
                break;
            }
        }

        if (buyEnd)
        {
            Exit(buyerentity);
            return;
        }
        // In Normal mode GoAhead sets the facing after the stop instead.
        if ((int)SuperMarket.Mode() == (int)MarketMode.Burst)
        {
            ComputeDirection();
        }
    }

    public bool ArrivedPoint()
    {

        return Vector3.Distance(buyerentity.transform.localPosition, orientPoint.localPosition) <= 10;
    }

    public void ComputeDirection()
    {
        Vector3 eulerAngles = buyerentity.GetPathDirection(passPoint.gameObject.name, orientPoint.gameObject.name);
        bool isAngelChange = false;
        // Star buyers reset their fans only when the facing actually changes.
        if (buyerentity.AvatarParent.transform.localRotation != Quaternion.Euler(eulerAngles))
        {
            isAngelChange = true;
        }
        buyerentity.AvatarParent.transform.localRotation = Quaternion.Euler(eulerAngles);
        if (isAngelChange)
        {
            if (buyerentity is MarketStarNpcBuyer)
            {
                MarketStarNpcManager.ResetFansTarget(eulerAngles);
            }
        }
    }
}
