/*
 * Shows a purchase dialog for a monthly gift card. SetUp looks up the gift, fills labels and
 * toggles panels by MonthCardCMType (only for gift id 10), and stores four optional callbacks.
 * OnConfirmClick either starts a charge through PaymentSDK, after registering this object's
 * handlers in the static PaymentUnityManager callbacks, or grants today's rewards directly when
 * the card is already owned. Success runs OnPaymentCallback, which grants items through
 * currencyItemsRewards and closes via OnCloseClick. Failure resets PaymentSDK's current-payment
 * fields and, for LiBao, starts a second charge for the unlock gift.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonthCardMobile : MonoBehaviour {

	public GameObject Title_Panel;
	public UISprite Title_Sprite;
	public UILabel Title_Label;
	public UILabel GiftDesc_Label;
	public UILabel PayDesc_Label;
	public GameObject Tejia_Panel;
	public GameObject HuiYuanIntroduce;
	public GameObject XuDing_panel;
	public GameObject YueKaPanel;
	/// <summary>
	/// Element 0 is read without a null check in the Default branches of SetUp, so it must exist
	/// and carry a ShowOrHideUI component.
	/// </summary>
	public GameObject[] arr_btn_buy;
	/// <summary>
	/// Every label in this array receives the gift's previous price; an empty array is skipped by
	/// the Length check.
	/// </summary>
	public UILabel[] Tejia_prev_price;
	public UILabel Tejia_now_price;
	public UILabel pay_Label;
	public UILabel leftDay_Label;
	public UILabel total_desc_Label;
	public GameObject AlreadyGeted;
	public GameObject AlreadyBuyed;
	public GameObject BtnBuy;
	public GameObject BtnCancel;
	public GameObject BtnClose;
	public GameObject PayTabBtns;

	public GameObject itemPanel_2;
	public GameObject itemPanel_3;
	public GameObject itemTotalPanel_2;
	public GameObject itemTotalPanel_3;
	public List<GameObject> itemList_2;
	public List<GameObject> itemList_3;
	public List<GameObject> itemTotalList_2;
	public List<GameObject> itemTotalList_3;
	private int _giftId;
	private int _openPos;
	/// <summary>
	/// Resolved from _giftId in SetUp; used for the Default type's rewards and for price and name
	/// text in every type.
	/// </summary>
	private Currency _gift;
	/// <summary>
	/// Set only in the LiBao branch of SetUp, from the StoreCurrency item's giftid; the LiBao
	/// reward and charge paths read it.
	/// </summary>
	private Currency _unlockGift;
	private MonthCardCMType _monthCardCMType;
	private Action monthCardBuyCallback;
	private Action monthCardCancelCallback;
	private Action monthCardBuySuccessCallback;
	private Action monthCardBuyFailCallback;
	/// <summary>
	/// Static, so one handler is shared by every dialog instance; it is invoked with _unlockGift
	/// after a LiBao payment succeeds.
	/// </summary>
	public static Action<Currency> PayGiftCallBack;

	public GameObject JueseRoot;
	/// <summary>
	/// The type is read as stored when Start runs, so SetUp has to be called before the first frame
	/// for the raise here to match the reset in OnDestroy.
	/// </summary>
	void Start () {
        if (_monthCardCMType == MonthCardCMType.Default)
        {
            HUDTween.RaiseTween (HUDTweenType.disperse);
        }
	}

    void OnDestroy()
    {
        if (_monthCardCMType == MonthCardCMType.Default)
        {
            HUDTween.RaiseReset(HUDTweenType.disperse);
        }
    }

    /// <summary>
    /// The generic item is cast with "as" according to type: Pet for Juese, Icon for Xingxiang,
    /// StoreCurrency for LiBao and string for Others; Default ignores it.
    /// </summary>
    public void SetUp<T>(int giftId, int openPos, MonthCardCMType type, T item,Action confirmCallback = null,Action cancelCallback=null,Action buySuccessCallback=null,Action buyFailCallback = null){
		_giftId = giftId;
		_openPos = openPos;
		_monthCardCMType = type;
		_gift = IAPManager_New.Instance.GetGift (giftId);
		// Only gift id 10 changes the visual state; any other id falls straight through to the
		// callback assignments below.
		if (_giftId == 10) {
			bool isCollectedToday = GameCenter.Instance.MonthCardMobileCollectToday();
			bool isBuyed = GameCenter.Instance.MonthCardMobileBuyed;

			// Default has three states: owned and still collectable today shows the buy button
			// with a claim caption and cancel; owned and already collected shows AlreadyGeted and
			// the close button; not owned shows the price panel and a purchase caption.
			if (_monthCardCMType == MonthCardCMType.Default) {
				if (isBuyed) {
					if (isCollectedToday) {
						if (BtnBuy!=null) {
							BtnBuy.SetActive (true);
						}
						if (AlreadyGeted!=null) {
							AlreadyGeted.SetActive (false);
						}
						if (BtnCancel!=null) {
							BtnCancel.SetActive (true);
						}
						if (BtnClose!=null) {
							BtnClose.SetActive (false);
						}
						// The argument differs by state (2 here, 1 in the not-owned branch);
						// arr_btn_buy[0] must exist for either.
						arr_btn_buy [0].GetComponent<ShowOrHideUI> ().Setup (2);
						pay_Label.text = string.Format ("{0}", "立即领取");
					} else {
						if (BtnBuy!=null) {
							BtnBuy.SetActive (false);
						}
						if (AlreadyGeted!=null) {
							AlreadyGeted.SetActive (true);
						}
						if (BtnCancel!=null) {
							BtnCancel.SetActive (false);
						}
						if (BtnClose!=null) {
							BtnClose.SetActive (true);
						}
					}
					if (PayDesc_Label!=null) {
						PayDesc_Label.text = string.Empty;
					}
					if (Tejia_Panel!=null) {
						Tejia_Panel.SetActive (false);
					}
					if (YueKaPanel!=null) {
						YueKaPanel.SetActive (false);
					}
				} else {
					if (BtnBuy!=null) {
						BtnBuy.SetActive (true);
					}
					if (AlreadyGeted!=null) {
						AlreadyGeted.SetActive (false);
					}
					if (BtnCancel!=null) {
						BtnCancel.SetActive (true);
					}
					if (BtnClose!=null) {
						BtnClose.SetActive (false);
					}
					if (Tejia_Panel!=null) {
						Tejia_Panel.SetActive (true);
					}
					if (YueKaPanel!=null) {
						YueKaPanel.SetActive (false);
					}
					arr_btn_buy [0].GetComponent<ShowOrHideUI> ().Setup (1);
					if (pay_Label!=null) {
						pay_Label.text = string.Format ("{0}", "立即订购");
					}
					if (PayDesc_Label!=null) {
						PayDesc_Label.text = string.Format ("是否花费{0}元/月购买{1}?", _gift.price, _gift.name);
					}
					if (Tejia_prev_price.Length > 0) {
						foreach (var item_nod in Tejia_prev_price) {
							item_nod.text = string.Format ("{0}元/月", _gift.preprice);
						}
					}
					if (Tejia_now_price!=null) {
						Tejia_now_price.text = _gift.price.ToString ();
					}
				}
				if (GiftDesc_Label!=null) {
					GiftDesc_Label.text = string.Format ("可免费领取30天哦！");
				}
				if (Title_Label!=null) {
					Title_Label.text = _gift.name;
				}
				if (AlreadyBuyed!=null) {
					AlreadyBuyed.SetActive (false);
				}
				// Runs in all three Default states, so the item grid reflects whether the card is
				// owned through the quantity logic in populateItems.
				populateItems (_gift);
			} else if (_monthCardCMType == MonthCardCMType.Juese) {
				Pet frameObj = item as Pet;
				if (Title_Label!=null) {
					Title_Label.text = String.Format ("{0}", _gift.name);
				}
				if (GiftDesc_Label!=null) {
					GiftDesc_Label.text = String.Format ("订购{0}即可获赠{1},费用{2}元每月。订购期间每天可以领取金币x2000、现金x20、铲子x5,点击{3}立即购买。",
						_gift.name,
						frameObj.name,
						_gift.price,
						GameCenter.Instance.IsSpecialUser ? "确认支付" :"确定"
					);
				}
				if (pay_Label!=null) {
					pay_Label.text=GameCenter.Instance.IsSpecialUser ? "确认支付" :"确定";
				}
			} else if (_monthCardCMType == MonthCardCMType.Xingxiang) {
				Icon frameObj = item as Icon;
				if (frameObj!=null && PayDesc_Label!=null) {
					PayDesc_Label.text = string.Format ("是否花费{0}元购买{1},免费获得{2}?", _gift.price, _gift.name, frameObj.name);
				}
				if (Title_Label!=null) {
					Title_Label.text = String.Format ("{0}", _gift.name);
				}
				if (GiftDesc_Label!=null) {
					GiftDesc_Label.text = String.Format ("订购{0}即可获赠{1}形象,费用{2}元每月。订购期间每天可以领取金币x2000、现金x20、铲子x5,点击{3}立即购买。",
						_gift.name,
						frameObj.name,
						_gift.price,
						GameCenter.Instance.IsSpecialUser ? "确认支付" :"确定"
					);
				}
				if (pay_Label!=null) {
					pay_Label.text=GameCenter.Instance.IsSpecialUser ? "确认支付" :"确定";
				}
			}else if (_monthCardCMType == MonthCardCMType.LiBao){
				StoreCurrency frameObj = item as StoreCurrency;
				_unlockGift = IAPManager_New.Instance.GetGift(frameObj.giftid);
				// An unlock gift with 2 or 3 items takes this branch and hides the owned,
				// collected and cancel widgets; with, say, 4 items the else branch runs, and
				// populateItems then uses the 3-slot layout because any count other than 2 goes
				// there.
				if (_unlockGift.items.Count == 2 || _unlockGift.items.Count==3) {
					AlreadyBuyed.SetActive (false);
					AlreadyGeted.SetActive (false);
					BtnCancel.SetActive (false);
					Tejia_Panel.SetActive (false);
					if (Tejia_prev_price.Length > 0) {
						foreach (var item_nod in Tejia_prev_price) {
							item_nod.text = _gift.preprice.ToString();
						}
					}
					if (Tejia_now_price!=null) {
						Tejia_now_price.text = _gift.price.ToString ();
					}
					if (GiftDesc_Label!=null) {
						GiftDesc_Label.text = string.Empty;
					}
					if (PayDesc_Label!=null) {
						PayDesc_Label.text = String.Format ("订购{0}即可获赠{1},费用{2}元每月。订购期间每天可以领取金币x2000、现金x20、铲子x5,点击{3}即可获得。",
							_gift.name,
							_unlockGift.name,
							_gift.price,
							GameCenter.Instance.IsSpecialUser ? "确认支付" : "立即购买");
					}
					populateItems(_unlockGift);
				}
				else{
					pay_Label.text="立即购买";
					Tejia_Panel.SetActive(false);
					if (Tejia_prev_price.Length > 0) {
						foreach (var item_nod in Tejia_prev_price) {
							item_nod.text = _gift.preprice.ToString();
						}
					}
					if (Tejia_now_price!=null) {
						Tejia_now_price.text = _gift.price.ToString ();
					}
					if (GiftDesc_Label!=null) {
						GiftDesc_Label.text = String.Format ("订购{0}即可获赠{1},费用{2}元每月。订购期间每天可以领取金币x2000、现金x20、铲子x5,点击{3}即可获得。",
							_gift.name,
							_unlockGift.name,
							_gift.price,
							GameCenter.Instance.IsSpecialUser ? "确认支付" : "立即购买");
					}
					populateItems(_unlockGift);
				}
				// Both LiBao branches use the unlock gift's title as the sprite name and look up
				// the matching atlas by that name.
				if(Title_Sprite!=null){
					Title_Sprite.spriteName = _unlockGift.title;
					Title_Sprite.atlas = SVUIManager.Instance.GetAtlasForSpriteName (_unlockGift.title);
				}
				// Runs after both LiBao branches, so this is the caption that remains, overriding
				// the one set in the else branch.
				if(pay_Label!=null){
					pay_Label.text = GameCenter.Instance.IsSpecialUser ? "确认支付": "立即购买";
				}
			}
			else if(_monthCardCMType ==MonthCardCMType.Others){
				string frameObj = item as string;
				if (Title_Label!=null) {
					Title_Label.text = String.Format ("{0}", _gift.name);
				}
				if (GiftDesc_Label!=null) {
					GiftDesc_Label.text = String.Format ("订购{0}即可获赠{1},费用{2}元每月。订购期间每天可以领取金币x2000、现金x20、铲子x5,点击{3}立即购买。",
						_gift.name,
						frameObj,
						_gift.price,
						GameCenter.Instance.IsSpecialUser ? "确认支付" :"确定"
					);
				}
				if (pay_Label!=null) {
					pay_Label.text=GameCenter.Instance.IsSpecialUser ? "确认支付" :"确定";
				}
			}
			// Hidden for every type, but only when the gift id is 10.
			if(PayTabBtns!=null){
				PayTabBtns.SetActive (false);
			}
		}

		// Each callback is overwritten on every SetUp call, so passing null clears a callback left
		// by an earlier call.
		if (confirmCallback != null) {
			monthCardBuyCallback = confirmCallback;
		} else {
			monthCardBuyCallback = null;
		}
		if (cancelCallback != null) {
			monthCardCancelCallback = cancelCallback;
		} else {
			monthCardCancelCallback = null;
		}
		if (buySuccessCallback != null) {
			monthCardBuySuccessCallback = buySuccessCallback;
		} else {
			monthCardBuySuccessCallback = null;
		}
		if (buyFailCallback != null) {
			monthCardBuyFailCallback = buyFailCallback;
		} else {
			monthCardBuyFailCallback = null;
		}
	}
	//选择月卡点击确认
	public void OnConfirmClick(){
		// Gift ids other than 10 do nothing on confirm.
		if (_giftId == 10) {
			if (!GameCenter.Instance.MonthCardMobileBuyed) {
				// These static handlers are set before the charge starts so the SDK result reaches
				// this dialog.
				PaymentUnityManager.PaymentCallback = OnPaymentMonthCardMobileCallBack;
				PaymentUnityManager.FailCallback = OnPaymentMonthCardMobileFailCallBack;
				int pid = PayConstant.GetPayIdByGift (_gift);
				// Pay id 20 goes through doCharge; every other id goes through doNewCharge, both
				// with the opening position from SetUp.
				if (pid == 20) {
					PaymentSDK.getInstance.doCharge(pid,_openPos);
				} else {
					PaymentSDK.getInstance.doNewCharge (pid, _openPos);
				}
			} else {
				// An owned card grants the day's rewards directly, with no payment, only while
				// today's collection is still open.
				if (GameCenter.Instance.MonthCardMobileCollectToday()) {
					OnPaymentCallback ();
				}
			}
			// Invoked right after the charge is started or the rewards are granted, so it runs
			// before any payment result arrives.
			if(monthCardBuyCallback != null){
				monthCardBuyCallback();
			}
		} 
	}

	void OnPaymentMonthCardMobileFailCallBack()
	{
		// Clears the SDK's record of the current payment so that a later charge starts from -1
		// values.
		PaymentSDK.getInstance.curPayId = -1;
		PaymentSDK.getInstance.curPayType = -1;
		PaymentSDK.getInstance.curPayPos = -1;
		//被购买过 或者 付款失败 关闭界面
		if (monthCardBuyFailCallback != null) {
			monthCardBuyFailCallback();
			if (SVUIManager.Instance != null) {
				SVUIManager.Instance.CloseDialog(gameObject,false,false);
			}else{
				Destroy(gameObject);
			}
		}
		if(_monthCardCMType == MonthCardCMType.LiBao){
			// Replaces the success handler with one that grants the unlock gift's items, sets a
			// PlayerPrefs flag for unlock giftid 1 or 9, notifies PayGiftCallBack and closes the
			// dialog.
			PaymentUnityManager.PaymentCallback = delegate {
				currencyItemsRewards(_unlockGift);
				if(_unlockGift.giftid == 1){
					PlayerPrefs.SetInt("LtFirstPay",1);
					PlayerPrefs.Save();
				}
				if(_unlockGift.giftid == 9){
					PlayerPrefs.SetInt("LtXinShowPay",1);
					PlayerPrefs.Save();
				}
				if(PayGiftCallBack != null)
					PayGiftCallBack(_unlockGift);

				if(SVUIManager.Instance != null)
					SVUIManager.Instance.CloseDialog(gameObject,false,false);
				else{
					Destroy(gameObject);
				}
			};
			// The pay id comes from the unlock gift, not from _gift, with the same 20 versus other
			// split as OnConfirmClick.
			int pid = PayConstant.GetPayIdByGift(_unlockGift);
			if (pid == 20) {
				PaymentSDK.getInstance.doCharge(pid,_openPos);
			} else {
				PaymentSDK.getInstance.doNewCharge (pid, _openPos);
			}
		}
	}
	//点击关闭调用
	void OnCloseClick(){
		// The cancel callback fires only while the card is not owned; after a successful purchase
		// the flag is already true, so closing from OnPaymentCallback skips it.
		if (!GameCenter.Instance.MonthCardMobileBuyed) {
			if(monthCardCancelCallback != null)
				monthCardCancelCallback();
		}
		if (SVUIManager.Instance != null) {
			SVUIManager.Instance.CloseDialog(gameObject,false,false);
		} else {
			Destroy (this.gameObject);
		}
	}
	/// <summary>
	/// The owned flag is set before OnPaymentCallback, so the first day's rewards are granted and
	/// the close that follows does not trigger the cancel callback.
	/// </summary>
	void OnPaymentMonthCardMobileCallBack(){
		GameCenter.Instance.MonthCardMobileBuyed = true;
		//收取第一天的收益
		OnPaymentCallback();
	}
	void OnPaymentCallback(){
		//支付成功后回调
		if(monthCardBuySuccessCallback != null)
			monthCardBuySuccessCallback();

		// Default records today as a yyyyMMdd string, which marks the day as collected, and takes
		// one day off the remaining count.
		if(_monthCardCMType == MonthCardCMType.Default){
			currencyItemsRewards(_gift);
			GameCenter.Instance.MonthCardMobileRewardsPrevDate = DateTime.Today.ToString("yyyyMMdd");
			GameCenter.Instance.MonthCardCMLeftDays--;
		}else if(_monthCardCMType == MonthCardCMType.LiBao){
			currencyItemsRewards(_unlockGift);
			// This path checks _unlockGift.id, while the failure-path handler checks giftid.
			if(_unlockGift.id == 1){
				PlayerPrefs.SetInt("LtFirstPay",1);
				PlayerPrefs.Save();
			}
			if(_unlockGift.id == 9){
				PlayerPrefs.SetInt("LtXinShowPay",1);
				PlayerPrefs.Save();
			}
			if(PayGiftCallBack != null)
				PayGiftCallBack(_unlockGift);
		}
		OnCloseClick();
	}
	/// <summary>
	/// Grants each item of the given gift: it spawns a doober for display with addInventory off,
	/// then adds the amount to the currency inventory under the "Gift" source. The user blob is
	/// saved once after all items.
	/// </summary>
	void currencyItemsRewards(Currency currencys){
		foreach(Currency.Item item in currencys.items){
			// The value is rounded up; the next check cuts it down to a multiple of ten when the
			// raw amount divides by 100 but the rounded value does not.
			int amount = Mathf.CeilToInt(item.amount);
			if(item.amount % 100 == 0 && amount % 10 != 0){
				amount = amount/10*10;
			}
			
			// Integer Random.Range excludes the maximum, so each offset is one of -0.50 to 0.49 in
			// steps of 0.01, placed at z -8.
			Vector3 pos=new Vector3(UnityEngine.Random.Range(-50,50)*0.01f,UnityEngine.Random.Range(-50,50)*0.01f,-8.0f);
			
			var d2 = SVUIManager.Instance.CreateDooberForResource(item.key, amount, pos, 0.0f, 0, false).GetComponent<SVDoober>();
			d2.transform.position=pos;
			d2.PauseTime = 1f;
			d2.DisperseOnMap = false;
			d2.TextColor = new Color(1.0f, 1.0f, 1.0f);
			d2.EnableDooberSize = true;
			d2.DefaultPaticleName = "Doober_Sparkle_01";
			d2.addInventory = false;

			InventoryHelper.Currency.Add(item.key, amount, "Gift");
		}
		SVGameManager.Instance.SaveUserBlob();
	}
	/// <summary>
	/// Loads the prefab at the pet's modelUI resource path under JueseRoot with uniform pet.scale,
	/// pushes it to local z -100 and sets it to the UI layer; without a JueseRoot nothing is
	/// loaded.
	/// </summary>
	void LoadJueseModel(Pet pet){
		if (JueseRoot != null) {
			GameObject modelObj = Instantiate(Resources.Load(pet.modelUI)) as GameObject;
			modelObj.transform.parent = JueseRoot.transform;
			modelObj.transform.localScale = new Vector3(pet.scale,pet.scale,pet.scale);
			modelObj.transform.localRotation = new Quaternion(0,-180.0f,0,0);
			modelObj.transform.localPosition = new Vector3(0,0,-100);
			modelObj.layer = LayerMask.NameToLayer ("UI");
		}
	}
	/// <summary>
	/// Exactly 2 items selects the 2-slot panels; any other count, including 1 or 4, selects the
	/// 3-slot panels. The chosen display list needs at least as many entries as there are items,
	/// each with "icon" and "num" children.
	/// </summary>
	void populateItems(Currency gift){
		List<GameObject> dispalyItems = null;
		List<GameObject>totalListItems = null;
		int num = gift.items.Count;
		if (num == 2) {
			if (itemPanel_2 != null)
				itemPanel_2.SetActive (true);
			if (itemPanel_3 != null)
				itemPanel_3.SetActive (false);
			if (itemTotalPanel_2 != null)
				itemTotalPanel_2.SetActive (true);
			if (itemTotalPanel_3 != null)
				itemTotalPanel_3.SetActive (false);
			dispalyItems = itemList_2;
			// The totals row is optional: with a null or empty total list only the per-item icons
			// and counts are filled.
			if (itemTotalList_2 != null && itemTotalList_2.Count > 0){
				totalListItems = itemTotalList_2;
			}
		} else {
			if (itemPanel_2 != null)
				itemPanel_2.SetActive (false);
			if (itemPanel_3 != null)
				itemPanel_3.SetActive (true);
			if (itemTotalPanel_2 != null)
				itemTotalPanel_2.SetActive (false);
			if (itemTotalPanel_3 != null)
				itemTotalPanel_3.SetActive (true);
			dispalyItems = itemList_3;
			if (itemTotalList_3 != null && itemTotalList_3.Count > 0){
				totalListItems = itemTotalList_3;
			}
		}
		for (int i = 0; i < num; i++) {
			Currency.Item item = gift.items [i];
			int amount = Mathf.CeilToInt(item.amount);
			if(item.amount % 100 == 0 && amount % 10 != 0){
				amount = amount/10*10;
			}
			UISprite itemIcon = dispalyItems [i].transform.Find("icon").GetComponent<UISprite> ();
			ProtoInventoryItem inventoryData = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(item.key);
			UIAtlas atlas = SVUIManager.Instance.GetAtlasForSpriteName(inventoryData.icon);
			itemIcon.atlas = atlas;
			itemIcon.spriteName = inventoryData.icon;
			if (totalListItems != null && totalListItems.Count > 0) {
				UISprite totalIconMcFreedom = totalListItems [i].transform.Find ("icon_small").GetComponent<UISprite> ();
				totalIconMcFreedom.atlas = atlas;
				totalIconMcFreedom.spriteName = inventoryData.icon;
				UILabel totalNumLabelMcFreedom = totalListItems [i].transform.Find ("total_num").GetComponent<UILabel>();
				// For Default the two labels show opposite scales: not owned with amount 2000
				// gives the total label "×2000" and the item label "×60000"; once owned they show
				// "×60000" and "×2000". Other types show the plain amount in both.
				if (_monthCardCMType == MonthCardCMType.Default) {
					totalNumLabelMcFreedom.text = GameCenter.Instance.MonthCardMobileBuyed ? "×" + amount * 30 : "×" + amount;
				}else{
					totalNumLabelMcFreedom.text = "×" + amount;
				}

			}
			itemIcon.MakePixelPerfect();
			UILabel countNoLabel = dispalyItems [i].transform.Find ("num").GetComponent<UILabel>();
			if(_monthCardCMType == MonthCardCMType.Default){
				countNoLabel.text = GameCenter.Instance.MonthCardMobileBuyed ? "×" + amount : "×" + amount * 30;
			}else{
				countNoLabel.text = "×" + amount;
			}
			if (total_desc_Label != null) {
				// Set once per item, but the text depends only on the owned flag, so it ends the
				// same whatever the item count.
				total_desc_Label.text = GameCenter.Instance.MonthCardMobileBuyed ? "每月领取":"每日领取";
			}
		}
	}
	void OnMonthCardMobileDetail(){
	}
}
