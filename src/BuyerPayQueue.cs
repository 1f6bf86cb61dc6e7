/*
 * Moves a market buyer through the cashier queue. Enter adds the buyer to SuperMarket's pay queue
 * and takes a slot position from it. Each Process call then does one of two things: it walks the
 * buyer to that slot, or, once CheckPayValid allows paying, it walks the buyer to targetPoint and
 * counts down payTimeTick. Past the halfway mark of the countdown the goods are sold once. When
 * the countdown ends, the mission counter goes up and Exit pops the queue and starts a new
 * BuyerPayEnd state. The payQueue and hasPay flags sit on the buyer entity, not on this state
 * object.
 */
using UnityEngine;

public class BuyerPayQueue : IBuyerState
{
	public bool canStateChange
	{
		get;
		set;
	}

	/// <summary>
	/// Seconds left at the register. It starts at MarketConst.CashierTime in Enter and only drops
	/// once the buyer stands at the register.
	/// </summary>
	public float payTimeTick;

	protected MarketNpcBuyer buyerentity;

	/// <summary>
	/// Set once in Enter, so it is not recomputed while the buyer waits in line.
	/// </summary>
	public Vector3 queueTargetPosition;

	private string npcQueueWalkAnim = "Walk";
	private string npcQueueIdleAnim = "idle_char";

	public BuyState state
	{
		get
		{
			return BuyState.BuyerPayQueue;
		}
	}

	/// <summary>
	/// Ignores both arguments and returns only the externally set flag.
	/// </summary>
	public bool StateChange(ICharacter buyer, float stateLast)
	{
		return this.canStateChange;
	}

	public BuyerPayQueue()
	{
	}

	public virtual void Enter(ICharacter buyer)
	{
		this.buyerentity = (MarketNpcBuyer)buyer;

		buyerentity.Anim.CrossFade(npcQueueWalkAnim);                                                    //walk anim
		buyerentity.Anim[npcQueueWalkAnim].wrapMode = WrapMode.Loop;
		buyerentity.Anim[npcQueueWalkAnim].speed = buyerentity.animSpeed;

		MarketCashier.ShowTip(NpcBubbleType.Cashier, NpcBubbleKey.InPayQueue);
		// The buyer is pushed before ComputePositionInQueue runs, so its slot is computed with the
		// buyer already in the queue.
		SuperMarket.Instance.PushNpcInPayQueue(this.buyerentity);
		this.payTimeTick = MarketConst.CashierTime;
		this.queueTargetPosition = SuperMarket.Instance.ComputePositionInQueue(this.buyerentity);
	}

