/*
 * Runs one store grid cell, which sells either a real-money currency pack or gift (StoreCurrency)
 * or an in-game material bought with coins or keys (ShopMaterial). Each SetGridData overload fills
 * the icon, price, discount and description widgets, and the grid's mode is chosen by which data
 * field is non-null. OnClickBuy starts the purchase for that mode. OnPaymentCallback is its shared
 * completion point: it hands out rewards, records the sale and notifies the parent StorePanel. For
 * materials it also starts GetRewardShow, a two-stage tween chain (GetRewardShow, then collect,
 * then OnDestroy) that flies a copy of the icon to the parent's material tip and removes it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using CYRINO.Dravalin.ZLocalization;
using AlnoLor;
using Holoville.HOTween.Plugins.Core;
using Object = UnityEngine.Object;

public class shopItemGrid : MonoBehaviour
{
	public UISprite shopIcon;
	public UILabel pricelabel;
	public UISprite priceSp;
	public ShowLab justshowLab;
	public UISprite sailTab;
	public UILabel disCount;
	public UILabel itemName;
	public UIForwardEvents _event;
	public StoreCurrency _currencydata;
	public ShopMaterial _materialdata;
	private StorePanel _Parent;
	public GameObject SailedOut;
	
	public SVTooltip TooltipPrefab;
	public GameObject TooltipContainer;
	private SVTooltip _tooltip;
	
	private ProtoInventoryItem Item;
	private string NewIconsName = "chaoshiUI";
	
	/// <summary>
	/// Stores the parent and the drag-event target before the identity check, so re-binding the
	/// same currency object still updates them and skips only the widget setup. When the icon is
	/// marked for download, the icon is set later in loadcompelete and not here.
	/// </summary>
	public void SetGridData(StorePanel Parent, StoreCurrency currency, GameObject dragPanelContents_Event = null)
	{
		
		_Parent = Parent;
		if (dragPanelContents_Event != null && _event != null) {
			_event.target = dragPanelContents_Event;
		}
		if (_currencydata == currency)
			return;
		
		_currencydata = currency;

			if (_currencydata.isNeedDownload) {
				Bundle tmp = BundleDataManager.getBundleById (NewIconsName);
			StartLoader.Instance.LoadAssetFromLocal (tmp.assetname,tmp.androidbundle, loadprocess, loadcompelete ,OnLoadassetError);
			} else {
				shopIcon.spriteName = _currencydata.icon;
				shopIcon.atlas = SVUIManager.Instance.GetAtlasForSpriteName (_currencydata.icon, null);
				
				shopIcon.MakePixelPerfect ();
				if (priceSp != null && _currencydata.type == "gift") {
					// Gift ids map straight to sprite names except 7, which reuses the id-6
					// sprite: giftid 3 gives "price3", and giftid 7 gives "price6".
					priceSp.spriteName = "price"+(_currencydata.giftid == 7?6:_currencydata.giftid);
					priceSp.MakePixelPerfect ();
				}

			}
		
		
		if (pricelabel != null) {
			// The currency symbol depends on platform, store build and language. Only the Windows
			// editor and Android check GoogleSymble.isGoogle; every other platform uses the same
			// suffix-or-dollar rule as the non-Google branch.
			if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android)	{
				if (GoogleSymble.isGoogle) {
					if(GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
					{
						pricelabel.text = "¥ " + _currencydata.price;
					}else if(GameCenter.Instance.GameLanguage == SystemLanguage.Japanese)
					{
						pricelabel.text = "¥ " + _currencydata.price;
					}
					else if(GameCenter.Instance.GameLanguage == SystemLanguage.Korean)
					{
						pricelabel.text = "₩ " + _currencydata.price;
					}
					else{
						pricelabel.text = "$ " + _currencydata.price;
					}
				} else {
					if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese) {
						pricelabel.text = _currencydata.price + "元";
					} else {
						pricelabel.text = "$ " + _currencydata.price;
					}
					
				}
				
			} else {
				if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese) {
					pricelabel.text = _currencydata.price + "元";
				} else {
					pricelabel.text = "$ " + _currencydata.price;
				}
			}
		}
		
		if (itemName != null && _currencydata.type == "gift")
		{
			Currency currgift = IAPManager_New.Instance.GetGift(_currencydata.giftid);
			if(currgift != null)
			{
				itemName.text = currgift.name;
			}
		}
		
		if (sailTab != null)
			sailTab.gameObject.SetActive(_currencydata.ishotSail > 0);
		// The discount badge's parent is visible only for 0 < discount < 10. A discount of 8 shows
		// "8折", while 0 or 10 hides the badge even though the text is still written.
		disCount.transform.parent.gameObject.SetActive(_currencydata.discount < 10 && _currencydata.discount >0);
		disCount.text = _currencydata.discount+"折";

		// desc is used by position: desc[0] is the count text, desc[1] is compared against a
		// literal to choose key or coin visuals, and desc[2] is extra text. Each guard checks the
		// length before indexing.
		if (justshowLab.countIcon != null && currency.desc.Length > 1)
		{
			justshowLab.countIcon.spriteName = currency.desc[1] == "钻" ? "key" : "coin";		
		}
		
		if (justshowLab.countIconMore != null && currency.desc.Length > 1)
		{
			justshowLab.countIconMore.spriteName = currency.desc[1] == "钻" ? "key" : "coin";		
		}
		
		if (justshowLab.countUnit != null && currency.desc.Length > 1)
		{
			if(GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
			{
				justshowLab.countUnit.text = currency.desc[1] == "钻" ? "现金" : "金币";	
			}
			else{
				justshowLab.countUnit.text = currency.desc[1] == "钻" ? "Cash" : "Gold";	
			}
		}

		if (justshowLab.sendMore != null && currency.desc.Length > 2) {
			if(LanguageMgr.Instance.CurLanguageType == SystemLanguage.Chinese )
			{
				justshowLab.sendMore.text = string.Format(@"{0}",currency.desc[2]);	
			}
			else{

				justshowLab.sendMore.text = string.Format(@"{0}",currency.desc[2]);
			}
		}
		
		if (justshowLab.sailCount != null && currency.desc.Length >1) {
			justshowLab.sailCount.text = currency.desc[0];
		}

		if (justshowLab.sailDesc != null)
		{
			justshowLab.sailDesc.text = currency.desc[0];
		}

		
	}
	
	/// <summary>
	/// Progress and error delegates handed to LoadAssetFromLocal; both do nothing.
	/// </summary>
	void loadprocess(float obj)
	{
	}

	void OnLoadassetError(string str)
	{

	}
	
	/// <summary>
	/// Registers the downloaded atlas with SVUIManager only once. A copy already cached on
	/// SocialNet is added only if it is missing from the list; otherwise the atlas is taken from
	/// the loaded object, cached, and added. Afterwards the icons are set from the NewIconsName
	/// atlas and moved to the "StoreShow1" layer.
	/// </summary>
	void loadcompelete(GameObject obj)
	{
		if (SocialNet.Instance.LoadedAtlas != null)
		{
			if(!SVUIManager.Instance.Atlases.Contains(SocialNet.Instance.LoadedAtlas))
			{
				SVUIManager.Instance.Atlases.Add(SocialNet.Instance.LoadedAtlas);
			}
		} 
		else 
		{

			UIAtlas tmp = obj.GetComponent<UIAtlas> ();
			SocialNet.Instance.LoadedAtlas = tmp;
			SVUIManager.Instance.Atlases.Add (SocialNet.Instance.LoadedAtlas);	
		}

		shopIcon.SetSprite (_currencydata.icon, false, true, false, NewIconsName);
		
		shopIcon.gameObject.layer = LayerMask.NameToLayer("StoreShow1");
		Vector3 v = shopIcon.transform.localPosition;
		// Pulls the icon to z = -50 so it draws in front of the rest of the cell.
		v.z = -50f;
		shopIcon.transform.localPosition = v;
		
		if (priceSp != null && _currencydata.type == "gift") {
			priceSp.SetSprite ("price"+(_currencydata.giftid == 7?6:_currencydata.giftid), false, true, false, NewIconsName);
			priceSp.gameObject.layer = LayerMask.NameToLayer("StoreShow1");
		}
		

		if (justshowLab.countIcon != null && _currencydata.desc.Length > 1)
		{
			justshowLab.countIcon.spriteName = _currencydata.desc[1] == "钻" ? "zuanshi1" : "jingbi1";		
			justshowLab.countIcon.gameObject.layer = LayerMask.NameToLayer("StoreShow1");
		}

		if (disCount != null) {
			var parent = disCount.transform.parent;
			if(parent != null)
			{
				UISprite sprite = parent.GetComponent<UISprite>() as UISprite;
				if (sprite != null) {
					sprite.SetSprite (sprite.spriteName, false, true, false, NewIconsName);
					sprite.gameObject.layer = LayerMask.NameToLayer("StoreShow1");
				}
			}
		}
	}

	#region 处理材料UI数据

	/// <summary>
	/// Material overload, with the same early return when the same ShopMaterial is bound again.
	/// Only the first entry of items supplies the displayed amount.
	/// </summary>
	public void SetGridData(StorePanel Parent, ShopMaterial currency, GameObject dragPanelContents_Event = null)
	{
		
		_Parent = Parent;
		if (dragPanelContents_Event != null && _event != null) {
			_event.target = dragPanelContents_Event;
		}
		if (_materialdata == currency)
			return;
		
		_materialdata = currency;
		
		shopIcon.spriteName = _materialdata.icon;
		// If the icon name is not in the sprite's atlas, a fallback sprite is shown instead of an
		// empty one.
		if (shopIcon.GetAtlasSprite () == null) {
			shopIcon.spriteName = "dialogBear";
		}
		
		
		shopIcon.MakePixelPerfect ();
		
		if (itemName != null)
		{
			itemName.text = string.Empty;
		}
		
		if (justshowLab.sailCount != null) {
			justshowLab.sailCount.text = "x" + _materialdata.items[0].amount;
		}

		if (justshowLab.countIcon != null)
		{
			justshowLab.countIcon.spriteName = _materialdata.pricetype == 1 ? "zuanshi1" : "jingbi1";		
		}
		
		if (justshowLab.sendMore != null && currency.desc[2] != null) {
			// Turns a literal backslash-n in the description into a real newline.
			justshowLab.sendMore.text = currency.desc[2].Replace("\\n","\n");
		}
		if (justshowLab.sailDesc != null)
		{
			justshowLab.sailDesc.text = string.Empty;
		}

		// Sold-out state is kept in PlayerPrefs under "matesIDssa" plus the material id, so it
		// survives restarts. OnPaymentCallback writes "suailed"; an unset key reads "unsailed". A
		// sold-out cell hides its price, tab and discount widgets.
		if (PlayerPrefs.GetString("matesIDssa" + _materialdata.id,"unsailed").Equals("suailed")) {
			SailedOut.SetActive (true);
			sailTab.gameObject.SetActive(false);
			pricelabel.transform.parent.gameObject.SetActive(false);
			disCount.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			SailedOut.SetActive (false);
		
			if (pricelabel != null) {
			
						pricelabel.text = _materialdata.price + string.Empty;
			
			}
			
			if (sailTab != null)
				sailTab.gameObject.SetActive(_materialdata.sailtab >0);
			
			if (disCount != null) {
				disCount.transform.parent.gameObject.SetActive(_materialdata.discount < 10 && _materialdata.discount > 0);
				disCount.text = _materialdata.discount + "折";
			}
		}
	
		
	}
	
	#endregion
	
	/// <summary>
	/// Ignored while the intro arrow forbids clicks, and ignored for a material already marked
	/// sold. Material purchases are settled locally in coins or keys; currency purchases go through
	/// the payment SDK or the gift dialog.
	/// </summary>
	public void OnClickBuy()
	{
		if (_Parent.IntroArrow.forceUnclickable)
			return;

		if (_materialdata != null) {
			if (PlayerPrefs.GetString("matesIDssa" + _materialdata.id,"unsailed").Equals("suailed")) {
				return;
			}
		}

		if (_materialdata != null) {


			#region 武器材料

            // Both currency keys come from proto settings. pricetype 1 selects the hard key; any
            // other value selects the soft key.
            string softCostKey = (string)SVProtoDatabase.GetSetting("SoftCostCurrency");
            string hardCostKey = (string)SVProtoDatabase.GetSetting("HardCostCurrency");

			var currency = SVPlayer.Instance.GetInventory ("currency");
			if(currency != null)
			{
				string key = _materialdata.pricetype == 1 ? hardCostKey : softCostKey;
				
				int count = currency.GetCount(key);
				Dictionary<string, int> requirement = new Dictionary<string, int>();
				requirement[key] = (int)_materialdata.price;
				// When the balance is short, a hard-priced item raises the premium-currency
				// prompt. A soft-priced item opens BuyThroughDialog, priced with the remaining
				// cost of the single-entry requirement.
				if (count < _materialdata.price){
					
					if (_materialdata.pricetype == 1)
					{
						SVEngineNotifications.RaiseNeedMorePremiumCurrency("buyMaterial", "storesPanel", (int)_materialdata.price,  null, false, "key");
					}
					else
					{

						string itemtype = "Coin";


						ILocalizerToken ii = ZLoc.TK("Item", itemtype + "_name");
						var txt = ZLoc.T2("Dialogs", "BuyItems_Body", new object[]{"itemName",_materialdata.name,"currency","金币"});

						BuyThroughDialog.Open(
							string.Empty,
							txt,
							ZLoc.T("App", "BuyEm"), InventoryHelper.GetRemainingItemsCost(requirement, currency).ToString(),
							delegate()
						{
			
					
							int cost = 0;
							// DeductRequirements reports the charged amount through cost. On
							// success it is logged with type 57 and the cost in the key argument;
							// on failure the premium prompt is raised for that cost.
							if (InventoryHelper.DeductRequirements(requirement, currency, ref cost, null, "storesPanel"))
							{
							
								OnPaymentCallback();
								if(_materialdata.items != null && _materialdata.items.Count > 0 )
								{
									int itemId = GameCenter.getItemIdByName(_materialdata.items[0].key);
									GameCenter.Instance.SendConsumeTypeLog(itemId,0,cost,57,_materialdata.items[0].amount);
								}
								
							}
							else
							{
								SVEngineNotifications.RaiseNeedMorePremiumCurrency("buyMaterial", "storesPanel", cost, delegate
								                                                   {
									SVDialog old = GetComponent<SVDialog>();
									if(old != null)
									{
										old.CloseDelegate = null;
									}
									
								}, false, "key");
							}
							
						},null,_Parent.buytrough);
						
					}
				}
				else
				{
					// With enough balance the price is removed directly by name ("key" or "coin")
					// before rewarding. Example: pricetype 0 and price 300 logs coin = 300 and
					// keyCount = 0 with type 56.
					InventoryHelper.Currency.Remove( _materialdata.pricetype == 1 ? "key" : "coin",(int)_materialdata.price, "shopItemGrid");

					OnPaymentCallback();

					if(_materialdata.items != null && _materialdata.items.Count > 0 )
					{


						int itemId = GameCenter.getItemIdByName(_materialdata.items[0].key);
						
						int coin = 0;
						int keyCount = 0;
						
						if(_materialdata.pricetype == 1)
						{
							keyCount = (int)_materialdata.price;
						}
						else
						{
							coin = (int)_materialdata.price;
						}


						GameCenter.Instance.SendConsumeTypeLog(itemId,coin,keyCount,56,_materialdata.items[0].amount);
					}
				}

			}
			#endregion
		} else {
			if (_currencydata.type != "gift") {
				if(GameCenter.Instance.IsSpecialUser)
				{
					string itemtype = string.Empty;
					int count =0;
					// Only the last item's key and amount survive the loop, so items [coin 100,
					// key 5] describe the pack as 5 of the "key" wording. An empty list leaves
					// count 0 and the non-key wording.
					foreach (StoreCurrency.Item items in _currencydata.items) {
						itemtype = items.key;
						count = items.amount;
					}
					
					string info = string.Format(@"是否花费{0}元购买{1}{2}?", IAPManager_New.GetChineseNumber((int)_currencydata.price),count, (itemtype == "key" ? "现金" : "金币"));
					string name = string.Format(@"{0}{1}",count, (itemtype == "key" ? "现金" : "金币"));
					// The payment callback is registered inside the block, so for special users it
					// is set only after they accept the confirmation.
					System.Action block = () => {
						PaymentUnityManager.PaymentCallback = OnPaymentCallback;
						DoCharge();
					};
					
					PaymentSDK.getInstance.PaymentSpecialGiftConfirm(info,name,block);
				}
				else{
					PaymentUnityManager.PaymentCallback = OnPaymentCallback;
					DoCharge();
				}
			} else {
				
				
				IAPManager_New.Instance.OpenGiftDialog(_currencydata.giftid, 48, false, false,true, true);
			}
		}
		// Runs after every path that did not return early, including opening the buy-through or
		// gift dialog before any payment happens.
		_Parent.waitTime = 0;
		_Parent.IntroArrow.arrowTips.SetActive(false);
	
	}
	
	private void DoCharge()
	{
		int payid = _currencydata.payid; 
		// The stored tab is zero-based. After adding 1, tab 3 pays by WX, 4 by ZFB and 5 by
		// CHANNEL; 6 and any other value use the default doCharge overload.
		int tab = _currencydata.tab+1;
		if(tab == 6)
		{
			PaymentSDK.getInstance.doCharge(payid, 48);
		}
		else if(tab == 3)
		{
			PaymentSDK.getInstance.doCharge(payid, ChargeType.WX, 48);
		}
		else if(tab == 4)
		{
			PaymentSDK.getInstance.doCharge(payid, ChargeType.ZFB, 48);
		}
		else if(tab == 5)
		{
			PaymentSDK.getInstance.doCharge(payid, ChargeType.CHANNEL, 48);
		}
		else
		{
			PaymentSDK.getInstance.doCharge(payid, 48);
		}
	}
	
	/// <summary>
	/// A null _currencydata means the grid holds a material. In that case every listed item is
	/// awarded, the sold flag is written, and the shared bought-material counter goes up by one.
	/// Currency packs award their own items; gifts award the items of the gift looked up by giftid,
	/// or nothing if it is not found.
	/// </summary>
	private void OnPaymentCallback()
	{
		if (_currencydata == null) {
			

			foreach(ShopMaterial.Item items in _materialdata.items)
			{
				CollectAward(items.key,items.amount,transform.position);
			}

			PlayerPrefs.SetString("matesIDssa" + _materialdata.id,"suailed");

			int b = IAPManager_New.Instance.GetMaterialBuyedCount();
			IAPManager_New.Instance.SetMaterialBuyedCount(b + 1);
			
			SailedOut.SetActive(true);
			sailTab.gameObject.SetActive(false);
			pricelabel.transform.parent.gameObject.SetActive(false);
			disCount.transform.parent.gameObject.SetActive(false);
		
		} else {
			if (_currencydata.type != "gift") {
		
				foreach (StoreCurrency.Item items in _currencydata.items) {
					CollectAward(items.key, items.amount, transform.position);
				}
			} else {
				Currency _curritem = IAPManager_New.Instance.GetGift(_currencydata.giftid);
				if(_curritem != null)
				{
					foreach (Currency.Item items in _curritem.items) {
						CollectAward(items.key, items.amount, transform.position);
					}
				}
			}

			_Parent.RechargeRmb((int)_currencydata.price);
		}
		SVGameManager.Instance.SaveUserBlob (true, false);
		_Parent.waitTime = 0;
		_Parent.IsHadBuyAnything = true;
		_Parent.ShopSoundController.PlayBuyGoodSuccess ();
		_Parent.resetBuyItemAnimator (true);
		// Returns at once for currency grids, so only materials get the fly-in animation.
		GetRewardShow();

		if (_currencydata != null)
		{
			// A unifiedPrice of 0 means none is set, and the plain price is reported instead.
			float price = (_currencydata.unifiedPrice == 0) ? _currencydata.price : _currencydata.unifiedPrice;
			FmRequest.Send(723351, "sfs", new object[]{_currencydata.payid.ToString(), price, GameCenter.ChannelId});
		}
	}


	/// <summary>
	/// Failure counterpart of OnPaymentCallback: it resets the wait timer and plays the fail sound
	/// and animation, without awarding anything.
	/// </summary>
	public void OnCloseBuy() {
		_Parent.waitTime = 0;
		_Parent.ShopSoundController.PlayBuyGoodFail();
		_Parent.resetBuyItemAnimator (false);
	}

	#region tips
	/// <summary>
	/// Acts only when the last UI hit point lies inside this cell's own BoxCollider. Only material
	/// cells show a tooltip, but any valid click resets the parent's wait timer.
	/// </summary>
	private void OnClick()
	{
		Vector3 worldpos = UICamera.lastHit.point;
		
		BoxCollider bc = GetComponent<BoxCollider>();
		if(bc != null)
		{
			if (bc.bounds.Contains(worldpos)) {
				if (_currencydata == null) {
					ShowTooltip ();
				}


				_Parent.waitTime = 0;
			}
		}
		
	}
	
	void ShowTooltip()
	{
		// The item lookup is cached. If descKey is not found, Item stays null, the lookup is
		// repeated on the next click, and no tooltip is shown. Each successful call adds another
		// tooltip.
		if (Item == null)
		{
			var dict = SVProtoDatabase.GetDataByType<ProtoInventoryItem>(true);
			dict.TryGetValue(_materialdata.descKey, out Item);
		}
		
		if (Item != null && TooltipPrefab != null && TooltipContainer != null)
		{
			string tooltipMessage = Item.GetItemName() + "\n" + Item.GetItemDescription();
			_tooltip = SVTooltip.AddTooltip(TooltipContainer, TooltipPrefab.gameObject, tooltipMessage);
		}
	}

	#region 材料提示
	/// <summary>
	/// flyTime scales the first flight, and maxScaleDivisor multiplies the holder's starting scale
	/// for the pop (1.5 times).
	/// </summary>
	float flyTime = .5f;
	float maxScaleDivisor = 1.5f;

	/// <summary>
	/// Any non-zero value skips the shrink step in collect; this value is non-zero.
	/// </summary>
	Vector3 flyPos = new Vector3(.6f,-.1f, -1);
	/// <summary>
	/// Holds the animation root between GetRewardShow, collect and OnDestroy. A newer purchase
	/// replaces it.
	/// </summary>
	GameObject MaterialRewardTips;
	void GetRewardShow()
	{
		if(_materialdata == null)
		{
			return;
		}
		// 奖励的材料
		GameObject materialGetAnimation = NGUITools.AddChild(_Parent.panelTrans.parent.gameObject);

		// The holder is parented under the store panel's parent and placed at the cell's world
		// position. Its child gets its own UIPanel, pushed -200 along z so the clones draw above
		// the grid.
		materialGetAnimation.transform.position = transform.position;
		materialGetAnimation.name = "MaterialReward"+ _materialdata.name;
		
		GameObject go = NGUITools.AddChild(materialGetAnimation);
		go.AddComponent<UIPanel>();
		go.transform.localPosition = Vector3.forward * -200f;
		
		
		// Clones the shop icon at scale 90 and the amount label 50 units below it.
		UISprite materialIcon = NGUITools.AddChild(go, shopIcon.gameObject).GetComponent<UISprite>();
		materialIcon.transform.localScale = Vector3.one * 90f;
		
		UILabel materialAmount = NGUITools.AddChild(go, justshowLab.sailCount.gameObject).GetComponent<UILabel>();
		materialAmount.pivot = UIWidget.Pivot.Center;
		materialAmount.MakePixelPerfect ();
		
		Vector3 lpos = materialAmount.transform.localPosition;
		
		lpos.y -= 50;
		materialAmount.transform.localPosition = lpos;
		
		SVParticleEffectManager effectManager = SVParticleEffectManager.Instance;
		
		// spawn the sparkle effect
		GameObject prefab = effectManager.GetPrefab("Doober_Sparkle_01");
		if (prefab != null)
		{
			Transform effect = NGUITools.AddChild(materialIcon.gameObject, prefab).transform;
			// Only the sparkle's first child is moved to the "StoreShow1" layer.
			effect.GetChild(0).gameObject.layer = LayerMask.NameToLayer("StoreShow1");
		}
		
		// spawn the god rays
		prefab = effectManager.GetPrefab("Doober_Godrays");
		if (prefab != null)
		{
			Transform rays = NGUITools.AddChild(materialIcon.gameObject, prefab).transform;
		}

		
		Sequence tempSequence = new Sequence(new SequenceParms()
		                                     .OnComplete(collect));

		
		
		
		Vector3[] temppos = new Vector3[1];
		temppos[0] = _Parent.panelTrans.parent.position;
		
		
		
		// Stage one: a 0.1 s elastic pop to 1.5 times the scale, then a 0.5 s curved flight to the
		// panel parent's position (flyTime 0.5 × Max(0.75, 1) = 0.5). When it completes, collect
		// runs.
		tempSequence.Append(HOTween.To(materialGetAnimation.transform, 0.1f, new TweenParms()
		                               .Prop("localScale", materialGetAnimation.transform.localScale * maxScaleDivisor)
		                               .Ease(EaseType.EaseInOutElastic)));
		
		tempSequence.Append(HOTween.To(materialGetAnimation.transform, flyTime * Mathf.Max(0.75f, 1), new TweenParms()
		                               .Prop("position", new PlugVector3Path(temppos, PathType.Curved))
		                               .Ease(EaseType.EaseOutExpo)));
		
		
		
		
		
		
		
		tempSequence.Play();
		
		MaterialRewardTips = materialGetAnimation;
	}

	/// <summary>
	/// Stage two: a 0.5 s pause, then 0.375 s to Materialtipstrans while growing to 1.2, then 0.3 s
	/// growing to 2. The alpha tween starts at 0.875 s (0.5 + 0.375), so the fade overlaps the
	/// final growth. OnDestroy runs when the sequence completes.
	/// </summary>
	private void collect()
	{
		if(MaterialRewardTips == null)
		{
			return;
		}

		// 将UI收集到 货币UI上去
		Sequence effect = new Sequence( new SequenceParms()
		                               .OnComplete(OnDestroy));
		
		effect.AppendInterval(.5f);
		
		if(flyPos == Vector3.zero)
		{
			effect.Insert(0.0f, HOTween.To(MaterialRewardTips.transform, .1f, new TweenParms()
			                               .Prop("localScale", Vector3.one*.05f)
			                               .Ease(EaseType.EaseInOutElastic)));
		}
		
		effect.Append( HOTween.To( MaterialRewardTips.transform, .375f, new TweenParms()
		                          .Prop( "position", new PlugVector3Path( new Vector3[]{_Parent.Materialtipstrans.position}, PathType.Curved) )
		                          .Prop( "localScale", Vector3.one * 1.2f )
		                          .Ease( EaseType.EaseInExpo )
		                          ) );
		
		effect.Append( HOTween.To( MaterialRewardTips.transform, .3f, new TweenParms()
		                          .Prop( "localScale", Vector3.one * 2f ) ) );
		
		effect.Insert( .875f, HOTween.To( MaterialRewardTips, .3f, new TweenParms().Prop( "alpha", 0 ) ) );
		
		effect.Play();
	}
	
	/// <summary>
	/// Used as the sequence's completion callback. Unity also calls a method with this name when
	/// the component is destroyed; a null MaterialRewardTips then reaches DestroyImmediate.
	/// </summary>
	void OnDestroy()
	{
		Object.DestroyImmediate(MaterialRewardTips);
	}



	#endregion


	//item is the name（tag）of the item you awarded，value is the nums you received

	void CollectAward(string item, int count, Vector3 pos) {
			// The doober is created at the origin and then moved to the given position at z = -2.
			// It is flagged for store and market-HUD use and does not disperse on the map. The
			// user blob is saved again when it reaches its target.
			SVDoober doober = SVUIManager.Instance.CreateDooberForResource(
				item, count,
				Vector3.zero, 0, 0, true).GetComponent <SVDoober>();
			doober.inStoreBuy = true;
		doober.inMarketHud = true;
			doober.transform.position = new Vector3(pos.x,pos.y,-2.0f);
			doober.PauseTime = 1;
			doober.DisperseOnMap = false;
		   doober.EnableDooberSize = true;
		   doober.DefaultPaticleName = "Doober_Sparkle_01";
        doober.sysLanguage = LanguageMgr.Instance.CurLanguageType;

		doober.reachOutAction = delegate {
			// this callback plays when the doober flies to it
			SVGameManager.Instance.SaveUserBlob (true, false);
		};



	}
	#endregion
}
