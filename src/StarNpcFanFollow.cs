/*
 * Makes a fan trail its star along waypoints while keeping a gap. Process sets orientPoint to the
 * next node on the path from the fan's currentPoint to the star's orientPoint and moves on when
 * within 10 units; otherwise it calls Move. Move switches the fan to idle within keepDistance of
 * the star. Otherwise it steps toward orientPoint, but never closer than the gap. When the fan
 * leaves idle, orientPoint is cleared so a fresh node is chosen. The isIdle and isMove flags make
 * each animation switch happen only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarNpcFanFollow : IBuyerState
{
	public bool canStateChange
	{
		get;
		set;
	}

	private MarketStarNpcFans fan;

	public string npcWalkAnim = "Walk";

	public string npcIdleAnim = "idle_char";

	private MarketPathWaypoint orientPoint;

	private bool isIdle;

	private bool isMove;

	private float keepDistance = 70f;

	public BuyState state
	{
		get
		{
			return BuyState.Null;
		}
	}

	public bool StateChange(ICharacter buyer, float stateLast)
	{
		return this.canStateChange;
	}

	public void Enter(ICharacter buyer)
	{
		fan = (MarketStarNpcFans)buyer;

		fan.Anim.CrossFade(npcWalkAnim);                      //main anim
		fan.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;
		fan.Anim[npcWalkAnim].speed = fan.animSpeed;
		// The gap grows by 60 units per index: index 0 keeps 70 units, index 2 keeps 190.
		keepDistance = 70 + fan.curIndex * 60;
	}

	public void Process(ICharacter buyer)
	{
		if (orientPoint == null)
		{
			orientPoint = getNode();
		}
		else
		{
			if (ArrivedPoint())
			{
				fan.currentPoint = orientPoint;
				orientPoint = getNode();
			}
			else
			{
				Move();
			}
		}
	}

	private MarketPathWaypoint getNode()
	{
		MarketPathWaypoint disPoint = fan.curStar.orientPoint;

		// Returns null when the fan is already at the star's node, so Process tries again on the
		// next call.
		if (fan.currentPoint == disPoint)
		{
			return null;
		}
		List<MarketPathWaypoint> pathNodes = MarketPathFinder.GetPathNodes(fan, fan.currentPoint, disPoint, false);
		// The first path node that is not the fan's currentPoint. If the path has none, the star's
		// node is used.
		foreach (MarketPathWaypoint current in pathNodes)
		{
			if (current != fan.currentPoint)
			{
				return current;
			}
		}
		return fan.curStar.orientPoint;
	}

	public void Exit(ICharacter buyer)
	{
	}

	public bool ArrivedPoint()
	{
		return Vector3.Distance(fan.transform.localPosition, orientPoint.transform.localPosition) <= 10f;
	}

	public void ComputeDirection()
	{
		// Facing comes from the config lookup by the names of the current node and the target
		// node.
		Vector3 pathDirection = MarketConfManager.GetPathDirection(fan.currentPoint.gameObject.name, orientPoint.gameObject.name);
		fan.AvatarParent.transform.localRotation = Quaternion.Euler(pathDirection);
	}

	public void Move()
	{
		if (this.orientPoint != null && ArrivedPoint())
		{
			fan.currentPoint = this.orientPoint;
		}
		else
		{
			var dirToTarget = (this.orientPoint.transform.localPosition - fan.transform.localPosition).normalized;
			Vector3 moveDis = dirToTarget * Time.fixedDeltaTime * fan.speed;
			float dis = Vector3.Distance(fan.transform.localPosition, fan.curStar.transform.localPosition);
			if (dis <= keepDistance)
			{
				Idle();
				ComputeDirection();
			}
			else
			{
				if (isIdle)
				{
					isIdle = false;
					// Clearing orientPoint makes the next Process call replan from currentPoint,
					// because the star may have moved.
					orientPoint = null;
				}
				else
				{
					// The step is capped so the fan stops at keepDistance. For example, with
					// distance 80, keepDistance 70, speed 600 and a fixedDeltaTime of 0.02, the
					// step is 10 rather than 12.
					float distance = Mathf.Min(Time.fixedDeltaTime * fan.speed, dis - keepDistance);
					moveDis = distance * dirToTarget;
					Debug.LogError("moveDisMin" + moveDis.magnitude + "_" + (dis - keepDistance));
					// A zero step, meaning exactly at keepDistance, changes neither position nor
					// animation.
					if (moveDis != Vector3.zero)
					{
						fan.transform.localPosition += moveDis;
						ComputeDirection();
						GoAhead();
					}
				}
			}
		}
	}

	private void Idle()
	{
		if (!isIdle)
		{
			isMove = false;
			isIdle = true;
			fan.Anim.CrossFade(npcIdleAnim);                                //idle anim
			fan.Anim[npcIdleAnim].wrapMode = WrapMode.Loop;
			// Only gender 0 fans get their animation speed set.
			if (fan.gender == 0)
			{
				fan.Anim[npcIdleAnim].speed = fan.animSpeed;
			}
		}
	}

	public virtual void GoAhead()
	{
		if (!isMove)
		{
			isIdle = false;
			isMove = true;
			// Turns toward the current target before the walk animation starts.
			ComputeDirection();
			fan.Anim.CrossFade(npcWalkAnim);                             //main anim
			fan.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;
			if (fan.gender == 0)
			{
				fan.Anim[npcWalkAnim].speed = fan.animSpeed;
			}
		}
	}
}
