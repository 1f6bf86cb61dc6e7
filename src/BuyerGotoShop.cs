/*
 * Walks a buyer from its current waypoint to the target shop's point and then hands it to
 * BuyerShop. Enter builds an ordered path dictionary, and SelectNode aims at the first unreached
 * node while Move steps toward it. When a node is reached, Move aims again. If the buyer is
 * leaving the market interior toward the welcome point, Move also clears its in-market flag and
 * hides its click bubble. For the own market it also lowers the shared buyer count.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BuyerGotoShop : IBuyerState
{
    protected MarketNpcBuyer buyerentity;
    Transform orientPoint;//当前转折点
    protected Transform passPoint;//最后一个经过的转折点
    public Vector3 direction;
    private bool arriveTarget;
    protected string npcGotoShopAnim = "Walk";

    protected Dictionary<Transform, bool> nodesArrived = new Dictionary<Transform, bool>();

    public bool canStateChange { get; set; }

    public BuyState state
    {
        get
        {
            return BuyState.BuyerGotoShop;
        }
    }

    public bool StateChange(ICharacter buyer, float stateLast)
    {
        return this.canStateChange;
    }

    public void Enter(ICharacter buyer)
    {
        buyerentity = (MarketNpcBuyer)buyer;
        buyerentity.Anim.CrossFade(npcGotoShopAnim);
        buyerentity.Anim[npcGotoShopAnim].wrapMode = WrapMode.Loop;
        buyerentity.Anim[npcGotoShopAnim].speed = buyerentity.animSpeed;

        MarketPathWaypoint target = buyerentity.targetShop.shopPoint;
        List<MarketPathWaypoint> nodes = MarketPathFinder.GetPathNodes(buyerentity
                        , buyerentity.currentPoint, target, false);
        foreach (var item in nodes)
        {
            nodesArrived.Add(item.transform, false);
        }
        passPoint = buyerentity.currentPoint.transform;
        // The shop point is added as a final node only when it is a MarketWaypoint. With no path
        // nodes and no such target, SelectNode finds nothing, and BuyerShop is entered from inside
        // this Enter.
        if (target is MarketWaypoint)
        {
            nodesArrived.Add(target.transform, false);
        }

        this.SelectNode();
    }

    public void Process(ICharacter buyer)
    {
        if (buyerentity != null)
        {
            Move();
        }
    }

    public void Exit(ICharacter buyer)
    {
        nodesArrived.Clear();
        nodesArrived = null;
        buyerentity.cur_State = new BuyerShop();
        buyerentity.cur_State.Enter(buyer);
    }

    public void Move()
    {
        if (nodesArrived[orientPoint] == false && ArrivedPoint())
        {
            nodesArrived[orientPoint] = true;
            this.passPoint = orientPoint;
            buyerentity.currentPoint = passPoint.GetComponent<MarketPathWaypoint>();

            SelectNode();

            MarketPathWaypoint point = orientPoint.GetComponent<MarketPathWaypoint>();
            if (buyerentity.currentPoint != null)
            {
                // && binds tighter than ||, so this holds in two cases. One is leaving an Inner
                // point toward a node named welcome in any letter case. The other is standing on a
                // Welcome point after an Inner one. prePoint is not assigned in this class, so it
                // keeps the value earlier states left.
                if (orientPoint != null && buyerentity.currentPoint.posType == LocationType.Inner &&
                    orientPoint.name.ToLower().Equals("welcome") ||
                    buyerentity.prePoint != null && buyerentity.currentPoint.posType == LocationType.Welcome && buyerentity.prePoint.posType == LocationType.Inner)
                {
                    buyerentity.isNpcInMarket = false;
                    buyerentity.TryHideClickBubble();
                }
            }

            // Decrements the shared own-market count on the step from an Inner point toward
            // welcome, and only for own-market buyers.
            if (buyerentity.currentPoint != null && orientPoint != null && buyerentity.currentPoint.posType == LocationType.Inner && orientPoint.name.ToLower().Equals("welcome") && buyerentity.InMarket_Self)
            {
                MarketTools.NpcBuyerNumber_SelfMarket--;
            }

        }

        direction = (orientPoint.localPosition - buyerentity.transform.localPosition).normalized;
        buyerentity.transform.localPosition += direction * Time.fixedDeltaTime * buyerentity.speed;
    }

    public void SelectNode()
    {
        this.arriveTarget = true;
        foreach (var node in this.nodesArrived.Keys)
        {
            if (nodesArrived[node] == false)
            {
                orientPoint = node;
                this.arriveTarget = false;
                break;
            }
        }

        // An empty remainder ends the walk at once, before any direction is computed.
        if (arriveTarget)
        {
            Exit(buyerentity);
            return;
        }
        ComputeDirection();
    }

    public void ComputeDirection()
    {
        Vector3 eulerAngles = buyerentity.GetPathDirection(passPoint.gameObject.name, orientPoint.gameObject.name);
        // The facing comes from the names of the passed and target waypoints, so passPoint must be
        // set first.
        buyerentity.AvatarParent.transform.localEulerAngles = eulerAngles;
    }

    public bool ArrivedPoint()
    {

        return Vector3.Distance(buyerentity.transform.localPosition, orientPoint.localPosition) <= 10;
    }
}
