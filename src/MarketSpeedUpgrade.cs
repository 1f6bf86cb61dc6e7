/*
 * Shows a countdown panel for a market shelf that is upgrading or restocking, and lets the player
 * pay "key" currency to finish it at once. Setup picks the labels for the shelf's state. Update
 * then runs each frame: it reads the shelf's end time, drives the slider, the label and
 * speedUpCallback, reprices the speed-up and hides the panel after a short delay. When time runs
 * out, or after a paid speed-up, the shelf's completion method runs and PlayDoneEffect destroys
 * this object and spawns a particle. OnConfirmClick charges at once during FTUE rails or when the
 * confirm setting is off, and otherwise only after a dialog's OK.
 */
using System;
using CYRINO.Dravalin.ZLocalization;
using UnityEngine;

using LTComm;

public class MarketSpeedUpgrade : MonoBehaviour {

	/// <summary>
	/// Time constants in seconds, used by HandleSpeedUpGradeCost to set the price bands.
	/// </summary>
	private const int hour = 3600;
	private const int minute = 60;
	private const int halfhour = 1800;
	public UILabel time;
	public UISlider progress;
	public UILabel cost;
	public MarketShelf shelf;
	public UILabel descrip;
	public Transform anchor;
	/// <summary>
	/// Receives the slider's fill fraction, from 0 to 1, on each progress tick. It receives 1 when
	/// the fast-fill animation ends.
	/// </summary>
	public Action<float> speedUpCallback;
	/// <summary>
	/// Cleared when a paid speed-up starts its animation, and set just before PlayDoneEffect
	/// destroys the object.
	/// </summary>
	public bool candeDestroy = false;
	public GameObject button;

	/// <summary>
	/// The speed-up price. HandleSpeedUpGradeCost rewrites it every frame, and OnConfirmClick
	/// charges it for both states.
	/// </summary>
	private int upSpeedCost;
	private float timer = 60f;
	/// <summary>
	/// Seconds left before the panel hides itself. ShowProgress resets it to waitHideSec, and
	/// UpdateProgressHide counts it down.
	/// </summary>
	private float curwaitSec;
	public GameObject progressUI;
	
	public GameObject ADParentArea;
	public GameObject costArea;
	private float waitHideSec = 3f;

	private bool isShow = true;

	[HideInInspector]
	public bool canHide = true;

	void Start()
	{
		// Start subscribes and OnDestroy unsubscribes. This pairing stops the static event from
		// calling into a destroyed panel.
		MarketNotifications.ClickNewOperation += MarketNotifications_ClickNewOperation;
		ShowProgress();
	}

	public void OnDestroy()
	{
		MarketNotifications.ClickNewOperation -= MarketNotifications_ClickNewOperation;
	}

	void MarketNotifications_ClickNewOperation ()
	{
		HideProgress ();
	}

	public void HideProgress()
	{
		isShow = false;
		SVDialog.TweenOut(progressUI);
	}


	public void ShowProgress()
	{
	
		isShow = true;
		curwaitSec = waitHideSec;
        SVDialog.TweenIn(progressUI);
	}
	
	void UpdateProgressHide()
	{
        // The auto-hide countdown pauses while FTUE is on rails, so the panel stays visible during
        // scripted steps.
        if (isShow && !FTUEManager.IsOnRails())
		{
			curwaitSec -= Time.deltaTime;
			if(curwaitSec <=0)
			{
				HideProgress();	
		    }	
		}
	}