	public void Process(ICharacter buyer)
	{
		// If paying is allowed, the buyer heads to targetPoint. Otherwise it walks to or waits at
		// its queue slot.
		if (CheckPayValid())
		{
			if (Vector3.Distance(this.buyerentity.transform.localPosition, this.buyerentity.targetPoint.transform.localPosition) > 10f)
			{
				if (!buyerentity.Anim.IsPlaying(npcQueueWalkAnim))
				{
					buyerentity.Anim.CrossFade(npcQueueWalkAnim);                 //walk anim
					buyerentity.Anim[npcQueueWalkAnim].wrapMode = WrapMode.Loop;
					buyerentity.Anim[npcQueueWalkAnim].speed = buyerentity.animSpeed;
				}
				// Steps along the fixed negative cashierQueueDirection rather than straight at
				// targetPoint. With speed 100 and a fixedDeltaTime of 0.02 that is 2 units per
				// call.
				this.buyerentity.transform.localPosition -= MarketConst.cashierQueueDirection * Time.fixedDeltaTime * this.buyerentity.speed;
			}
			else
			{
				// Faces a fixed 45 degree yaw while standing at the register.
				this.buyerentity.AvatarParent.transform.localRotation = Quaternion.Euler(0f, 45f, 0f);
				if (!buyerentity.Anim.IsPlaying(npcQueueIdleAnim))
				{
					buyerentity.Anim.CrossFade(npcQueueIdleAnim);                     //idle anim
					buyerentity.Anim[npcQueueIdleAnim].wrapMode = WrapMode.Loop;
					buyerentity.Anim[npcQueueIdleAnim].speed = buyerentity.animSpeed;
				}
				if (this.payTimeTick > 0f)
				{
					this.payTimeTick = this.payTimeTick - Time.fixedDeltaTime;
					// The payQueue flag makes the sell timer, the name-label hiding and the
					// buyerComlete callback run only on the first countdown tick.
					if (!this.buyerentity.payQueue)
					{
						MarketCashier.Instance.ShowSellTimer();
						if (this.buyerentity.gameObject.GetComponent<MarketStarNpcBuyer>() != null)
						{
							this.buyerentity.gameObject.GetComponent<MarketStarNpcBuyer>().NPCNameText.gameObject.SetActive(false);
						}
						this.buyerentity.payQueue = true;
						if (this.buyerentity.buyerComlete != null)
						{
							this.buyerentity.buyerComlete();
						}
					}
					// The sale fires once the countdown passes its halfway point. For example,
					// with CashierTime 4 it fires once payTimeTick falls below 2. hasPay stops it
					// repeating on later ticks.
					if (this.payTimeTick < MarketConst.CashierTime * 0.5f && !this.buyerentity.hasPay)
					{
						this.buyerentity.targetShelf.SellOneGoods(this.buyerentity);
						MarketCashier.ShowTip(NpcBubbleType.Cashier, NpcBubbleKey.InPay);
						this.buyerentity.hasPay = true;
					}
				}
				else
				{
					// Reached when the countdown hits zero or below: the payment is reported, the
					// name label is restored and the state ends.
					MarketMissionManager.instance.OnMissionProcessChanged(MissionEnums.PaySuccess, 1);
					if (this.buyerentity.gameObject.GetComponent<MarketStarNpcBuyer>() != null)
					{
						this.buyerentity.gameObject.GetComponent<MarketStarNpcBuyer>().NPCNameText.gameObject.SetActive(true);
					}
					Exit(buyer);
				}
			}
		}
		else
		{
			if (Vector3.Distance(this.buyerentity.transform.localPosition, this.queueTargetPosition) > 10f)
			{
				if (!buyerentity.Anim.IsPlaying(npcQueueWalkAnim))
				{
					buyerentity.Anim.CrossFade(npcQueueWalkAnim);                 //walk anim
					buyerentity.Anim[npcQueueWalkAnim].wrapMode = WrapMode.Loop;
					buyerentity.Anim[npcQueueWalkAnim].speed = buyerentity.animSpeed;
				}
				// The direction is recomputed each call toward the slot, and only its yaw is
				// applied to the avatar.
				var dir = (this.queueTargetPosition - this.buyerentity.transform.localPosition).normalized;
				this.buyerentity.transform.localPosition += dir * Time.fixedDeltaTime * this.buyerentity.speed;
				Quaternion targetRotation = Quaternion.LookRotation(dir);
				this.buyerentity.AvatarParent.transform.localRotation = Quaternion.Euler(0, targetRotation.eulerAngles.y, 0);
			}
			else
			{
				if (!buyerentity.Anim.IsPlaying(npcQueueIdleAnim))
				{
					buyerentity.Anim.CrossFade(npcQueueIdleAnim);                     //idle anim
					buyerentity.Anim[npcQueueIdleAnim].wrapMode = WrapMode.Loop;
					buyerentity.Anim[npcQueueIdleAnim].speed = buyerentity.animSpeed;
				}
				this.buyerentity.AvatarParent.transform.localRotation = Quaternion.Euler(0f, 45f, 0f);
			}
		}
	}

	/// <summary>
	/// Virtual so subclasses can change when a queued buyer may start paying.
	/// </summary>
	protected virtual bool CheckPayValid()
	{
		return SuperMarket.Instance.canPayFromPayQueue(this.buyerentity);
	}

	/// <summary>
	/// Frees the queue entry, shows the wallet, and replaces the buyer's cur_State with a fresh
	/// BuyerPayEnd that is entered immediately.
	/// </summary>
	public virtual void Exit(ICharacter buyer)
	{
		SuperMarket.Instance.PopNpcFromPayQueue();
		this.buyerentity.wallet.gameObject.SetActive(true);
		this.buyerentity.cur_State = new BuyerPayEnd();
		this.buyerentity.cur_State.Enter(buyer);
	}

	private void Rotate()
	{
	}
}
