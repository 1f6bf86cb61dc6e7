/*
 * Decides where a buyer goes after the purchase step. If an unlocked shop is available, the buyer
 * has a chance, 60 percent by default, to go to BuyerGotoShop on the first Process call. Otherwise
 * it walks to a back point and returns itself to the pool. The walk uses the same
 * first-unreached-node dictionary as the other walking states. Along the way Move shows gate tips
 * when heading from Inner toward Outside. It clears the in-market flag and click bubble when
 * heading out through welcome, and lowers the own-market buyer count through descBuyerNumber.
 * Subclasses can change the odds, the return point, the count and the welcome hook.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BuyerPayEnd : IBuyerState
{
    protected MarketNpcBuyer buyerentity;
    Transform orientPoint;//当前转折点
    protected Transform passPoint;//最后一个经过的转折点
    public Vector3 direction;
    //去售货区购物逛街
    private bool toShop;

    public bool canStateChange { get; set; }

    protected string npcPayEndAnim = "Walk";
    public float mail_animSpeed = 1.5f;

    public float wanderProbability = 50f;

    protected Dictionary<Transform, bool> nodesArrived = new Dictionary<Transform, bool>();
    public bool buyEnd = true;

    public BuyState state
    {
        get
        {
            return BuyState.BuyerPayEnd;
        }
    }

    public bool StateChange(ICharacter buyer, float stateLast)
    {
        return this.canStateChange;
    }

    public virtual void Enter(ICharacter buyer)
    {
        buyerentity = (MarketNpcBuyer)buyer;
        buyerentity.Anim.CrossFade(npcPayEndAnim);
        buyerentity.Anim[npcPayEndAnim].wrapMode = WrapMode.Loop;
        buyerentity.Anim[npcPayEndAnim].speed = buyerentity.animSpeed;

        MarketShopControl shop = null;
        // Own-market buyers query with null and others with their current market; a null result
        // rules out the shop detour.
        if (this.buyerentity.InMarket_Self)
        {
            shop = SuperMarketMgr.Instance.GetShopUnlock(null);
        }
        else
        {
            shop = SuperMarketMgr.Instance.GetShopUnlock(buyerentity.CurMarket);
        }

        if (shop != null)
        {
            // The int Range excludes 100, so the roll is 0 to 99. With the default 60, rolls 0 to
            // 59 go to a shop and 60 to 99 walk back.
            int randomNum = UnityEngine.Random.Range(0, 100);
            if (randomNum < getToShopRage())
            {
                buyerentity.targetShop = shop;
                toShop = true;
            }
        }
        // No path is built for the shop case; Process calls Exit on its first run instead.
        if (!toShop)
        {
            MarketPathWaypoint target = getNpcBackTarget();
            List<MarketPathWaypoint> nodes = MarketPathFinder.GetPathNodes(buyerentity
                            , buyerentity.currentPoint, target, false);
            foreach (var item in nodes)
            {
                nodesArrived.Add(item.transform, false);
            }
            passPoint = buyerentity.currentPoint.transform;
            if (target is MarketWaypoint)
            {
                nodesArrived.Add(target.transform, false);
            }

            this.SelectNode();
        }

    }

    protected virtual int getToShopRage()
    {
        return 60;
    }

    protected virtual void descBuyerNumber()
    {
        MarketTools.NpcBuyerNumber_SelfMarket--;
    }

    protected virtual MarketPathWaypoint getNpcBackTarget()
    {
        // A House birth point is used as is. Otherwise a random entry is taken from BackPos of the
        // own market or the current market, which must hold at least one point.
        MarketWaypoint bornPoint = this.buyerentity.BornPoint;
        if (bornPoint != null && bornPoint.Location == MarketLocation.House)
        {
            return bornPoint;
        }
        if (this.buyerentity.InMarket_Self)
        {
            int random = UnityEngine.Random.Range(0, SuperMarket.Instance.BackPos.Count);
            return SuperMarket.Instance.BackPos[random];
        }
        else
        {
            int random = UnityEngine.Random.Range(0, this.buyerentity.CurMarket.BackPos.Count);
            return this.buyerentity.CurMarket.BackPos[random];
        }
    }

    public virtual void Process(ICharacter buyer)
    {
        if (buyerentity != null)
        {
            if (toShop)
            {
                Exit(buyer);
            }
            else
            {
                Move();
            }
        }

    }

    public virtual void Exit(ICharacter buyer)
    {
        if (toShop)
        {
            buyerentity.cur_State = new BuyerGotoShop();
            buyerentity.cur_State.Enter(buyer);
            // Reset after the new state's Enter has run.
            toShop = false;
        }
        else
        {
            nodesArrived.Clear();
            nodesArrived = null;
            buyerentity.cur_State = null;
            // The state is cleared before the buyer goes back to the pool.
            buyerentity.PushInPool();
        }
    }

    public void Move()
    {
        if (nodesArrived[orientPoint] == false && ArrivedPoint())
        {
            nodesArrived[orientPoint] = true;
            this.passPoint = orientPoint;
            buyerentity.currentPoint = passPoint.GetComponent<MarketPathWaypoint>();
            SelectNode();
            // The component of the node just selected; if SelectNode found none left, this is the
            // node just reached.
            MarketPathWaypoint point = orientPoint.GetComponent<MarketPathWaypoint>();
            // Heading from an Inner point toward an Outside one shows the gate tips.
            if (buyerentity.currentPoint != null && buyerentity.currentPoint.posType == LocationType.Inner && point.posType == LocationType.Outside)
            {
                CallOutGate();
            }

            if (buyerentity.currentPoint != null)
            {
                if ((orientPoint != null && buyerentity.currentPoint.posType == LocationType.Inner &&
                    orientPoint.name.ToLower().Equals("welcome")) ||
                    (buyerentity.prePoint != null && buyerentity.currentPoint.posType == LocationType.Welcome && buyerentity.prePoint.posType == LocationType.Inner))
                {
                    buyerentity.isNpcInMarket = false;
                    buyerentity.TryHideClickBubble();
                }
            }
            if (buyerentity.currentPoint != null && orientPoint != null && buyerentity.currentPoint.posType == LocationType.Inner && orientPoint.name.ToLower().Equals("welcome") && buyerentity.InMarket_Self)
            {

                // Reached only for own-market buyers on the step from Inner toward welcome.
                descBuyerNumber();
            }

            // Arriving at a Welcome point from Inner calls the welcome hook, which is empty here.
            if (buyerentity.currentPoint != null && buyerentity.prePoint != null && buyerentity.currentPoint.posType == LocationType.Welcome && buyerentity.prePoint.posType == LocationType.Inner)
            {
                CallOutWelcome();
            }
        }

        direction = (orientPoint.localPosition - buyerentity.transform.localPosition).normalized;
        buyerentity.transform.localPosition += direction * Time.fixedDeltaTime * buyerentity.speed;
    }

    protected virtual void CallOutWelcome()
    {
    }

    protected virtual void CallOutGate()
    {
        NpcBubbleKey tipID;
        // The cashier tip is AfterPay in both cases; only the buyer's bubble depends on
        // buySuccess.
        MarketCashier.ShowTip(NpcBubbleType.Cashier,NpcBubbleKey.AfterPay);
        if (buyerentity.buySuccess)
        {
            tipID = NpcBubbleKey.AfterPay;
        }
        else
        {
            tipID = NpcBubbleKey.UnPay;
        }

        buyerentity.ShowBubble(NpcBubbleType.Buyer, tipID, true, string.Empty, false);
    }

    public void SelectNode()
    {
        this.buyEnd = true;
        foreach (var node in this.nodesArrived.Keys)
        {
            if (nodesArrived[node] == false)
            {
                orientPoint = node;
                this.buyEnd = false;
                break;
            }
        }

        if (buyEnd)
        {
            Exit(buyerentity);
            return;
        }
        ComputeDirection();
    }

    public bool ArrivedPoint()
    {

        return Vector3.Distance(buyerentity.transform.localPosition, orientPoint.localPosition) <= 10;
    }

    public void ComputeDirection()
    {
        Vector3 eulerAngles = buyerentity.GetPathDirection(passPoint.gameObject.name, orientPoint.gameObject.name);
        buyerentity.AvatarParent.transform.localEulerAngles = eulerAngles;
    }
}
