/*
 * Walks a buyer to the target point whose Location is ShouYinTai and then hands it to
 * BuyerPayQueue. Enter builds a path dictionary that ends at that point. SelectNode aims at the
 * first unreached node, and Move steps toward it each fixed step until every node is reached.
 * Exit, unlike OnBuyEnd, leaves the buyer with no state.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyerPay : IBuyerState
{
    protected MarketNpcBuyer buyerentity;
    Transform orientPoint;//当前转折点
    Transform passPoint;//最后一个经过的转折点
    public Vector3 direction;

    public bool canStateChange { get; set; }

    private string npcPayAnim = "Walk";
    public float mail_animSpeed = 1.5f;

    public float wanderProbability = 50f;

    Dictionary<Transform, bool> nodesArrived = new Dictionary<Transform, bool>();
    public bool buyEnd = true;

    public BuyState state
    {
        get
        {
            return BuyState.BuyerPay;
        }
    }

    public bool StateChange(ICharacter buyer, float stateLast)
    {
        return this.canStateChange;
    }

    public virtual void Enter(ICharacter buyer)
    {
        buyerentity = (MarketNpcBuyer)buyer;
        buyerentity.Anim.CrossFade(npcPayAnim);
        buyerentity.Anim[npcPayAnim].wrapMode = WrapMode.Loop;
        buyerentity.Anim[npcPayAnim].speed = buyerentity.animSpeed;

        // Find returns null when no point has this location, so such a point must exist for the
        // path lookup and Add below.
        buyerentity.targetPoint = MarketPathMgr.Instance.targetPoints.Find(v=>v.Location == MarketLocation.ShouYinTai);

        List<MarketPathWaypoint> nodes = MarketPathFinder.GetPathNodes(buyerentity
            , buyerentity.currentPoint, buyerentity.targetPoint, false);
        foreach (var item in nodes)
        {
            nodesArrived.Add(item.transform, false);
        }

        nodesArrived.Add(buyerentity.targetPoint.transform, false);
        // Set before SelectNode, whose ComputeDirection reads passPoint's name.
        passPoint = buyerentity.currentPoint.transform;

        SelectNode();
    }

    public void Process(ICharacter buyer)
    {
        if (buyerentity != null)
        {
            Move();
        }
    }

    public virtual void Exit(ICharacter buyer)
    {
        nodesArrived.Clear();
        nodesArrived = null;
        // Clears the buyer's current state without entering a new one.
        buyerentity.cur_State = null;
    }

    public void Move()
    {
        if (nodesArrived[orientPoint] == false && ArrivedPoint())
        {
            nodesArrived[orientPoint] = true;
            this.passPoint = orientPoint;
            buyerentity.currentPoint = orientPoint.GetComponent<MarketPathWaypoint>();
            SelectNode();
        }

        // Skips the step once every node is reached, which leaves the buyer on the last point.
        if (!buyEnd)
        {
            direction = (orientPoint.localPosition - buyerentity.transform.localPosition).normalized;
            buyerentity.transform.localPosition += direction * Time.fixedDeltaTime * buyerentity.speed;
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
                this.buyEnd = false;
                break;
            }
        }

        if (buyEnd)
        {
            // The end of the path leads to the queue state, not to Exit, so nodesArrived stays
            // intact.
            OnBuyEnd();
            return;
        }
        ComputeDirection();
    }

    protected virtual void OnBuyEnd()
    {
        buyerentity.cur_State = new BuyerPayQueue();
        buyerentity.cur_State.Enter(buyerentity);
    }

    public bool ArrivedPoint()
    {

        return Vector3.Distance(buyerentity.transform.localPosition, orientPoint.localPosition) <= 10;
    }

    public void ComputeDirection()
    {
        Vector3 eulerAngles = buyerentity.GetPathDirection(passPoint.gameObject.name, orientPoint.gameObject.name);
        buyerentity.AvatarParent.transform.localRotation = Quaternion.Euler(eulerAngles);
    }
}
