/*
 * Shows one market gift in a dialog and handles buying it or claiming its daily month-card reward.
 * SetUp stores the gift and refreshes the buttons; OnConfirm either claims today's items or starts
 * a payment, whose callback marks the card bought and grants the purchase items. Granted items fly
 * out as doobers, then the user blob is saved and the view refreshed.
 */
using UnityEngine;
using LTComm;
using System.Collections.Generic;

public class MarketGiftPanel : MonoBehaviour
{
	public static MarketGiftPanel Instance;

	private MarketGift m_MarketGift;

	public GameObject BtnBuy;
	public GameObject BtnAlreadyGet;
	public GameObject OjbLeft;

	public UILabel lblBtnBuy;
	public UILabel lblLeftDays;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		MarketHudTween.RaiseTween(HUDTweenType.disperse);
	}

	void OnDestroy()
	{
		MarketHudTween.RaiseReset(HUDTweenType.disperse);
	}

	public void SetUp(MarketGift data)
	{
		// A null gift leaves the previous one and the current display as they are.
		if (data == null)
		{
			return;
		}

		m_MarketGift = data;

		UpdateMsg();
	}

	private void UpdateMsg()
	{

		// Only month gifts update the buttons and labels; other gifts leave the prefab state as it
		// is.
		if (m_MarketGift.isMonth)
		{
			bool isBuying = m_MarketGift.IsBuyed;
			bool isCollectToday = m_MarketGift.CollectToday();
			int leftDay = m_MarketGift.LeftDays;

			if (isBuying)
			{
				// An active card shows the claim button while today is unclaimed and the
				// already-collected button otherwise.
				BtnBuy.SetActive(isCollectToday);
				BtnAlreadyGet.SetActive(!isCollectToday);
				if (isCollectToday)
				{
					lblBtnBuy.GetComponent<LanguageLocalization>().key = "Claim Now";
				}


				if (OjbLeft != null)
				{
					OjbLeft.SetActive(true);
				}
				if (lblLeftDays != null)
				{
					lblLeftDays.text = m_MarketGift.LeftDays.ToString();
				}

			}
			else
			{
				BtnBuy.SetActive(true);
				BtnAlreadyGet.SetActive(false);
				if (LanguageMgr.Instance.CurLanguageType == SystemLanguage.Chinese)
				{
					// Chinese shows the price followed by a yuan suffix; other languages show a
					// dollar prefix. Both use the base price field.
					lblBtnBuy.text = string.Format("{0}元购买", m_MarketGift.price);
				}
				else
				{
					lblBtnBuy.text = string.Format("$ {0}", m_MarketGift.price);
				}

				if (OjbLeft != null)
				{
					OjbLeft.SetActive(false);
				}
			}
		}
	}

	private void OnConfirm()
	{
		// Recording the claim date first makes CollectToday false, so UpdateMsg in giftRewards
		// switches to the already-collected button.
		if (m_MarketGift.isMonth && m_MarketGift.CollectToday())
		{
			m_MarketGift.PrevRewardsDate = SVTime.getServerTime().ToString("yyyyMMdd");
            giftRewards(false);
		}
		else
		{
			// The callback is registered before charging so the payment result reaches this panel.
			PaymentUnityManager.PaymentCallback = OnPayMentGiftCallBack;
			PaymentSDK.getInstance.doCharge(m_MarketGift.payId, 1);
		}
	}

	private void OnPayMentGiftCallBack()
	{
		if (m_MarketGift.isMonth)
		{
			// Only sets the end date when no card is active, so a purchase made during an active
			// card does not restart the 30 days.
			if (!m_MarketGift.IsBuyed)
			{
				m_MarketGift.IsBuyed = true;
			}
		}
		giftRewards(true);
	}

    private void giftRewards(bool rewardsBuying) {
        // true grants the purchase items, false the daily month-card items.
        List<Currency.Item> rewards = rewardsBuying ? m_MarketGift.buyingItems : m_MarketGift.dailyItems;
        int count = rewards.Count;
        Vector3 location = new Vector3(0f, 0f, 5f);
        for (int i=0; i<count; ++i) {
            // Passing the count and index lets each doober be placed as one item of the group.
            DooberReward(location, rewards[i].key, rewards[i].amount, count, i);
        }
        SVGameManager.Instance.SaveUserBlob();
        UpdateMsg();
    }

	private void DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
	{
		// Spawns the reward doober for the item, then places it at loc with a 1 second pause and
		// the current language.
		GameObject myDooberObject = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0f, false, doorAmount, index);
		MyDoober myDoober = myDooberObject.GetComponent<MyDoober>();
		myDoober.transform.position = loc;
		myDoober.pauseTime = 1f;
		myDoober.enableDooberSize = true;
		myDoober.sysLanguage = LanguageMgr.Instance.CurLanguageType;
	}

	void OnClose()
	{
		SVUIManager.Instance.CloseDialog(this.gameObject);
	}
}
