/*
 * Test buyer that walks between two waypoints. When both bornPoint and targetPoint are set,
 * StartMove places it at the born point, pops a bubble naming start and target, and enters a fresh
 * BuyerMoveState. Update passes the buyer to the current state's Process each frame, and OnDestroy
 * calls Exit on it.
 */
using UnityEngine;
using LTComm;
using System.Collections.Generic;

public class MarketNpcTestBuyer : MonoBehaviour, ICharacter
{
	public List<ICommodity> allGoods;
	public ulong joyId;
	public MarketGoodConf targetBuy;
	public static int npcBuyerNumber = 0;
	//----
	public int gender { get; set; }
	public string name = string.Empty;
	public bool isNPC = true;
	public float speed = 20;

	public Transform Tran;
	public Animation Anim;
	public Transform AvatarParent;

	public MarketNpcBubble Bubble;
	public GameObject AnimAvatar;
	public IBuyerState cur_State;

	public string suitStr;

	public MarketPathWaypoint bornPoint;
	public MarketWaypoint currentPoint;
	public MarketPathWaypoint targetPoint;

	/// <summary>
	/// Context-menu copy of StartMove for restarting the walk by hand.
	/// </summary>
	[ContextMenu("重新行走")]
	void Restart()
	{
        if (bornPoint != null && targetPoint != null)
        {
            transform.position = bornPoint.transform.position;

            //目的地描述
            Bubble.ShowTip(string.Format("从{0}到{1}", bornPoint.name, targetPoint.name), true);
            MarketTools.TweenIn(Bubble.gameObject, Bubble.transform.localScale, 0.22f, null, null);

            cur_State = new BuyerMoveState();
            cur_State.Enter(this);
        }
	}

	/// <summary>
	/// Runs on inspector edits, so changing the waypoints restarts the walk.
	/// </summary>
	void OnValidate()
	{
		StartMove();
	}

	public void StartMove()
	{
		if (bornPoint != null && targetPoint != null)
		{
			transform.position = bornPoint.transform.position;

			//目的地描述
			Bubble.ShowTip(string.Format("从{0}到{1}", bornPoint.name, targetPoint.name), true);
            MarketTools.TweenIn(Bubble.gameObject, Bubble.transform.localScale, 0.22f, null, null);

			cur_State = new BuyerMoveState();
			cur_State.Enter(this);      
		}
	}

	void Awake()
	{
	}

	void Start()
	{
	}

	void Update()
	{
		if (cur_State != null)
		{
			cur_State.Process(this);
		}
	}

	void OnDestroy()
	{
		if (cur_State != null)
		{
			cur_State.Exit(this);
		}
	}
}