	public void Setup(MarketShelf _shelf)
	{
		shelf = _shelf;
        
		if(ADParentArea != null)
		{
		    // The ad area shows only for upgrades.
		    ADParentArea.SetActive(shelf.shelfOffer.state == MarketShelfState.Upgrade);
		
		}

		// Only the Upgrade and Restock states change the labels. The cost label set here is
		// overwritten by HandleSpeedUpGradeCost on the next frame.
		if(shelf.shelfOffer.state == MarketShelfState.Upgrade)
		{
			ActiveCostArea(true);
			time.gameObject.SetActive(true);
			cost.text = shelf.shelfConf.upgradeSpeedCost.ToString();
			descrip.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZUpGrading");
			anchor.Find("qichejinhuo").gameObject.SetActive(false);
		}

		if(shelf.shelfOffer.state == MarketShelfState.Restock)
		{
			ActiveCostArea(false);
			time.gameObject.SetActive(false);
			cost.text = shelf.cur_GoodsConf.restockDiamond.ToString();
			descrip.text =LanguageConfManager.Instance.GetLanguageStrByKey("ZRetocking");
			anchor.Find("chuizi").gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// When the video callback runs, it moves the upgrade end time 600 earlier, in the same units
	/// that Update compares against SVTime.CurrentUnix. The next Update then shows the shorter
	/// remaining time.
	/// </summary>
	public void OnVideo()
	{
		MarketVideo.PlayVideo(()=>{
            shelf.shelfOffer.upgradeEndTime-=600;
		});
	}

	private void OnConfirmClick()
	{
		// Other shelf states have nothing to speed up, so the click is ignored.
		if (shelf.shelfOffer.state != MarketShelfState.Upgrade && shelf.shelfOffer.state != MarketShelfState.Restock) 
		{
			return;
		}

		SVInventory inventory = SVPlayer.Instance.GetInventory("currency");
        int cost = 0;
        Action callback  = null;
        switch (shelf.shelfOffer.state)
        {
            case MarketShelfState.Upgrade:
                cost = upSpeedCost;
                callback = () => { 
                    shelf.Upgrade(); 
                };
                break;
            case MarketShelfState.Restock:
                // Restock also charges upSpeedCost. HandleSpeedUpGradeCost prices that state from
                // the goods offer's restock end time.
                cost = upSpeedCost;
                callback = () =>
                {
                    shelf.RestockComplete();
                };
                break;
        }

		if( FTUEManager.IsOnRails() || !GlobalConfigSingleton.config.showSpeedUpConfirm)
		{
			// When the balance falls short, the player is prompted for more currency and nothing
			// is charged. The amount passed is the shelf config's upgradeSpeedCost, not the
			// computed price.
			if (inventory.GetCount ("key") < cost) {
				MarketHudTween.RaiseTween (HUDTweenType.disperse, null);
				SVEngineNotifications.RaiseNeedMorePremiumCurrency (string.Empty, string.Empty, shelf.shelfConf.upgradeSpeedCost, null, false, "key");
				return;
			}
	
			inventory.Remove ("key", cost, string.Empty);
            SuperMarketMgr.Instance.SaveConsumeLog(ConsumeType.Upspeed, cost, 1, "key");
            if (shelf.shelfOffer.state == MarketShelfState.Upgrade)
            {
                GameCenter.Instance.SendPageTypeLog(2, ((int)GameTopic.SuperMarket).ToString(), "货架升级加速花费" + cost + "现金", string.Empty);
            }
            else
            {
                GameCenter.Instance.SendPageTypeLog(2, ((int)GameTopic.SuperMarket).ToString(), "进货加速花费" + cost + "现金", string.Empty);
            }

            SuperMarketMgr.Instance.SpeedupByCash += cost;
            
            // The shelf finishes its state first, and then the coroutine quickly fills the slider
            // and destroys the panel through PlayDoneEffect.
            callback();

            candeDestroy = false;
            StartCoroutine(PlayUpgradeProgress());
		}
		else
		{
			SVGenericMultifunctionDialog dialog = null;

            if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
            {
                string content = shelf.shelfOffer.state == MarketShelfState.Upgrade
                                     ? string.Format("是否确认花费 [FF6699]{0}[-]       加速升级?", cost)
                                     : string.Format("是否确认花费 [FF6699]{0}[-]       加速进货?", cost);
                dialog = SVGenericMultifunctionDialog.Open(
                    "加速",
                    content,
                    new IconTips("key1", new Vector3(50, 50f, 0f), new Vector3(60f, 55f, 1)),
                    new string[]
                    {
                        "取消","确认"
                    });
            }
            else
            {
                string content = shelf.shelfOffer.state == MarketShelfState.Upgrade
                                     ? string.Format("Are you sure to spend [FF6699]{0}[-] cash to speed up ?", cost)
                                     : string.Format("Are you sure to spend [FF6699]{0}[-] cash to restock shelves ?",
                                                     cost);
                dialog = SVGenericMultifunctionDialog.Open(
                       "speed up",
                    content,
                    new string[]
                    {
                        "Cancel","OK"
                    });
            }
            // Each dialog below needs a HUD camera. Setting it here covers both language branches.
            MarketHud.SetCurHudCamera(dialog.GetComponent<SVDialog>());

			Action OnOKClicked = () => {
				
				SVUIManager.Instance.CloseDialog(dialog.gameObject, false, false);
				// The balance is checked again when OK is pressed, because it may have changed
				// while the dialog was open.
				if (inventory.GetCount ("key") < cost)
				{
					MarketHudTween.RaiseTween(HUDTweenType.disperse, null);
					SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, shelf.shelfConf.upgradeSpeedCost, null, false, "key");
			
					return ;
				}
				
				inventory.Remove("key", cost, string.Empty);
                SuperMarketMgr.Instance.SaveConsumeLog(ConsumeType.Upspeed, cost, 1, "key");
                if (shelf.shelfOffer.state == MarketShelfState.Upgrade)
                {
                    GameCenter.Instance.SendPageTypeLog(2, ((int)GameTopic.SuperMarket).ToString(), "货架升级加速花费" + cost + "现金", string.Empty);
                }
                else
                {
                    GameCenter.Instance.SendPageTypeLog(2, ((int)GameTopic.SuperMarket).ToString(), "进货加速花费" + cost + "现金", string.Empty);
                }
				    
				SuperMarketMgr.Instance.SpeedupByCash += cost;
                
				callback();

				candeDestroy = false;
				StartCoroutine(PlayUpgradeProgress());
			};
			
			Action OnCancelClicked = () => {
				SVUIManager.Instance.CloseDialog(dialog.gameObject, true, false);
			};
			
			// Automatic dismissal is off, so each callback closes the dialog itself. Taps outside
			// the dialog count as Cancel.
			dialog.DismissOnAnyButton = false;
			dialog.DismissOnFocusOutside = false;
			// Cancel comes first and OK second, matching the order of the button labels above.
			dialog.SetButtonCallbacks( OnCancelClicked, OnOKClicked );
			dialog.CloseButton.gameObject.SetActive( true );
			if ( OnCancelClicked != null )
			{
				dialog.SetOutOfBoundsCallback( OnCancelClicked );
			}
		}

	}


	private void GotServerTime(long serverTime)
	{
		// Turns a server time in milliseconds into whole seconds since SVTime.Epoch. For example,
		// 90,061,000 ms is 1 d 1 h 1 m 1 s, so ((1*24+1)*60+1)*60+1 = 90061. The upgrade end time
		// becomes that value plus upgradeTime. The handler then unsubscribes itself, so it applies
		// once for each subscription.
		var serverFirstPurchaseDate = SVTime.Epoch.Add(TimeSpan.FromMilliseconds(serverTime)).ToLocalTime();

		TimeSpan time = serverFirstPurchaseDate.ToUniversalTime().Subtract(SVTime.Epoch);	
		long itime = Convert.ToInt64( ((time.Days * 24 + time.Hours) * 60 + time.Minutes) * 60 + time.Seconds);
		shelf.shelfOffer.upgradeEndTime = itime + shelf.shelfConf.upgradeTime;
		SVGameNotifications.GetServerTime -= GotServerTime;
	}

	void Update()
	{
		if (time != null && time.gameObject.activeSelf && shelf.shelfOffer.state == MarketShelfState.Upgrade)
		{
			long curUnixtime = SVTime.CurrentUnix();
			
			// The "- 1" makes the upgrade complete when one second is still left.
			if (curUnixtime < shelf.shelfOffer.upgradeEndTime - 1) {
                if (time != null)
                {
                    int remaintime = Convert.ToInt32(shelf.shelfOffer.upgradeEndTime - curUnixtime);

                    if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                    {
                        time.text = LocaleFormatter.formatDuration(remaintime, true, true);
                    }else
                    {
                        time.text = MarketTools.TimeUS(LocaleFormatter.formatDuration(remaintime, true, true));
                    }

						// Fill is the elapsed share of the upgrade. For example, with upgradeTime
						// 3600 and 900 remaining, the fill is 1 - 900/3600 = 0.75.
						progress.sliderValue = 1 - (float)remaintime / (float)shelf.shelfConf.upgradeTime;
						
						if (speedUpCallback != null) {
							speedUpCallback(progress.sliderValue);
						}
					}
				}
				else {
					time.text = "加速完毕";
					// Completing the upgrade calls PlayDoneEffect, which destroys this panel at
					// the end of the frame.
					shelf.Upgrade ();
					PlayDoneEffect ();
				}
			
		}

		
		if (time != null && time.gameObject.activeSelf && shelf.shelfOffer.state == MarketShelfState.Restock)
		{
            float restockProgress = 0;
            // The shelf returns both the remaining-time text and the progress fraction. An empty
            // text forces the slider to full.
            string remaintime= shelf.GetRestockRemainTime(out restockProgress);
					
            if (remaintime.Equals(string.Empty))
            {
                progress.sliderValue = 1;
            }

            if (restockProgress < 1)
            {
                progress.sliderValue = restockProgress;
                if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                {
                    time.text = remaintime;
                }
                else
                {
                    time.text = MarketTools.TimeUS(remaintime);
                }

                if (speedUpCallback != null)
                {
                    speedUpCallback(progress.sliderValue);
                }
            }
            else
            {
                // Restock is done once progress reaches 1. The callback receives the slider's
                // current value before the panel is destroyed.
                time.text = "进货完毕，商品上架";
                shelf.RestockComplete();
                if (speedUpCallback != null)
                {
                    speedUpCallback(progress.sliderValue);
                }

                PlayDoneEffect();
            }
			
		}

		// Runs every frame, so the price and cost label follow the remaining time.
		HandleSpeedUpGradeCost (shelf.shelfOffer.state,shelf);
		
		UpdateProgressHide();
		
		
		if (anchor != null) 
		{
			if (!anchor.gameObject.activeSelf) anchor.gameObject.SetActive (true);
			Vector3 pos = anchor.transform.localPosition;
			// Moves the anchor's x to the slider's fill point, scaled by the foreground width.
			pos.x = progress.sliderValue * progress.foreground.localScale.x;
			anchor.transform.localPosition = pos;
		}
	}

	public void ShowUpgradeProgressEffect()
	{
        gameObject.SetActive(true);
        
		StartCoroutine(PlayUpgradeProgress());
	}

	/// <summary>
	/// Adds Time.deltaTime to the slider each frame, so it fills at about 1 per second. From 0.4,
	/// it reaches 1 in about 0.6 s. It then reports 1 and plays the done effect.
	/// </summary>
	System.Collections.IEnumerator PlayUpgradeProgress()
	{
		while (progress.sliderValue < 1f) {

			if (speedUpCallback != null) {
				speedUpCallback(progress.sliderValue);
			}


			Vector3 pos = anchor.transform.localPosition;
			pos.x = progress.sliderValue * progress.foreground.localScale.x;
			anchor.transform.localPosition = pos;

			progress.sliderValue += Time.deltaTime;
			yield return null;
		}

		if (speedUpCallback != null) {
			speedUpCallback(1);
		}

		PlayDoneEffect ();
	}

	public void PlayDoneEffect ()
	{
		candeDestroy = true;
		// Unity destroys the object after the current frame, so transform.parent is still valid
		// for the effect below.
		Destroy (gameObject);
        
		GameObject obj = SVParticleEffectManager.Instance.Play(transform.parent, MarketHud.Instance.upgradeSpeedEffect, Vector3.zero);
        obj.layer = LayerMask.NameToLayer("UI");
        // The effect goes on the UI layer at z -1000 under the panel's parent.
        obj.transform.localPosition = new Vector3(0f, 0f, -1000f);
	}

    void HandleSpeedUpGradeCost(MarketShelfState state, MarketShelf shelf)
	{
		long curUnixtime = SVTime.CurrentUnix();


        if (state == MarketShelfState.Restock)
        {
            // The price rounds down to whole units. Up to an hour, it is one unit per full 600 s
            // plus one: 1500 s gives 1500/600 + 1 = 3, and 3600 gives 7. Beyond an hour, each full
            // half hour adds one to 7: 5400 gives 7 + 1 = 8, and 5399 still gives 7. Other states
            // leave the previous price unchanged.
            int avaTime = Convert.ToInt32(shelf.cur_GoodsOffer.restockEndTime - curUnixtime);

            if (avaTime <= hour)
            {
                upSpeedCost = avaTime / 600 + 1;
            }
            else
            {
                upSpeedCost = 7 + (avaTime - hour) / halfhour;
            }
        }
        else if (state == MarketShelfState.Upgrade)
        {
            int avaTime = Convert.ToInt32(shelf.shelfOffer.upgradeEndTime - curUnixtime);
            if (avaTime <= hour)
            {
                upSpeedCost = avaTime / 600 + 1;
            }
            else
            {
                upSpeedCost = 7 + (avaTime - hour) / halfhour;
            }
        }

	    cost.text = upSpeedCost.ToString();
	}

    public void ActiveCostArea(bool p)
    {
        if (costArea != null)
        {

            costArea.SetActive(p);
        }
    }

}
