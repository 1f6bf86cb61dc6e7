/*
 * Keeps a buyer wandering from shelf to shelf. Enter plans a path from currentPoint to
 * targetPoint, and Move walks toward the first node not yet reached. On arrival Move marks the
 * node, shows an entry tip if the buyer stepped from an outer waypoint to an inner one, and picks
 * the next node. In Normal mode the buyer then pauses for pauseTime seconds; in Burst mode the
 * pause ends at once. After the last node a random shelf becomes the new targetPoint and the path
 * is replanned, so the state does not end on its own. Exit does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyerWander : IBuyerState
{
	public bool canStateChange
	{
		get;
		set;
	}

	private MarketNpcBuyer buyerentity;

	public Transform orientPoint;

	public Transform passPoint;

	public Vector3 direction;

	/// <summary>
	/// Set by Move after a node is reached and cleared by GoAhead. While it is true, Process counts
	/// down instead of moving.
	/// </summary>
	public bool pause;

	private Dictionary<Transform, bool> nodesArrived = new Dictionary<Transform, bool>();

	/// <summary>
	/// True when SelectNode finds every node already reached.
	/// </summary>
	public bool ArrivedEnd = true;

	public float wanderProbability = 50f;

	/// <summary>
	/// Counted down in Process while paused, and reset to 1 second by GoAhead. It also sets the
	/// delay of the entry tip.
	/// </summary>
	public float pauseTime = 1f;

	public BuyState state
	{
		get
		{
			return BuyState.BuyerWander;
		}
	}

	public bool StateChange(ICharacter buyer, float stateLast)
	{
		return this.canStateChange;
	}

	public void Enter(ICharacter buyer)
	{
		this.buyerentity = (MarketNpcBuyer)buyer;
		List<MarketPathWaypoint> pathNodes = MarketPathFinder.GetPathNodes(this.buyerentity, this.buyerentity.currentPoint, this.buyerentity.targetPoint, false);
		foreach (MarketPathWaypoint current in pathNodes)
		{
			this.nodesArrived.Add(current.transform, false);
		}
		this.passPoint = this.buyerentity.currentPoint.transform;
		this.nodesArrived.Add(this.buyerentity.targetPoint.transform, false);
		// prePoint lets Move detect a step from an outer waypoint onto an inner one.
		this.buyerentity.prePoint = this.buyerentity.currentPoint;
		this.SelectNode();
		this.ComputeDirection();
	}

	public bool ReComputePath()
	{
		// Replans from orientPoint, the node just reached, dropping all earlier flags.
		List<MarketPathWaypoint> pathNodes = MarketPathFinder.GetPathNodes(this.buyerentity, this.orientPoint.GetComponent<MarketPathWaypoint>(), this.buyerentity.targetPoint, false);
		nodesArrived.Clear();
		foreach (MarketPathWaypoint current in pathNodes)
		{
			nodesArrived.Add(current.transform, false);
		}
		this.nodesArrived.Add(this.buyerentity.targetPoint.transform, false);
		this.SelectNode();
		this.ComputeDirection();
		return true;
	}

	public void GoAhead()
	{
		this.pause = false;
		this.pauseTime = 1f;
		this.ComputeDirection();
	}

	public void Process(ICharacter buyer)
	{
		if (this.buyerentity != null && !this.pause)
		{
			this.Move();
		}
		else
		{
			this.pauseTime -= Time.fixedDeltaTime;
			if (SuperMarket.Mode() == MarketMode.Burst)
			{
				// Burst mode zeroes the pause, so the buyer resumes on the same call.
				this.pauseTime = 0f;
			}
			if (this.pauseTime <= 0f)
			{
				this.GoAhead();
			}
		}
	}

	public void Exit(ICharacter buyer)
	{
	}

	public void Move()
	{
		if (!this.nodesArrived[this.orientPoint] && this.ArrivedPoint())
		{
			this.nodesArrived[this.orientPoint] = true;
			this.passPoint = this.orientPoint;
			this.buyerentity.currentPoint = this.passPoint.GetComponent<MarketPathWaypoint>();
			// The entry tip fires only when the buyer steps from an Outter waypoint onto an Inner
			// one. It is delayed by the current pauseTime through the buyer's coroutine.
			if (this.buyerentity.currentPoint.posType == LocationType.Inner && this.buyerentity.prePoint.posType == LocationType.Outter)
			{
				System.Action a = delegate { 
					MarketCashier.ShowTip(NpcBubbleType.Cashier, NpcBubbleKey.EnterGate);
					buyerentity.ShowBubble(NpcBubbleType.Buyer, NpcBubbleKey.EnterGate, true,string.Empty, false,40, 3, string.Empty);
                };
				buyerentity.StartCoroutine(buyerentity.DelayShowTip(a, pauseTime));
			}
			this.SelectNode();
			// Updated after SelectNode, so the next transition check compares against the node
			// just reached.
			this.buyerentity.prePoint = this.buyerentity.currentPoint;
			// Pauses only in Normal mode, and only when SelectNode left a node to head for.
			// Because replanning resets ArrivedEnd, this also covers the path just replanned.
			if (!this.ArrivedEnd && SuperMarket.Mode() == MarketMode.Normal)
			{
				this.pause = true;
			}
		}
		this.direction = (this.orientPoint.localPosition - this.buyerentity.transform.localPosition).normalized;
		// Uses Time.deltaTime for movement, while the pause countdown uses fixedDeltaTime. For
		// example, at speed 100 and a deltaTime of 0.016 the step is 1.6 units.
		this.buyerentity.transform.localPosition += this.direction * Time.deltaTime * this.buyerentity.speed;
	}

	public void SelectNode()
	{
		this.ArrivedEnd = true;
		using (Dictionary<Transform, bool>.KeyCollection.Enumerator enumerator = this.nodesArrived.Keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Transform current = enumerator.Current;
				if (!this.nodesArrived[current])
				{
					this.orientPoint = current;
					this.ArrivedEnd = false;
					break;
				}
			}
		}
		if (this.ArrivedEnd)
		{
			// The integer Random.Range excludes Count, so any shelf index from 0 to Count-1 can be
			// picked.
			this.buyerentity.targetPoint = SuperMarket.Instance.shelfList[Random.Range(0, SuperMarket.Instance.shelfList.Count)].wayPoint;
			ReComputePath();
		}
		else if (SuperMarket.Mode() == MarketMode.Burst)
		{
			// In Normal mode the turn waits until GoAhead ends the pause; in Burst mode it happens
			// right away.
			this.ComputeDirection();
		}
	}

	public bool ArrivedPoint()
	{
		return Vector3.Distance(this.buyerentity.transform.localPosition, this.orientPoint.localPosition) <= 10f;
	}

	public void ComputeDirection()
	{
		Vector3 pathDirection = this.buyerentity.GetPathDirection(this.passPoint.gameObject.name, this.orientPoint.gameObject.name);
		this.buyerentity.AvatarParent.transform.localRotation = Quaternion.Euler(pathDirection);
	}
}
