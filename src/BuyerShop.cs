/*
 * Runs a buyer's stay inside a shop as three timed phases chosen by the shopComplete, inShop and
 * isLeave flags. On the first Process call the avatar is hidden and the enter-shop notification is
 * raised. After times seconds the avatar reappears and the shop's income is paid in coins. Half a
 * second later an end bubble naming the shop is shown, and Exit switches the buyer to
 * BuyerShopEnd. revert then clears all phase fields.
 */
using UnityEngine;

public class BuyerShop : IBuyerState
{
	public bool canStateChange
	{
		get;
		set;
	}

	protected MarketNpcBuyer buyerentity;

	private bool shopComplete;

	public float timerShop;

	private int times;

	private bool inShop;

	private bool isLeave;

	protected string npcShopAnim = "idle_char";

	private float timerEnterWait;

	private float timerLeaveWait;

	public BuyState state
	{
		get
		{
			return BuyState.BuyerShop;
		}
	}

	public bool StateChange(ICharacter buyer, float stateLast)
	{
		return this.canStateChange;
	}

	public BuyerShop()
	{
	}

	public void Enter(ICharacter buyer)
	{
		this.buyerentity = (MarketNpcBuyer)buyer;

		buyerentity.Anim.CrossFade(npcShopAnim);                            //normal anim
		buyerentity.Anim[npcShopAnim].wrapMode = WrapMode.Loop;
		buyerentity.Anim[npcShopAnim].speed = buyerentity.animSpeed;

		// The integer Random.Range excludes its upper bound, so the stay lasts 5 to 10 whole
		// seconds.
		times = Random.Range(5, 11);

		buyerentity.TryHideClickBubble();
	}

	public void Process(ICharacter buyer)
	{
		if (!shopComplete)
		{
			if (inShop)
			{
				// The shop timers use Time.deltaTime, not the fixed timestep that the walking
				// states use.
				timerShop += Time.deltaTime;
				if (this.timerShop >= (float)times)
				{
					ShowFans(true);
					shopComplete = true;
					buyerentity.AvatarParent.gameObject.SetActive(true);
					this.buyerentity.AvatarParent.transform.localRotation = Quaternion.Euler(0f, 225f, 0f);

					buyerentity.Anim.CrossFade(npcShopAnim);                          //back anim               
					buyerentity.Anim[npcShopAnim].wrapMode = WrapMode.Loop;
					buyerentity.Anim[npcShopAnim].speed = buyerentity.animSpeed;

					// Income is paid only when the buyer has a target shop and InMarket_Self is
					// true.
					if (this.buyerentity.targetShop != null && buyerentity.InMarket_Self)
					{
						int num = this.buyerentity.targetShop.BuyerIncome();
						this.buyerentity.ShopPay(ShopPayCategory.coin, num);
					}
				}
			}
			else
			{
				timerEnterWait += Time.deltaTime;
				// timerEnterWait can never be negative after adding deltaTime, so this branch runs
				// on the very first call.
				if (timerEnterWait >= 0f)
				{
					ShowFans(false);
					this.buyerentity.AvatarParent.gameObject.SetActive(false);
					inShop = true;
					MarketNotifications.RaiseBuyerEnterShop(buyerentity);
				}
			}
		}
		else
		{
			if (!isLeave)
			{
				timerLeaveWait += Time.deltaTime;
				// A half-second pause after coming out before the buyer leaves.
				if (timerLeaveWait >= 0.5f)
				{
					isLeave = true;
					if (buyerentity.InMarket_Self)
					{
						// Reads targetShop without a null check, unlike the income step above.
						string shopName = LanguageConfManager.Instance.GetLanguageStrByKey(buyerentity.targetShop.ShopData.CurShopConf.name);
						buyerentity.ShowBubble(NpcBubbleType.Buyer, NpcBubbleKey.BuyerShopEnd, true, string.Empty, false, 100, 1.5f, shopName);
					}
					Exit(buyer);
				}
			}
		}
	}

	void ShowFans(bool isShow)
	{
		MarketStarNpcFans fans = this.buyerentity.GetComponent<MarketStarNpcFans>();
		if (fans != null)
		{
			fans.FansBG.SetActive(isShow);
		}
	}

	public void Exit(ICharacter buyer)
	{
		buyerentity.AvatarParent.gameObject.SetActive(true);
		buyerentity.cur_State = new BuyerShopEnd();
		buyerentity.cur_State.Enter(buyer);
		// Runs after the new state has been entered, so this object's timers and flags start from
		// zero if it is entered again.
		revert();
	}

	void revert()
	{
		shopComplete = false;
		timerShop = 0f;
		times = 0;
		inShop = false;
		isLeave = false;
		timerEnterWait = 0f;
		timerLeaveWait = 0;
	}
}
