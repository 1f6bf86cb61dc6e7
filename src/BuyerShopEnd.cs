/*
 * Walks a buyer out of a shop along waypoints, then returns it to the pool. Enter maps each path
 * node, in order, to an arrived flag. SelectNode aims at the first node not yet reached. Move
 * steps toward that node and marks it reached within 10 units. When no node is left, SelectNode
 * calls Exit, which clears the map, clears cur_State and pushes the buyer into the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyerShopEnd : IBuyerState
{
	public bool canStateChange
	{
		get;
		set;
	}

	/// <summary>
	/// True when SelectNode found no node left to reach.
	/// </summary>
	public bool shopEnd = true;

	protected MarketNpcBuyer buyerentity;

	protected string npcShopEndAnim = "Walk";

	private Transform orientPoint;

	public Vector3 direction;

	/// <summary>
	/// SelectNode takes key enumeration order as path order. Entries are only added and flagged,
	/// never removed, until Exit clears the map.
	/// </summary>
	protected Dictionary<Transform, bool> nodesArrived = new Dictionary<Transform, bool>();

	protected Transform passPoint;

	public BuyState state
	{
		get
		{
			return BuyState.BuyerShopEnd;
		}
	}

	public bool StateChange(ICharacter buyer, float stateLast)
	{
		return this.canStateChange;
	}

	public void Enter(ICharacter buyer)
	{
		this.buyerentity = (MarketNpcBuyer)buyer;

		buyerentity.Anim.CrossFade(npcShopEndAnim);                                                     //walk anim
		buyerentity.Anim[npcShopEndAnim].wrapMode = WrapMode.Loop;
		buyerentity.Anim[npcShopEndAnim].speed = buyerentity.animSpeed;

		MarketPathWaypoint destPoint = this.buyerentity.targetShop.endPoint;
		// A buyer born at a House waypoint walks back to it instead of to the shop's end point.
		if (buyerentity.BornPoint != null && buyerentity.BornPoint.Location == MarketLocation.House)
		{
			destPoint = buyerentity.BornPoint;
		}
		List<MarketPathWaypoint> pathNodes = MarketPathFinder.GetPathNodes(this.buyerentity, this.buyerentity.currentPoint, destPoint, false);

		foreach (MarketPathWaypoint current in pathNodes)
		{
			this.nodesArrived.Add(current.transform, false);
		}
		this.passPoint = this.buyerentity.currentPoint.transform;
		// Only a MarketWaypoint destination gets its own last entry. Dictionary.Add throws if that
		// transform is already a path node.
		if (destPoint is MarketWaypoint)
		{
			this.nodesArrived.Add(destPoint.transform, false);
		}
		this.SelectNode();
	}

	public void Process(ICharacter buyer)
	{
		if (this.buyerentity != null)
		{
			this.Move();
		}
	}

	public void Exit(ICharacter buyer)
	{
		this.nodesArrived.Clear();
		this.nodesArrived = null;
		this.buyerentity.cur_State = null;
		this.buyerentity.PushInPool();
	}

	public void Move()
	{
		// Arrival is tested only for a node not yet flagged. After marking it, SelectNode either
		// aims at the next node or exits.
		if (!this.nodesArrived[this.orientPoint] && this.ArrivedPoint())
		{
			this.nodesArrived[this.orientPoint] = true;
			this.passPoint = this.orientPoint;
			this.buyerentity.currentPoint = this.passPoint.GetComponent<MarketPathWaypoint>();
			this.SelectNode();
		}
		// The direction is re-aimed every call. Each step is speed times fixedDeltaTime.
		this.direction = (this.orientPoint.localPosition - this.buyerentity.transform.localPosition).normalized;
		this.buyerentity.transform.localPosition += this.direction * Time.fixedDeltaTime * this.buyerentity.speed;
	}

	public void SelectNode()
	{
		this.shopEnd = true;
		using (Dictionary<Transform, bool>.KeyCollection.Enumerator enumerator = this.nodesArrived.Keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Transform current = enumerator.Current;
				if (!this.nodesArrived[current])
				{
					this.orientPoint = current;
					this.shopEnd = false;
					break;
				}
			}
		}
		if (this.shopEnd)
		{
			this.Exit(this.buyerentity);
		}
		else
		{
			this.ComputeDirection();
		}
	}

	public bool ArrivedPoint()
	{
		return Vector3.Distance(this.buyerentity.transform.localPosition, this.orientPoint.localPosition) <= 10f;
	}

	public void ComputeDirection()
	{
		// Facing comes from the buyer's path lookup by the names of the last passed node and the
		// target node, applied as Euler angles.
		Vector3 pathDirection = this.buyerentity.GetPathDirection(this.passPoint.gameObject.name, this.orientPoint.gameObject.name);
		this.buyerentity.AvatarParent.transform.localEulerAngles = pathDirection;
	}
}
