/*
 * Runs a scrollable pet shop dialog. UpdateContentItems fills the grid with one BuyPetItem per
 * pet. Each snap of the panel raises OnPanelSnapped, which looks up the pet, plays its appear
 * sound and redraws the labels through UpdateMessage. The arrow handlers and init only set
 * snappedPanel.SelectedItem, so it is the snap event that changes currentPet. OnBuyButtonClick and
 * OnClose pick a purchase route from GameCenter and PaymentSDK flags. Each paid route stores a
 * success delegate in the static PaymentUnityManager callbacks before calling doCharge.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyPetDialog : MonoBehaviour {

	/// <summary>
	/// Set in Start and cleared in OnDestroy, so other code can test whether this dialog exists.
	/// </summary>
	public static BuyPetDialog Instance;
	public UIGrid grid;
	public GameObject item;
	public UILabel nameLabel, descLabel;
	/// <summary>
	/// Grid child index of the selected item. The arrow handlers wrap it around the ends: with 5
	/// children, left from 0 goes to 4 and right from 4 goes to 0.
	/// </summary>
	int index = 0;
	/// <summary>
	/// Set only by OnPanelSnapped. UpdateMessage, OnClose and OnBuyButtonClick read it without a
	/// null check, so they assume a snap has already happened.
	/// </summary>
	Pet currentPet;
	public SVSnappedPanel snappedPanel;
	public UILabel costLabel;
	/// <summary>
	/// Read by key 0..Count-1 in the loops below. UpdateContentItems replaces it with
	/// PetManager.allPetList.
	/// </summary>
	public Dictionary<int, Pet> allPetList = new Dictionary<int, Pet>();

	/// <summary>
	/// Copied from currentPet in UpdateMessage and charged by the locked-pet routes that call
	/// doCharge with payId.
	/// </summary>
	int payId;
	/// <summary>
	/// The current pet's payCost. Labels divide it by 100 with integer division, so 600 and 650
	/// both show as 6.
	/// </summary>
	int payNum;

	/// <summary>
	/// Stays 0 in this class; it is passed as the position argument to doCharge in several routes.
	/// </summary>
	int OpenPos = 0;
	public UILabel levelLabel;
	public UILabel messageLabel;
	public GameObject buyButton;
	/// <summary>
	/// Indexed by Pet.id in PlayAppearSound; an empty entry means the pet has no sound.
	/// </summary>
	public string[] appearSounds;
    private AudioClip audioClip;
	// Use this for initialization
	void Start () {
		// UpdateContentItems must build the grid before init picks a child by index. The
		// PanelSnapped handler is also attached before init sets SelectedItem, so a snap caused by
		// that selection is seen.
		Instance = this;
		index = 0;
		HUDTween.RaiseTween(HUDTweenType.disperse);
		UpdateContentItems ();
		SVEngineNotifications.PanelSnapped += OnPanelSnapped;

		// The starting selection is the first unlocked pet when IsCP is true or ShowBtUI is
		// nonzero. Otherwise it is the locked pet with the highest costValue.
		if( PaymentSDK.getInstance.IsCP() ){
            init(getFreePet());
		}else{
			if(GameCenter.Instance.ShowBtUI==0){
	            init(getHighPet());
			}else{
	            init(getFreePet());
			}
		}

		// Music is swapped only when GameRegister is absent; OnDestroy undoes this under the same
		// condition.
		if(GameRegister.Instance==null){
			SVSoundManager.Instance.SetSoundMute(ProtoSoundGroup.Music, SVSoundManager.Instance.musicSoundEventId, true);
			SVSoundManager.Instance.PlaySoundEvent("buyRoleMusic");
			SVSoundManager.Instance.SetSoundVolume(ProtoSoundGroup.Music, "buyRoleMusic", 0.5f);
			
		}
		
	}
    /// <summary>
    /// Returns the first key i whose pet is unlocked. If every pet is locked or the list is empty
    /// it returns 0, the same value as when pet 0 is the unlocked one.
    /// </summary>
    private int getFreePet(){
        int firstPetId = 0;
        for(int i = 0; i < allPetList.Count;i++){
            if(allPetList[i].IsLock==false){
                return i;
            }
        }
        return firstPetId;
    }

    /// <summary>
    /// Returns the key of the locked pet with the greatest costValue. Ties keep the earlier key
    /// because the comparison is strict. For example, locked costs 6, 12, 12 at keys 1, 2, 3 give
    /// 2. If no locked pet costs more than 0, the result is 0.
    /// </summary>
    private int getHighPet()
    {
        int firstPetId = 0,curCost=0;
        for (int i = 0; i < allPetList.Count; i++)
        {
            if (allPetList[i].IsLock == true && curCost < allPetList[i].costValue)
            {
                curCost = allPetList[i].costValue;
                firstPetId = i;
            }
        }
        return firstPetId;
    }

    /// <summary>
    /// The argument is used as a grid child index. It relies on child i matching list key i, which
    /// is how UpdateContentItems adds them.
    /// </summary>
    void init(int index){
        this.index = index;
        snappedPanel.SelectedItem = grid.transform.GetChild(index).transform;
    }
	
	/// <summary>
	/// Releases the singleton and the snap handler. The event is reached through the type name, so
	/// without the removal it would keep calling into this destroyed dialog.
	/// </summary>
	void OnDestroy(){
		Instance = null;
		if( SVUIManager.Instance != null ){
			SVUIManager.Instance.isGameTampered = false;
		}
		SVEngineNotifications.PanelSnapped -= OnPanelSnapped;

		// HUD tweens are reset only when none of these three dialogs still exists.
		if( GameRegister.Instance==null && JueseUpDialog.instance==null && LevelUpDialog.Instance == null){
			HUDTween.MomentarilyPreventOtherTweens = false;
			HUDTween.RaiseReset(HUDTweenType.disperse);
		}

		if(GameRegister.Instance==null){
			SVSoundManager.Instance.StopLoopingSound(ProtoSoundGroup.Music, "buyRoleMusic");
			if(SVSoundManager.Instance.musicSoundEventId!=null){
				// Restores the main music mute from the saved mutemusic pref: any nonzero value
				// keeps it muted, and 0 unmutes it.
				bool isEnable = PlayerPrefs.GetInt("mutemusic", 0) == 0 ? false : true;
				SVSoundManager.Instance.SetSoundMute(ProtoSoundGroup.Music,SVSoundManager.Instance.musicSoundEventId,isEnable);
			}
		}

		if( SVQuestManager.Instance != null )
		{
			SVQuestManager.Instance.ProcessAllQuests();
		}
	}

	/// <summary>
	/// The item's object name is the pet id string written by BuyPetItem.Setup, so Convert.ToInt32
	/// turns it back into the id for the lookup.
	/// </summary>
	void OnPanelSnapped(GameObject panel, GameObject item){
		currentPet = PetManager.GetPetById(System.Convert.ToInt32(item.name));

        PlayAppearSound(currentPet);
		UpdateMessage();
	}

	/// <summary>
	/// Texts depend on checkPrice, payLimit and ShowBtUI. When checkPrice is true and payLimit is
	/// 1, the price is costKey in the key currency. Otherwise, ShowBtUI 0 shows a text with no
	/// price. Any other ShowBtUI value shows a cash price: payNum/100 for a locked pet, or the
	/// fixed 12 for levelling up an owned one.
	/// </summary>
	public void UpdateMessage(){
		payId = currentPet.payId;
		payNum = currentPet.payCost;
		bool	checkPrice	= PaymentSDK.getInstance.IsCP() || GameCenter.isClear;
		if( currentPet.IsLock )
		{
			if(checkPrice==true && currentPet.payLimit==1){
				costLabel.text = string.Format("{0}现金购买",currentPet.costKey);
			}else{
				if(GameCenter.Instance.ShowBtUI==0){
				   costLabel.text = string.Format("{0}","领取");
				}else{
				   costLabel.text = string.Format("{0}元购买",payNum/100);
				}
			}
		}else{
			if((checkPrice==true || PaymentSDK.getInstance.IsCP()) && currentPet.payLimit==1){
				costLabel.text = string.Format("{0}现金购买",currentPet.costKey);
			
			}else{
				if(GameCenter.Instance.ShowBtUI==0){
				  costLabel.text = string.Format("{0}","一键升10级");
				}else{
				  costLabel.text = string.Format("{0}元一键升10级",12);
				}
			}
		}

		if((checkPrice==true || PaymentSDK.getInstance.IsCP()) && currentPet.payLimit==1){
			messageLabel.text = currentPet.IsLock ? "本次需花费"+ currentPet.costKey+"现金，是否确认购买" : "本次需花费"+ currentPet.costKey+"现金，是否确认支付";
		}else{
			messageLabel.text = currentPet.IsLock ? "本次需支付资费" + (payNum / 100) + "元，是否确认支付" : "本次需支付资费"+12+"元，是否确认支付";
		}

		// Owned pets show Level/30. At level 30 or above, the buy button and message are hidden,
		// so a level-up cannot be started; level 25 still shows them.
		levelLabel.text = currentPet.IsLock ? string.Empty : "等级 " + currentPet.Level.ToString() + "/30";

		buyButton.SetActive (currentPet.IsLock || currentPet.Level < 30);
		messageLabel.gameObject.SetActive (currentPet.IsLock || currentPet.Level < 30);

		nameLabel.text = currentPet.name;
		descLabel.text = currentPet.addition;
	}

	/// <summary>
	/// Rebuilds the grid. Children are destroyed from index 0 until none remain; the loop ends only
	/// because each destroyed child leaves the grid at once. Then one item per pet is added in key
	/// order.
	/// </summary>
	public void UpdateContentItems(){

		allPetList = PetManager.allPetList;
		
		while (grid.transform.childCount > 0){
			NGUITools.Destroy(grid.transform.GetChild (0).gameObject);
		}

		for (int i = 0; i < allPetList.Count; i++) {
			Pet npc = allPetList[i];
			GameObject child = NGUITools.AddChild(grid.gameObject, item);
			BuyPetItem panel = child.GetComponent<BuyPetItem>();
			panel.Setup(npc);
			// Asks the grid to lay out its children on its next update.
			grid.repositionNow = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Moves the selection one child left, wrapping to the last one. currentPet changes only when
	/// the panel then snaps.
	/// </summary>
	void OnArrowLeft(){
		if( index > 0 ){
			--index;
		}else{
			index = grid.transform.childCount - 1;
		}

		snappedPanel.SelectedItem = grid.transform.GetChild(index).transform;
	}

	/// <summary>
	/// Moves the selection one child right, wrapping to the first one.
	/// </summary>
	void OnArrowRight(){
		if( index < grid.transform.childCount -1 ){
			++index;
		}else{
			index = 0;
		}

		snappedPanel.SelectedItem = grid.transform.GetChild(index).transform;
	}
	
	/// <summary>
	/// For an owned pet, closing just leaves. It goes into the game when GameRegister exists and
	/// the game has not started; otherwise it closes this dialog and any LevelUpDialog. A locked
	/// pet with costType "rmb" gets a confirm whose OK starts a purchase and whose cancel leaves
	/// the same way. A locked pet of any other cost type makes the close do nothing.
	/// </summary>
	void OnClose()
	{
		Pet currentPet = this.currentPet;
		if (!currentPet.IsLock) {
			if( GameRegister.Instance != null && SVBootstrap.Instance.ToStartGame == false ){
				intoGame();
			}else{
				SVUIManager.Instance.CloseDialog (gameObject);
				if(LevelUpDialog.Instance != null ){
					SVUIManager.Instance.CloseDialog (LevelUpDialog.Instance.gameObject);
				}
			}
			return;
		}

		if (currentPet.costType.Equals ("rmb")) {
			string	messageString	= string.Format("是否花费{0}元购买{1}？",currentPet.costValue,currentPet.name);

			// OK picks one of three routes: the monthly-card dialog when all four GameCenter
			// checks pass, the special-user confirm, or a direct doCharge with currentPet.payId.
			// The direct routes reselect the first free pet if the charge fails.
			PaymentSDK.getInstance.PaymentSecondComfirm(FlurryManager.DialogCallType.Shop_BuyCharacter,messageString,string.Empty,()=>{



				//中国移动包月游戏包内支付拦截
				if (GameCenter.Instance.IsCMCC()
				    && !GameCenter.Instance.MonthCardMobileBuyed
				    && GameCenter.Instance.IsShowCMMonthlyGift
				    && GameCenter.Instance.InCMPriceRange(currentPet.costValue))
				{
					// Both actions around OnPaymentCallback run the same charge code. The
					// special-user branch charges the payId and OpenPos fields, while the other
					// charges currentPet.payId with JueseUpDialog.OpenPos.
					IAPManager_New.Instance.OpenMonthCardMobileDialog<Pet>(10, 49, MonthCardCMType.Juese, currentPet, null,() =>
					                                                      {
						if (GameCenter.Instance.IsSpecialUser)
						{
							string productName = this.currentPet.name;
							string text = string.Format("是否花费{0}元购买{1}?", IAPManager_New.GetChineseNumber(this.currentPet.costValue), this.currentPet.name);
							System.Action call = delegate()
							{
								// Each route overwrites these static callbacks just before
								// doCharge, so the result reaches whichever route charged last.
								PaymentUnityManager.PaymentCallback = new System.Action(this.OnPaymentCallback);
								PaymentUnityManager.FailCallback = delegate()
								{
								};
								PaymentSDK.getInstance.doCharge(this.payId, this.OpenPos);
							};
							PaymentSDK.getInstance.PaymentSpecialGiftConfirm(text, productName, call, null);
						}
						else
						{
							PaymentUnityManager.PaymentCallback = new System.Action(OnPaymentCallback);
							PaymentUnityManager.FailCallback = delegate
							{
								init(getFreePet());
							};
							PaymentSDK.getInstance.doCharge(currentPet.payId, JueseUpDialog.OpenPos);
						}
					},
					                                                       OnPaymentCallback,
					                                                       () =>
					                                                       {
						if (GameCenter.Instance.IsSpecialUser)
						{
							string productName = this.currentPet.name;
							string text = string.Format("是否花费{0}元购买{1}?", IAPManager_New.GetChineseNumber(this.currentPet.costValue), this.currentPet.name);
							System.Action call = delegate()
							{
								PaymentUnityManager.PaymentCallback = new System.Action(this.OnPaymentCallback);
								PaymentUnityManager.FailCallback = delegate()
								{
								};
								PaymentSDK.getInstance.doCharge(this.payId, this.OpenPos);
							};
							PaymentSDK.getInstance.PaymentSpecialGiftConfirm(text, productName, call, null);
						}
						else
						{
							PaymentUnityManager.PaymentCallback = new System.Action(OnPaymentCallback);
							PaymentUnityManager.FailCallback = delegate
							{
								init(getFreePet());
							};
							PaymentSDK.getInstance.doCharge(currentPet.payId, JueseUpDialog.OpenPos);
						}
					});
				}
				//副包白名单玩家
				else if (GameCenter.Instance.IsSpecialUser){
					
					
					string productName = this.currentPet.name;
					string text = string.Format("是否花费{0}元购买{1}?", IAPManager_New.GetChineseNumber(this.currentPet.costValue), this.currentPet.name);
					System.Action call = delegate()
					{
						PaymentUnityManager.PaymentCallback = new System.Action(OnPaymentCallback);
						PaymentUnityManager.FailCallback = delegate()
						{
						};
						PaymentSDK.getInstance.doCharge(this.payId, this.OpenPos);
					};
					PaymentSDK.getInstance.PaymentSpecialGiftConfirm(text, productName, call, null);
				}
				else
				{
					PaymentUnityManager.PaymentCallback = new System.Action(OnPaymentCallback);
					PaymentUnityManager.FailCallback = delegate
					{
						init(getFreePet());
					};
					PaymentSDK.getInstance.doCharge(currentPet.payId, JueseUpDialog.OpenPos);
				}
			
			},()=>{
				if( GameRegister.Instance != null && SVBootstrap.Instance.ToStartGame == false ){
					intoGame();
				}else{
					SVUIManager.Instance.CloseDialog (gameObject);
					if(LevelUpDialog.Instance != null ){
						SVUIManager.Instance.CloseDialog (LevelUpDialog.Instance.gameObject);
					}
				}
			});
		}
	}

	/// <summary>
	/// Saves registration data and sets ToStartGame, so later closes no longer take this path. It
	/// then destroys this dialog and the GameRegister object.
	/// </summary>
	void intoGame(){
		GameRegister.Instance.saveData();
		SVBootstrap.Instance.ToStartGame = true;
		if( GameRegister.UpdatePlayerInfo != null )
		{
			GameRegister.UpdatePlayerInfo();
		}

		Destroy (gameObject);
		Destroy (GameRegister.Instance.gameObject);
	}

	/// <summary>
	/// Three cases, checked in order. When IsCP or isClear is true and payLimit is 1, the player
	/// pays costKey in keys after a confirm. Otherwise a locked pet goes to a paid unlock, and an
	/// owned pet goes to a paid 10-level raise.
	/// </summary>
	void OnBuyButtonClick()
	{
		if ((PaymentSDK.getInstance.IsCP() || GameCenter.isClear)  && currentPet.payLimit==1) {
			string	messageString	= string.Format("是否花费{0}现金购买{1}？",currentPet.costKey,currentPet.name);
			PaymentSDK.getInstance.PaymentSecondComfirm(FlurryManager.DialogCallType.Shop_BuyCharacter,messageString,string.Empty,()=>{
				
				// Keys are deducted only when the balance covers costKey; for example, 30 keys
				// with costKey 25 leaves 5. A short balance raises the need-more-premium-currency
				// notification instead.
				if (InventoryHelper.Currency.GetCount("key") >= currentPet.costKey)
				{
					Dictionary<string, int> requirements = new Dictionary<string, int>();
					requirements["key"] = currentPet.costKey;
					InventoryHelper.DeductRequirements(requirements, InventoryHelper.Currency, currentPet.name);
				}else{
					SVEngineNotifications.RaiseNeedMorePremiumCurrency("BuyPet"+currentPet.name, currentPet.name,currentPet.costKey, null, false, "key");	
				}
				
			},()=>{
				SVUIManager.Instance.CloseDialog (gameObject);
			});
			return;
		}
		if (currentPet.IsLock) {
			
			//中国移动包月游戏包内支付拦截
			if (GameCenter.Instance.IsCMCC() && !GameCenter.Instance.MonthCardMobileBuyed 
			    && GameCenter.Instance.IsShowCMMonthlyGift 
			    && GameCenter.Instance.InCMPriceRange(currentPet.payCost / 100))
			{
				IAPManager_New.Instance.OpenMonthCardMobileDialog<Pet>(10, 1, MonthCardCMType.Juese, currentPet, null,() =>
				{	
					if (GameCenter.Instance.IsSpecialUser)
					{
						string productName = this.currentPet.name;
						string text = string.Format("是否花费{0}元购买{1}?", IAPManager_New.GetChineseNumber(this.currentPet.costValue), this.currentPet.name);
						System.Action call = delegate()
						{
							PaymentUnityManager.PaymentCallback = new System.Action(OnPaymentCallback);
							PaymentUnityManager.FailCallback = delegate()
							{
							};
							PaymentSDK.getInstance.doCharge(this.payId, this.OpenPos);
						};
						PaymentSDK.getInstance.PaymentSpecialGiftConfirm(text, productName, call, null);
					}
					else
					{
						PaymentUnityManager.PaymentCallback = new System.Action(OnPaymentCallback);
						PaymentUnityManager.FailCallback = delegate
						{
						};
						PaymentSDK.getInstance.doCharge(payId, OpenPos);
					}	
				},
					                                                       () =>
					                                                       {
						//计费成功后	
						Debug.LogError("购买成功！");
						OnPaymentCallback();
					},
					                                                       () =>
					                                                       {
						if (GameCenter.Instance.IsSpecialUser)
						{
							string productName = this.currentPet.name;
							string text = string.Format("是否花费{0}元购买{1}?", IAPManager_New.GetChineseNumber(this.currentPet.costValue), this.currentPet.name);
							System.Action call = delegate()
							{
								PaymentUnityManager.PaymentCallback = new System.Action(OnPaymentCallback);
								PaymentUnityManager.FailCallback = delegate()
								{
								};
								PaymentSDK.getInstance.doCharge(this.payId, this.OpenPos);
							};
							PaymentSDK.getInstance.PaymentSpecialGiftConfirm(text, productName, call, null);
						}
						else
						{
							PaymentUnityManager.PaymentCallback = new System.Action(OnPaymentCallback);
							PaymentUnityManager.FailCallback = delegate
							{
							};
							PaymentSDK.getInstance.doCharge(payId, OpenPos);
						}
					});
			}
			//副包白名单玩家
			else if (GameCenter.Instance.IsSpecialUser)
			{
				string productName = this.currentPet.name;
				string text = string.Format("是否花费{0}元购买{1}?", IAPManager_New.GetChineseNumber(this.currentPet.costValue), this.currentPet.name);
				System.Action call = delegate()
				{
					PaymentUnityManager.PaymentCallback = new System.Action(OnPaymentCallback);
					PaymentUnityManager.FailCallback = delegate()
					{
					};
					PaymentSDK.getInstance.doCharge(this.payId, this.OpenPos);
				};
				PaymentSDK.getInstance.PaymentSpecialGiftConfirm(text, productName, call, null);
			}
			else
			{
				PaymentUnityManager.PaymentCallback = new System.Action(OnPaymentCallback);
				PaymentUnityManager.FailCallback = delegate
				{
				};
				PaymentSDK.getInstance.doCharge(payId, OpenPos);
			}
				
		}
		else {
			// Runs on a successful level-up charge. It adds 10 to the current pet's Level and
			// redraws, which hides the button once Level is 30 or more; for example, 25 becomes
			// 35.
			System.Action paymentcallback = delegate {
				this.currentPet.Level += 10;
				this.UpdateMessage();
			};
			System.Action failcallback = delegate {
			};
			//中国移动包月游戏包内支付拦截
			if (GameCenter.Instance.IsCMCC() && !GameCenter.Instance.MonthCardMobileBuyed 
			    && GameCenter.Instance.IsShowCMMonthlyGift 
			    && GameCenter.Instance.InCMPriceRange(12))
			{
				IAPManager_New.Instance.OpenMonthCardMobileDialog<string>(10, 1, MonthCardCMType.Others, "一键升10级", null,() =>
				{
					if (GameCenter.Instance.IsSpecialUser)
					{
						string productName = "一键升10级";
						string text = string.Format("是否花费{0}元一键升10级?", IAPManager_New.GetChineseNumber(12));
						System.Action call = delegate()
						{
							PaymentUnityManager.PaymentCallback = paymentcallback;
							PaymentUnityManager.FailCallback = failcallback;
							// Level-ups always charge product id 8, matching the fixed price of 12
							// shown in UpdateMessage.
							PaymentSDK.getInstance.doCharge(8, this.OpenPos);
						};
						PaymentSDK.getInstance.PaymentSpecialGiftConfirm(text, productName, call, null);
					}
					else
					{
						PaymentUnityManager.PaymentCallback = paymentcallback;
						PaymentUnityManager.FailCallback = failcallback;
						PaymentSDK.getInstance.doCharge(8, OpenPos);
					}
				},
					                                                               paymentcallback,
					                                                               () =>
					                                                               {
						if (GameCenter.Instance.IsSpecialUser)
						{
							string productName = "一键升10级";
							string text = string.Format("是否花费{0}元一键升10级?", IAPManager_New.GetChineseNumber(12));
							System.Action call = delegate()
							{
								PaymentUnityManager.PaymentCallback = paymentcallback;
								PaymentUnityManager.FailCallback = failcallback;
								PaymentSDK.getInstance.doCharge(8, this.OpenPos);
							};
							PaymentSDK.getInstance.PaymentSpecialGiftConfirm(text, productName, call, null);
						}
						else
						{
							PaymentUnityManager.PaymentCallback = paymentcallback;
							PaymentUnityManager.FailCallback = failcallback;
							PaymentSDK.getInstance.doCharge(8, OpenPos);
						}
					});
			}
			//副包白名单玩家
			else if(GameCenter.Instance.IsSpecialUser)
			{
					string productName = "一键升10级";
					string text = string.Format("是否花费{0}元一键升10级?", IAPManager_New.GetChineseNumber(12));
					System.Action call = delegate()
					{
						PaymentUnityManager.PaymentCallback = paymentcallback;
						PaymentUnityManager.FailCallback = failcallback;
						PaymentSDK.getInstance.doCharge(8, this.OpenPos);
					};
					PaymentSDK.getInstance.PaymentSpecialGiftConfirm(text, productName, call, null);
			}
			else
			{
				PaymentUnityManager.PaymentCallback = paymentcallback;
				PaymentUnityManager.FailCallback = failcallback;
				PaymentSDK.getInstance.doCharge(8, OpenPos);
			}
		}
	}

	/// <summary>
	/// Ends the dialog first, through intoGame when GameRegister exists and CloseDialog otherwise.
	/// It then unlocks currentPet and redraws the labels.
	/// </summary>
	void OnPaymentCallback()
	{
		if( GameRegister.Instance != null ){
			intoGame();
		}else{
			SVUIManager.Instance.CloseDialog (gameObject);

		}
		currentPet.IsLock = false;
		UpdateMessage();
	}
    /// <summary>
    /// Picks the sound name by Pet.id from appearSounds and loads it from Resources under
    /// "Sounds/". A null pet, an empty name or a missing clip plays nothing.
    /// </summary>
    private void PlayAppearSound(Pet curPet)
    {

        if (curPet != null)
        {
            int index = curPet.id;
            if (appearSounds[index] != string.Empty)
            {
                string soundName = appearSounds[index];
                if (soundName == string.Empty)
                {
                    return;
                }
                audioClip = Resources.Load("Sounds/" + soundName) as AudioClip;
                if (audioClip != null)
                {
                    NGUITools.PlaySound(audioClip);
                }
            }
        }
    }
}
