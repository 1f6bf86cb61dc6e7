/*
 * Drives one shop row in the upgrade panel. SetUp stores the data and the parent panel, and
 * updateMsg fills the name, level, icon, cost, stars, income, progress, buttons and lock text. The
 * unlock, upgrade and star buttons all go through ShopUpGradePay, whose success callback changes
 * curLevel, saves, and raises MarketShopUpGrade. The row also listens for that event and refreshes
 * itself, subscribing in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using AlnoLor;

public class MarketShopUpGradeItem : MonoBehaviour
{
	private MarketShopData shopData;
	//升级界面的信息
	public GameObject[] Stars;
	public UILabel lblName;
	public UILabel lblLevel;
	public UISprite icon;
	public UISprite iconCost;
	
	public GameObject objIncome;
	public UILabel lblIncomeCoin;
	public UILabel lblIncomeYJ;
	
	public UILabel lblCost;
	public UISlider Progress;
	
	public GameObject objLockDesc;
	public UILabel lblLockDesc;
	public GameObject btnUnlock;
	public GameObject btnUpGrade;
	public GameObject btnStarImprove;

    public ParticleSystem ParticleEffect;
	
	public GameObject MaxLevelObj;
	
	private MarketJzUpGradePanel parent;
	/// <summary>
	/// The icon's first scale is captured once, so each refresh multiplies from this base instead
	/// of compounding.
	/// </summary>
	private Vector3? iconBaseScale;
	
	void Start ()
	{
		MarketNotifications.MarketShopUpGrade += MarketShopUpGradeCallback;
	}

	void OnDestroy ()
	{
		MarketNotifications.MarketShopUpGrade -= MarketShopUpGradeCallback;
	}

	public void SetUp (MarketShopData marketShopData, MarketJzUpGradePanel parent)
	{
		if (marketShopData == null)
			return;
		shopData = marketShopData;
		this.parent = parent;
		updateMsg ();
	}
	//更新信息
	private void updateMsg ()
	{	
		MarketShopConf conf = shopData.CurShopConf;
		if (conf == null)
			return;
		
		lblName.text = LanguageConfManager.Instance.GetLanguageStrByKey (conf.name);
		
		// The level label is hidden for a level-0 config, but its text is still set.
		lblLevel.gameObject.SetActive (!conf.level.Equals (0));
		lblLevel.text = string.Format (LanguageConfManager.Instance.GetLanguageStrByKey ("ZLevel"), conf.level);
		
		icon.SetSprite (conf.icon, false, true);
		if (iconBaseScale == null)
			iconBaseScale = icon.transform.localScale;
		icon.transform.localScale = iconBaseScale.Value * conf.iconScale;

		setUpGradeCost ();
		setStar ();
		setIncome ();
		setProgress ();
		setButton ();
		setLockDesc ();
	}

	private void setUpGradeCost ()
	{
		// On the FTUE rails, category 5 at level 0 or 1 shows free-unlock or free-upgrade text and
		// hides the cost icon. ShopUpGradePay charges nothing while on rails.
		if (FTUEManager.IsOnRails () && shopData.curLevel <= 1 && shopData.category == 5) {
			if (shopData.curLevel.Equals (0)) {
				lblCost.text = LanguageConfManager.Instance.GetLanguageStrByKey ("ZFreeUnlock");
			} else if (shopData.curLevel.Equals (1)) {
				lblCost.text = LanguageConfManager.Instance.GetLanguageStrByKey ("ZFreeUpGrade");
			}
			iconCost.gameObject.SetActive (false);
		} else {
			lblCost.text = shopData.CurShopConf.upgradeConsume.amount.ToString ();
			iconCost.gameObject.SetActive (true);
			iconCost.spriteName = shopData.CurShopConf.upgradeConsume.Icon;
			iconCost.atlas = SVUIManager.Instance.GetAtlasForSpriteName (shopData.CurShopConf.upgradeConsume.Icon);
		}
	}

	private void setStar ()
	{
		int curStar = shopData.CurShopConf.star;
		if (curStar.Equals (0)) {
			for (int i = 0; i < Stars.Length; i++) {
				Stars [i].SetActive (false);
			}
		} else {
			for (int i = 0; i < Stars.Length; i++) {
				Stars [i].SetActive (true);
				// Each star object needs "Show" and "Hide" children. Example: star 2 with three
				// objects shows the first two and hides the third.
				Stars [i].transform.Find ("Show").gameObject.SetActive (i < curStar);
				Stars [i].transform.Find ("Hide").gameObject.SetActive (i >= curStar);
			}
		}
	}

	private void setIncome ()
	{
		if (shopData.CurShopConf.star > 0) {
			objIncome.SetActive (true);
			lblIncomeCoin.text = string.Format (LanguageConfManager.Instance.GetLanguageStrByKey ("ZShopCoinDesc"),
                3600 / shopData.CurShopConf.outputTime * shopData.CurShopConf.currency);
			lblIncomeYJ.text = LanguageConfManager.Instance.GetLanguageStrByKey ("ZShopYJDesc");
		} else {
			objIncome.SetActive (false);
		}
	}

	private void setProgress ()
	{
		if (shopData.curLevel == 0) {
			Progress.gameObject.SetActive (false);
		} else {
			Progress.gameObject.SetActive (true);
			//商铺升级进度条 
			float progress = LTComm.Singleton<SuperMarketMgr>.Instance.GetShopUpGradeProgress (shopData);
			// A negative progress leaves the slider at its previous value.
			if (progress >= 0) {
				Progress.sliderValue = progress;
			}
		}
	}

	private void setButton ()
	{
		if (shopData.curLevel.Equals (0)) {
			MaxLevelObj.SetActive (false);
			btnUnlock.SetActive (true);
			btnUpGrade.SetActive (false);
			btnStarImprove.SetActive (false);
		} else {
			btnUnlock.SetActive (false);
			//当前星级和升级后星级相同但等级不同 为升级按钮
			//升级后星级大于当前星级 为升星按钮
			if (shopData.CurShopConf.star == shopData.NextShopConf.star) {
				btnUpGrade.SetActive (true);
				btnStarImprove.SetActive (false);
			} else {
				btnUpGrade.SetActive (false);
				btnStarImprove.SetActive (true);
			}
			//判断顶级
			if (shopData.CurShopConf.level >= shopData.CurShopConf.maxLevel) {
				MaxLevelObj.SetActive (true);
				btnUnlock.SetActive (false);
				btnUpGrade.SetActive (false);
				btnStarImprove.SetActive (false);
			} else {
				MaxLevelObj.SetActive (false);
			}
		}
		// Buttons are renamed from the category enum on every refresh, giving each row's buttons
		// distinct names.
		string shopType = ((ShopCategory)shopData.category).ToString ();
		btnUnlock.name = string.Format ("unlock_{0}", shopType);
		btnUpGrade.name = string.Format ("upGrade_{0}", shopType);
		btnStarImprove.name = string.Format ("improve_{0}", shopType);
	}

	private void setLockDesc ()
	{
		if (shopData.CurShopConf.star > 0) {
			objLockDesc.SetActive (false);
		} else {
			objLockDesc.SetActive (true);
			lblLockDesc.text = LanguageConfManager.Instance.GetLanguageStrByKey (shopData.CurShopConf.desc);
		}
	}

	//解锁商铺
	private void OnUnlock ()
	{
		// After payment the level is set to 1 and the panel closes. The camera moves to the scene
		// shop, and only then is Unlock raised. If the scene shop isn't found, no event is raised
		// but the data is still saved and sent.
		ShopUpGradePay (shopData.CurShopConf, () => {
			shopData.curLevel = 1;
			parent.Close ();
			GameObject shop = MarketShopsManager.Instance.GetMarketShop (shopData.id);
			if (shop != null) {
				SuperMarket.Instance.CameraFollow (shop.GetComponent<MarketShopControl>().build_lv_1, 0.8f, false, () => {
					MarketNotifications.RaiseMarketShopUpGrade (shopData, JzUpgradeType.Unlock);
					if (EmployeeManager.Instance != null)
						EmployeeManager.Instance.VisitClear ();
					if (!MarketHud.isVisitMode)
						CoroutineHelper.StartYieldWaitSecondsCallback (3, () => {
						FmRequest.Send (657777u, "l", (SocialNet.UserID));
					});
				}, true, SVUIManager.Instance.HudCamera.orthographicSize, 1.5f);
			}
			SVGameManager.Instance.SaveUserBlob (true);
			SocialNet.SendUserInfo ();
		});
	}
    private void PlayEffect()
    {
        SVSoundManager.Instance.PlaySoundEvent("starNpcUpgrade", null);
        if (ParticleEffect != null)
        {
            ParticleEffect.Play(true);
        }
    }

	//升级
	private void OnUpGrade ()
	{
		// The panel stays open; the refresh comes from this row's own event handler.
		if (shopData.curLevel < shopData.CurShopConf.maxLevel) {	
			ShopUpGradePay (shopData.CurShopConf, () => {
				shopData.curLevel++;
				MarketNotifications.RaiseMarketShopUpGrade (shopData, JzUpgradeType.Upgrade);
                PlayEffect();
				SVGameManager.Instance.SaveUserBlob (true);
				SocialNet.SendUserInfo ();
			});
		}
	}

	//升星
	private void OnStarImprove ()
	{
		// Unlike a plain upgrade, this closes the panel and raises the Star event only after the
		// camera reaches the shop.
		if (shopData.curLevel < shopData.CurShopConf.maxLevel) {
			ShopUpGradePay (shopData.CurShopConf, () => {
				shopData.curLevel++;
				parent.Close ();
				GameObject shop = MarketShopsManager.Instance.GetMarketShop (shopData.id);
				if (shop != null) {
					SuperMarket.Instance.CameraFollow (shop.GetComponent<MarketShopControl>().build_lv_1, 0.8f, false, () => {
						MarketNotifications.RaiseMarketShopUpGrade (shopData, JzUpgradeType.Star);
					}, true, SVUIManager.Instance.HudCamera.orthographicSize, 1.5f);
				}
			});
		}
	}

	private void MarketShopUpGradeCallback (MarketShopData data, JzUpgradeType type)
	{
		if (data.id.Equals (shopData.id)) {
			updateMsg ();
		}
	}
	//商铺升级花费
	private void ShopUpGradePay (MarketShopConf conf, Action payCallback = null)
	{
		// On the rails the callback runs for free. Otherwise the cost is checked against the
		// count, removed, recorded in stats, and the callback runs. If the player has too little,
		// the need-more-currency event is raised with the key and amount instead. Clearing
		// payCallback only changes the local parameter.
		if (FTUEManager.IsOnRails ()) {
			if (payCallback != null) {
				payCallback ();
				payCallback = null;
			}
		} else {
			Currency.Item upgradeConsume = conf.upgradeConsume;
			if (InventoryHelper.Currency.GetCount (upgradeConsume.key) >= upgradeConsume.amount) {
				InventoryHelper.Currency.Remove (upgradeConsume.key, upgradeConsume.amount, "ShopUpGrade");
				//商铺升级消耗统计
				LTComm.Singleton<SuperMarketMgr>.Instance.CountForShopUpgrade (upgradeConsume.key, upgradeConsume.amount);
				if (payCallback != null) {
					payCallback ();
					payCallback = null;
				}
			} else {
				//资源不足处理
				SVEngineNotifications.RaiseNeedMorePremiumCurrency (string.Empty, string.Empty
                    , upgradeConsume.amount, null, false, upgradeConsume.key);
			}
		}
	}


}
