/*
 * Moves a buyer NPC toward waypoints each frame until every registered waypoint has been reached.
 * Enter records the born point as the last point passed, registers the target point as unreached
 * and picks it as the current goal. After that, each Process call steps toward the goal. On
 * arrival, the waypoint is marked reached, stored as the buyer's current point, and the next
 * unreached one is chosen. Exit empties and releases the waypoint table.
 */
using UnityEngine;
using System.Collections.Generic;
public class BuyerMoveState : IBuyerState
{
	private MarketNpcTestBuyer buyerentity;
	private Transform orientPoint;
	private Transform passPoint;
	public Vector3 direction;
	
	public float animSpeed = 1.5f;
	public float wanderProbability = 50;
	
	/// <summary>
	/// Maps each waypoint to true once it has been reached; SelectNode takes the first key still
	/// false.
	/// </summary>
	private Dictionary<Transform, bool> nodesArrived = new Dictionary<Transform, bool>();
	public bool buyEnd = true;
	public bool canStateChange
	{ get; set; }

	public BuyState state
	{
		get { return BuyState.BuyerPayEnd; }
	}
	
	public bool StateChange(ICharacter buyer, float stateLast)
	{
		return canStateChange;
	}

	//进入此状态时执行
	public void Enter(ICharacter buyer)
	{
		buyerentity = (MarketNpcTestBuyer)buyer;		
		buyerentity.Anim["Walk"].speed = animSpeed;
		passPoint = buyerentity.bornPoint.transform;
		// Dictionary.Add throws if this transform is already a key.
		nodesArrived.Add(buyerentity.targetPoint.transform, false);
		SelectNode();
	}
	//每帧都执行 当处在此状态时一直会执行
	public void Process(ICharacter buyer)
	{
		if(buyerentity != null)
		{
			Move();
		}

	}
	//退出此状态时执行
	public void Exit(ICharacter buyer)
	{
		nodesArrived.Clear();
		nodesArrived = null;
		buyerentity.cur_State = null;
	}
	
	public void Move()
	{		
		// The arrival check runs only while the goal is unreached, so each waypoint's arrival is
		// handled once.
		if(!nodesArrived[orientPoint] && ArrivedPoint())
		{
			//目标点已到达
			nodesArrived[orientPoint] = true;
			passPoint = orientPoint;
			buyerentity.currentPoint = orientPoint.GetComponent<MarketWaypoint>();
			//下一个目标点
			SelectNode();
		}

		// The step is speed × deltaTime along the unit direction; for example, speed 100 at 0.02 s
		// moves 2 units.
		direction = (orientPoint.localPosition - buyerentity.transform.localPosition).normalized;
		buyerentity.transform.localPosition += direction*Time.deltaTime*buyerentity.speed;
			
	}
	
	public void SelectNode()
	{
		// buyEnd stays true when no unreached key remains, and orientPoint then keeps its previous
		// goal.
		buyEnd = true;
		foreach (Transform node in nodesArrived.Keys)
		{
			if(!nodesArrived[node])
			{
				orientPoint = node;
				buyEnd = false;
				break;
			}
		}
	}
	
	//到达目的点
	public bool ArrivedPoint()
	{
		// Any point within 5 local units counts as arrived.
		return Vector3.Distance(buyerentity.transform.localPosition, orientPoint.localPosition) <= 5;
	}
		
	public void ComputeDirection()
	{
		Vector3 passP = passPoint.transform.localPosition;
		Vector3 orientP = orientPoint.transform.localPosition;
		// The target is flattened onto the pass point's z, so only the x/y offset sets the facing;
		// if x or y are equal, neither branch runs and the rotation is left unchanged.
		Vector3 vec = new Vector3(orientP.x,orientP.y,passP.z);
		Quaternion quat = Quaternion.LookRotation((vec - passP).normalized);
		if((vec.x > passP.x && vec.y < passP.y) || (vec.x < passP.x && vec.y > passP.y)) 
		{
			//左上和右下
			buyerentity.AvatarParent.transform.localRotation = Quaternion.Euler(0,quat.eulerAngles.y+45,0);
			
		}
		if((vec.x > passP.x && vec.y > passP.y) || (vec.x < passP.x && vec.y < passP.y))
		{
			//右上和左下
			buyerentity.AvatarParent.transform.localRotation = Quaternion.Euler(0,quat.eulerAngles.y-45,0);

		}
	}
}
