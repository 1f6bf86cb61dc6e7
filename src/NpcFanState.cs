/*
 * Moves the fans who come with a star NPC through a chain of states. Each state hands the fan on
 * by setting its cur_State and calling Enter on the new state. A fan waits in StarNpcFanWait until
 * MarketStarNpcManager.isStarNpcInMarket turns true. It then either follows the star in
 * StarNpcFanSurround, or, after a staggered delay, walks to the "welcome" object in
 * StarNpcFanGoToBuy and carries on as a shopper through StarNpcFanStroll. Surrounding fans switch
 * to StarNpcFanLeave once the flag turns false again, and that state destroys the fan at the end
 * of its path.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Straight-line walk from wherever the fan stands to the local position of the "welcome" object,
/// with no path finding; it ends itself the first time the fan comes within 10 units.
/// </summary>
public class StarNpcFanGoToBuy : IBuyerState
{
    public bool canStateChange { get; set; }

    public BuyState state
    {
        get { return BuyState.Null; }
    }

    private MarketStarNpcFans fan;

    /// <summary>
    /// Read once in Enter, so moving the "welcome" object afterwards does not change where the fan
    /// heads.
    /// </summary>
    private Vector3 targetPos;

    public string npcWalkAnim = "Walk";
    public string npcIdleAnim = "idle_char";

    float MaxSpeed = 100;

    /// <summary>
    /// isIdle and isMove make the walk and idle animation switches run once per change of movement
    /// rather than on every call; isIdle also keeps Idle from calling Exit a second time.
    /// </summary>
    private bool isIdle;
    private bool isMove;
    private bool waitMove;


    public bool StateChange(ICharacter buyer, float stateLast)
    {
        return canStateChange;
    }

    public void Enter(ICharacter buyer)
    {
        fan = (MarketStarNpcFans)buyer;
        fan.Anim.CrossFade(npcWalkAnim);
        fan.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;
        fan.Anim[npcWalkAnim].speed = fan.animSpeed;
        // GameObject.Find needs an active object named "welcome"; its localPosition is compared
        // with the fan's localPosition, so the distance test only holds if both share a parent
        // space.
        var overTarget = GameObject.Find("welcome").transform;
        targetPos = overTarget.localPosition;
    }

    public void Process(ICharacter buyer)
    {
        Move();
    }

    public void Exit(ICharacter buyer)
    {
        // Puts the fan on the waypoint graph at the same "welcome" object it just walked to, so
        // the stroll that follows can path-find from there.
        fan.currentPoint = GameObject.Find("welcome").GetComponent<MarketPathWaypoint>();
        fan.ChooseIntentBuy();
        fan.isNpcInMarket = true;
        // Exit enters the next state itself, so callers must not replace cur_State again
        // afterwards.
        fan.cur_State = new StarNpcFanStroll();
        fan.cur_State.Enter(fan);
    }

    public void Move()
    {
        var nowPos = fan.transform.localPosition;
        var dis = targetPos - nowPos;
        if (dis.magnitude > 10)
        {
            GoAhead();
            if (!waitMove)
            {
                // The step is clamped to the remaining distance so it never overshoots: with speed
                // 200 and a fixed step of 0.02 the fan moves 4 units per call, so from 12 units
                // away it lands at 8, inside the 10-unit stop radius.
                dis = dis.normalized * Mathf.Min(dis.magnitude, Time.fixedDeltaTime * fan.speed);
                fan.transform.localPosition += dis;
                fan.ComputeRotationWithMoveDelta(dis);
            }
        }
        else
        {
            Idle();
        }
    }

    void Idle()
    {
        if (!isIdle)
        {
            isMove = false;
            isIdle = true;
            fan.Anim.CrossFade(npcIdleAnim);
            fan.Anim[npcIdleAnim].wrapMode = WrapMode.Loop;
            if (fan.gender == 0)
            {
                fan.Anim[npcIdleAnim].speed = fan.animSpeed;
            }
            // Arrival idles the fan and hands it straight to the stroll state, whose Enter
            // cross-fades back to the walk clip.
            Exit(fan);
        }
    }

    public virtual void GoAhead()
    {
        if (!isMove)
        {
            isIdle = false;
            isMove = true;
            waitMove = true;

            // fan is assigned in Enter, so waitMove is cleared in the same call and movement
            // starts at once; the animation speed is set only for gender 0.
            if (fan != null)
            {
                waitMove = false;
                fan.Anim.CrossFade(npcWalkAnim);
                fan.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;
                if (fan.gender == 0)
                {
                    fan.Anim[npcWalkAnim].speed = fan.animSpeed;
                }
            }
        }
    }

}
/// <summary>
/// Reuses the pay-end walk-out logic for a fan. It starts from the "welcome" waypoint and follows
/// the MarketPathFinder path to getNpcBackTarget(). On Exit it destroys the fan's GameObject
/// instead of handing it to another state.
/// </summary>
public class StarNpcFanLeave : BuyerPayEnd
{
    public bool StateChange(ICharacter buyer, float stateLast)
    {
        return canStateChange;
    }

    public override void Enter(ICharacter buyer)
    {
        buyerentity = (MarketNpcBuyer)buyer;

        buyerentity.Anim.CrossFade(npcPayEndAnim);
        buyerentity.Anim[npcPayEndAnim].wrapMode = WrapMode.Loop;
        buyerentity.Anim[npcPayEndAnim].speed = buyerentity.animSpeed;
        buyerentity.currentPoint = GameObject.Find("welcome").GetComponent<MarketPathWaypoint>();
        var target = getNpcBackTarget();
        List<MarketPathWaypoint> nodes = MarketPathFinder.GetPathNodes(buyerentity, buyerentity.currentPoint, target, false);
        foreach (MarketPathWaypoint node in nodes)
        {
            nodesArrived.Add(node.transform, false);
        }

        passPoint = buyerentity.currentPoint.transform;
        // Only a MarketWaypoint target is appended as an extra node after the path nodes.
        if (target is MarketWaypoint)
            nodesArrived.Add(target.transform, false);
        SelectNode();
    }
    public override void Exit(ICharacter buyer)
    {
        nodesArrived.Clear();
        // Once nodesArrived is nulled, this instance must not be entered or processed again.
        nodesArrived = null;
        GameObject.Destroy(buyerentity.gameObject);
    }
}

/// <summary>
/// Fan variant of the star stroll: when strolling ends it goes straight to the generic BuyerGotoBuy
/// and skips the StarBuyerBuy.TryRetarget call the base Exit makes.
/// </summary>
public class StarNpcFanStroll : StarBuyerStroll
{
    public override void Exit(ICharacter buyer)
    {
        nodesArrived.Clear();
        nodesArrived = null;
        buyerentity.cur_State = new BuyerGotoBuy();
        buyerentity.cur_State.Enter(buyerentity);
    }
}

/// <summary>
/// Keeps the fan near the star: each Process steers toward curStar's local position plus the fan's
/// own starOffset. It hands the fan to StarNpcFanLeave once MarketStarNpcManager.isStarNpcInMarket
/// is false.
/// </summary>
public class StarNpcFanSurround : IBuyerState
{
    public bool canStateChange { get; set; }

    public BuyState state { get { return BuyState.Null; } }

    MarketStarNpcFans fan;

    public string npcWalkAnim = "Walk";
    public string npcIdleAnim = "idle_char";
    float MaxSpeed = 200;

    public bool StateChange(ICharacter buyer, float stateLast)
    {
        return canStateChange;
    }

    public void Enter(ICharacter buyer)
    {
        fan = (MarketStarNpcFans)buyer;
        fan.Anim.CrossFade(npcWalkAnim);
        fan.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;
        fan.Anim[npcWalkAnim].speed = fan.animSpeed;
    }

    public void Process(ICharacter buyer)
    {
        Move();
        if (!MarketStarNpcManager.isStarNpcInMarket)
        {
            Exit(fan);
        }
    }

    public void Exit(ICharacter buyer)
    {
        fan.cur_State = new StarNpcFanLeave();
        fan.cur_State.Enter(fan);
    }


    private bool isIdle;
    private bool isMove;
    private bool waitMove;

    public void Move()
    {
        Vector3 nowPos = fan.transform.localPosition;
        // There are two stop rules. A positive StopDistance idles the fan whenever it is that
        // close to the star itself, whatever its offset. Otherwise the fan idles within 1 unit of
        // its offset slot. With StopDistance 0 only the second rule applies.
        if (fan.StopDistance > 0 && Vector3.Distance(fan.curStar.transform.localPosition, nowPos) <= fan.StopDistance)
        {
            Idle();
            return;
        }

        Vector3 targetPos = fan.curStar.transform.localPosition + fan.starOffset;
        var dis = targetPos - nowPos;
        if (dis.magnitude > 1)
        {
            GoAhead();
            if (!waitMove)
            {
                dis = dis.normalized * Mathf.Min(dis.magnitude, Time.fixedDeltaTime * fan.speed);
                fan.transform.localPosition += dis;
                fan.ComputeRotationWithMoveDelta(dis);
            }
        }
        else
        {
            Idle();
        }
    }
    public void ComputeDirection()
    {
        if (!waitMove)
        {
        }
    }

    void Idle()
    {
        if (!isIdle)
        {
            isMove = false;
            isIdle = true;
            fan.Anim.CrossFade(npcIdleAnim);
            ComputeDirection();
            fan.Anim[npcIdleAnim].wrapMode = WrapMode.Loop;
            if (fan.gender == 0)
            {
                fan.Anim[npcIdleAnim].speed = fan.animSpeed;
            }
            // Faces the fan the way the star faces, plus a random yaw of up to 15 degrees either
            // side, so the result differs per fan.
            fan.AvatarParent.localRotation = Quaternion.Euler(fan.curStar.AvatarParent.localRotation.eulerAngles + Vector3.up * Random.Range(-15f, 15f));
        }

    }

    public virtual void GoAhead()
    {
        if (!isMove)
        {
            isIdle = false;
            isMove = true;
            waitMove = true;

            // Movement starts only after a random delay drawn from fan.ReactionDelayRange. Until
            // the callback clears waitMove, Move skips the position update, so the fan reacts to
            // the star with a lag. The switch is skipped if fan is null when the delay ends.
            CoroutineHelper.StartYieldWaitSecondsCallback(fan.ReactionDelayRange.getRandom(), () =>
            {
                if (fan != null)
                {
                    waitMove = false;
                    ComputeDirection();
                    fan.Anim.CrossFade(npcWalkAnim);
                    fan.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;
                    if (fan.gender == 0)
                    {
                        fan.Anim[npcWalkAnim].speed = fan.animSpeed;
                    }
                }
            });
        }
    }
}

/// <summary>
/// Holds a fan in place while the star arrives. It faces one of two diagonals depending on which
/// side of the door-to-welcome line it stands. It switches to the talk1 clip once the star has left
/// StarBuyerEnter, and leaves when isStarNpcInMarket becomes true.
/// </summary>
public class StarNpcFanWait : IBuyerState
{
    public bool canStateChange { get; set; }

    public BuyState state { get { return BuyState.Null; } }

    MarketStarNpcFans fan;

    bool playAni;
    bool isExit;
    string idleAni = "idle_char";
    string jumpAni = "talk1";

    public bool StateChange(ICharacter buyer, float stateLast)
    {
        return canStateChange;
    }

    public void Enter(ICharacter buyer)
    {
        fan = (MarketStarNpcFans)buyer;
        fan.Anim.CrossFade(idleAni);
        fan.Anim[idleAni].wrapMode = WrapMode.Loop;
        fan.Anim[idleAni].speed = fan.animSpeed;
        var target = GameObject.Find("welcome").transform.position;
        var door = GameObject.Find("Door").transform.position;

        var dir1 = target - door;
        dir1.z = 0;
        // dir2 is dir1 turned a quarter turn about z, and the sign of the dot product tells the
        // side: with the door at (0,0) and welcome at (0,10), dir2 is (10,0); a fan at (5,0) gives
        // dot 50, so it faces (-1,1,0).
        var dir2 = Quaternion.Euler(Vector3.back * 90) * dir1;
        var dir3 = fan.transform.position - door;
        dir3.z = 0;
        var dot = Vector3.Dot(dir3, dir2);
        if (dot < 0)
        {
            fan.ComputeRotationWithMoveDelta(new Vector3(1, -1, 0));
        }
        else
        {
            fan.ComputeRotationWithMoveDelta(new Vector3(-1, 1, 0));
        }
    }

    public void Process(ICharacter buyer)
    {
        // ToAni is guarded by playAni, so the clip switch happens once; if the model has no talk1
        // clip the fan keeps idling.
        if (!(fan.curStar.cur_State is StarBuyerEnter))
            ToAni();
        if (MarketStarNpcManager.isStarNpcInMarket)
        {
            Exit(buyer);
        }
    }

    void ToAni()
    {
        if (!playAni)
        {
            playAni = true;
            if (fan.Anim.GetClip(jumpAni) != null)
            {
                fan.Anim.CrossFade(jumpAni);
                fan.Anim[jumpAni].wrapMode = WrapMode.Loop;
                fan.Anim[jumpAni].speed = fan.animSpeed;
            }
        }
    }

    public void Exit(ICharacter buyer)
    {
        // Process keeps calling Exit while the flag is true, including during the delay below when
        // cur_State is still this state, so isExit makes the transition happen once.
        if (!isExit)
        {
            isExit = true;
            if (GlobalConfigSingleton.config.StarFansSurround)
            {
                fan.cur_State = new StarNpcFanSurround();
                fan.cur_State.Enter(buyer);
            }
            else
            {
                var time = fan.ToDoorTimeDelay + fan.curIndex * fan.ToDoorTimeInterval + fan.ToDoorTimeRandom.getRandom();
                CoroutineHelper.StartYieldWaitSecondsCallback(time, () =>
                {
                    fan.cur_State = new StarNpcFanGoToBuy();
                    fan.cur_State.Enter(buyer);
                });
            }
        }
    }

}
