/*
 * Shows one purchasable prize wheel gift: its coin and key amounts, its current and previous
 * price, and the buys left. Start subscribes setup to two static events, so the cell refreshes
 * when buy counts change or a doober finishes, and OnDestroy removes both. init resolves the gift
 * id once, and a click opens the purchase dialog only while buys remain.
 */
using UnityEngine;

public class PrizeWheelGiftCell : MonoBehaviour {

	public UILabel label_coinAmount,
				   label_keyAmount;
	public UILabel label_buyLeftNum;
	public GameObject pricePanel;
	public UILabel label_curPrice;
	public UILabel[] label_prePrice;

    int giftId;
	Currency _gift;
	int _buyAmount = 0;

	public GiftType giftIdType = GiftType.Special_award;

	public GameObject teJiaObj;
	public GameObject buyLeftObj;

	void Start () 
	{
		SocialDailyBonusManager_New.GiftBuyNumChanged += setup;
		MyDoober.FinishCallback += setup;
        init();
    }

	void Update () 
	{
		
	}

	void OnDestroy()
	{
		SocialDailyBonusManager_New.GiftBuyNumChanged -= setup;
		MyDoober.FinishCallback -= setup;
	}

    void init()
    {
        giftId = (int)giftIdType;
        if (PaymentSDK.getInstance.IsCP())
        {
            // In the IsCP case the id is offset by 7, so a type value of 1 would become id 8, and
            // the sale and buys-left markers are hidden.
            giftId += 7;
            teJiaObj.SetActive(false);
            buyLeftObj.SetActive(false);
        }
        _gift = IAPManager_New.Instance.GetGift(giftId);
        setup();
    }

	void setup()
	{
		// A missing gift leaves the labels as the prefab set them.
		if (_gift == null)
			return;

		foreach (Currency.Item item in _gift.items)
		{
			if (item.key.Equals("coin")) {
				label_coinAmount.text = "×" + item.amount;
			} else if (item.key.Equals("key")) {
				label_keyAmount.text = "×" + item.amount;
			}
		}

		populatePrice();

		// TryGetValue sets _buyAmount to 0 when the id is absent, which blocks purchases in
		// OnClick.
		SocialDailyBonusManager_New.Instance.NumGiftBuyList.TryGetValue(giftId, out _buyAmount);
		label_buyLeftNum.text = _buyAmount.ToString();
	}

	void populatePrice()
	{
		// A previous price of zero hides the whole price panel.
		if (_gift.preprice == 0) 
		{
			pricePanel.SetActive (false);
			return;
		}

		label_curPrice.text = _gift.price.ToString();
		label_curPrice.GetComponent<SVLabelFit>().refresh();

		foreach (UILabel label in label_prePrice) {
			label.text = _gift.preprice.ToString ();
		}
	}

	void OnClick()
	{
		// Type "4" gifts only show a toast and are not bought here.
		if (_gift.type.Equals("4")) {
			ToasterHelper.ShowInfoToaster("机会获得" + _gift.name,1.5f);
			return;
		}

		if (_buyAmount > 0)
        {
            IAPManager_New.Instance.OpenGiftDialog (giftId,45,false,false,false, true);
            GiftPackageDialog.PayGiftCallBack += payGiftCallback;
		}
	}

	void payGiftCallback(Currency obj)
	{
		string str = string.Empty;
		switch (giftIdType) 
		{
		case GiftType.Special_award:
			str = "特等奖";
			break;
		case GiftType.First_prize:
			str = "一等奖";
			break;
		case GiftType.Second_prize:
			str = "二等奖";
			break;
		}
    }
}
