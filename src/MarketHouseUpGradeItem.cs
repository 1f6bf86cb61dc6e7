/*
 * Shows one market house's upgrade card and runs its unlock, upgrade and star-improve actions.
 * SetUp stores the house data and its owning panel, then updateMsg redraws every widget from
 * houseData.CurHouseConf. Each button handler pays through HouseUpGradePay, changes
 * houseData.level in the pay callback, and raises MarketNotifications.MarketHouseUpGrade. Every
 * card subscribed in Start gets that event, and the card whose house id matches redraws itself.
 * While FTUEManager.IsOnRails() is true, actions cost nothing and the cost label shows a free
 * text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LTComm;
using UnityEngine;

public class MarketHouseUpGradeItem : MonoBehaviour
{
	private MarketHouseData houseData;

	private MarketJzUpGradePanel parent;

	/// <summary>
	/// Holds the icon's scale from the first redraw, so iconScale always multiplies that base and
	/// never a scale already applied.
	/// </summary>
	private Vector3? iconBaseScale;

	public GameObject[] Stars;

	public UILabel lblName;

	public UILabel lblLevel;

	public UILabel lblCost;

	public UISprite icon;

	public UISprite iconCost;

	public GameObject Income;

	public UILabel lblPrise;

	public UILabel lblPopulation;

	public UISlider Progress;

	public UILabel lblDesc;

	public UISprite iconNo;

	public GameObject btnUnlock;

	public GameObject btnUpGrade;

	public GameObject btnStarImprove;

	public ParticleSystem ParticleEffect;

	public GameObject MaxLevelObj;

	private void Start()
	{
		// This subscription is paired with the removal in OnDestroy, so a destroyed card gets no
		// further events.
		MarketNotifications.MarketHouseUpGrade += MarketHouseUpGradeCallback;
	}

	private void OnDestroy()
	{
		MarketNotifications.MarketHouseUpGrade -= MarketHouseUpGradeCallback;
	}

	public void SetUp(MarketHouseData marketHouseData, MarketJzUpGradePanel parent)
	{
		// A null argument is ignored, and the previously set house and panel stay in place.
		if (marketHouseData == null)
		{
			return;
		}
		houseData = marketHouseData;
		this.parent = parent;
		updateMsg();
	}

	private void updateMsg()
	{
		MarketHouseConf curHouseConf = houseData.CurHouseConf;
		// Without a current config nothing is redrawn, and the widgets keep their earlier state.
		if (curHouseConf == null)
		{
			return;
		}
		lblName.text = LanguageConfManager.Instance.GetLanguageStrByKey(string.Format("ZHouseName_{0}", houseData.id));
		// Level 0 hides the level label.
		lblLevel.gameObject.SetActive(curHouseConf.level != 0);
		lblLevel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZLevel"), curHouseConf.level);
		icon.SetSprite(curHouseConf.icon);
		if (!iconBaseScale.HasValue)
		{
			iconBaseScale = icon.transform.localScale;
		}
		// For example, a base of (1,1,1) and iconScale 1.5 give (1.5,1.5,1.5) on every redraw,
		// never 2.25.
		icon.transform.localScale = iconBaseScale.Value * curHouseConf.iconScale;
		// iconNo is optional, and its sprite name comes from a localized string keyed by the house
		// id.
		if (iconNo != null)
		{
			string languageStrByKey = LanguageConfManager.Instance.GetLanguageStrByKey(string.Format("ZHouseNameIcon_{0}", houseData.id));
			iconNo.spriteName = languageStrByKey;
			iconNo.atlas = SVUIManager.Instance.GetAtlasForSpriteName(languageStrByKey);
		}
		setCost();
		setStar();
		setIncome();
		setProgress();
		setButton();
		setDesc();
	}

	private void PlayEffect()
	{
		SVSoundManager.Instance.PlaySoundEvent("starNpcUpgrade");
		if (ParticleEffect != null)
		{
			ParticleEffect.Play(true);
		}
	}

	private void setCost()
	{
		if (FTUEManager.IsOnRails())
		{
			iconCost.gameObject.SetActive(false);
			// Star 0 shows the unlock text and any other star the upgrade text, with the currency
			// icon hidden.
			if (houseData.CurHouseConf.star == 0)
			{
				lblCost.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZFreeUnlock");
			}
			else
			{
				lblCost.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZFreeUpGrade");
			}
		}
		else
		{
			lblCost.text = houseData.CurHouseConf.upGradeCost.amount.ToString();
			iconCost.spriteName = houseData.CurHouseConf.upGradeCost.Icon;
			iconCost.atlas = SVUIManager.Instance.GetAtlasForSpriteName(houseData.CurHouseConf.upGradeCost.Icon);
		}
	}

	private void setStar()
	{
		int star = houseData.CurHouseConf.star;
		if (star.Equals(0))
		{
			for (int i = 0; i < Stars.Length; i++)
			{
				Stars[i].SetActive(false);
			}
			return;
		}
		for (int j = 0; j < Stars.Length; j++)
		{
			Stars[j].SetActive(true);
			// With star 2 and five stars, stars 0 and 1 show "Show" and stars 2 to 4 show "Hide".
			Stars[j].transform.Find("Show").gameObject.SetActive(j < star);
			Stars[j].transform.Find("Hide").gameObject.SetActive(j >= star);
		}
	}

	private void setIncome()
	{
		if (houseData.CurHouseConf.star > 0)
		{
			Income.SetActive(true);
			// For example, ProduceTime 600 and haoping 5 give 3600 / 600 * 5 = 30.
			lblPrise.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZHousePriseDesc"), 3600 / houseData.CurHouseConf.ProduceTime * houseData.CurHouseConf.haoping);
			lblPopulation.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZHousePopulationDesc"), houseData.CurHouseConf.population);
		}
		else
		{
			Income.SetActive(false);
		}
	}

	private void setProgress()
	{
		if (houseData.level == 0)
		{
			Progress.gameObject.SetActive(false);
			return;
		}
		Progress.gameObject.SetActive(true);
		float houseUpGradeProgress = SuperMarketMgr.Instance.GetHouseUpGradeProgress(houseData);
		// A negative progress value leaves the slider at its previous position.
		if (houseUpGradeProgress >= 0f)
		{
			Progress.sliderValue = houseUpGradeProgress;
		}
	}

	private void setButton()
	{
		if (houseData.level == 0)
		{
			MaxLevelObj.SetActive(false);
			btnUnlock.SetActive(true);
			btnUpGrade.SetActive(false);
			btnStarImprove.SetActive(false);
		}
		else
		{
			btnUnlock.SetActive(false);
			// The plain upgrade button shows when the next level keeps the same star count, and
			// the star-improve button shows when the star changes.
			if (houseData.CurHouseConf.star == houseData.NextHouseConf.star)
			{
				btnUpGrade.SetActive(true);
				btnStarImprove.SetActive(false);
			}
			else
			{
				btnUpGrade.SetActive(false);
				btnStarImprove.SetActive(true);
			}
			// At max level, every action button is hidden and MaxLevelObj is shown, overriding the
			// choice above.
			if (houseData.CurHouseConf.level >= houseData.CurHouseConf.maxLevel)
			{
				MaxLevelObj.SetActive(true);
				btnUnlock.SetActive(false);
				btnUpGrade.SetActive(false);
				btnStarImprove.SetActive(false);
			}
			else
			{
				MaxLevelObj.SetActive(false);
			}
		}
		// Button names are reset on each redraw so that they carry the current house id.
		btnUnlock.name = string.Format("unlock_{0}", houseData.id);
		btnUpGrade.name = string.Format("upGrade_{0}", houseData.id);
		btnStarImprove.name = string.Format("improve_{0}", houseData.id);
	}

	private void setDesc()
	{
		if (houseData.level == 0)
		{
			lblDesc.text = LanguageConfManager.Instance.GetLanguageStrByKey(houseData.CurHouseConf.desc);
		}
		else
		{
			lblDesc.text = string.Empty;
		}
	}

	private void OnUnlock()
	{
		HouseUpGradePay(houseData.CurHouseConf, delegate
		{
			houseData.level = 1;
			// The panel is closed before the camera moves, and the upgrade event is raised only
			// when the camera follow finishes, if the house object exists.
			parent.Close();
			GameObject marketHouse = MarketHousesManager.Instance.GetMarketHouse(houseData.id);
			if (marketHouse != null)
			{
				SuperMarket.Instance.CameraFollow(marketHouse.GetComponent<MarketHouseControl>().arrLevels[0], 0.8f, false, delegate
				{
					MarketNotifications.RaiseMarketHouseUpGrade(houseData, JzUpgradeType.Unlock);
				}, true, SVUIManager.Instance.HudCamera.orthographicSize, 1.1f);
			}
			StartCoroutine(WaitAfterUnlock());
			SVGameManager.Instance.SaveUserBlob(true, false);
		});
	}

	private IEnumerator WaitAfterUnlock()
	{
		yield return new WaitForSeconds(0.5f);
	}

	private void OnUpGrade()
	{
		// The level check runs before paying, so a card at max level shows a toaster and charges
		// nothing.
		if (houseData.level < houseData.CurHouseConf.maxLevel)
		{
			HouseUpGradePay(houseData.CurHouseConf, delegate
			{
				PlayEffect();
				houseData.level++;
				// Raising this event makes this card redraw through MarketHouseUpGradeCallback.
				MarketNotifications.RaiseMarketHouseUpGrade(houseData, JzUpgradeType.Upgrade);
				SVGameManager.Instance.SaveUserBlob(true, false);
			});
		}
		else
		{
			MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZReachedMaxlV"), lblName.text), 1.5f, false);
		}
	}

	private void OnStarImprove()
	{
		if (houseData.level < houseData.CurHouseConf.maxLevel)
		{
			HouseUpGradePay(houseData.CurHouseConf, delegate
			{
				houseData.level++;
				parent.Close();
				GameObject marketHouse = MarketHousesManager.Instance.GetMarketHouse(houseData.id);
				if (marketHouse != null)
				{
					SuperMarket.Instance.CameraFollow(marketHouse.GetComponent<MarketHouseControl>().arrLevels[0], 0.8f, false, delegate
					{
						// The event is raised with the Unlock type here as well, after the camera
						// reaches the house.
						MarketNotifications.RaiseMarketHouseUpGrade(houseData, JzUpgradeType.Unlock);
					}, true, SVUIManager.Instance.HudCamera.orthographicSize, 1.1f);
				}
			});
		}
		else
		{
			MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZReachedMaxlV"), lblName.text), 1.5f, false);
		}
	}

	private void MarketHouseUpGradeCallback(MarketHouseData data, JzUpgradeType type)
	{
		// Every card receives every upgrade, so only the card for the same house id redraws.
		if (data.id.Equals(houseData.id))
		{
			updateMsg();
		}
	}

	private void HouseUpGradePay(MarketHouseConf conf, Action payCallback = null)
	{
		// When on rails, the callback runs at once with no currency check or removal.
		if (FTUEManager.IsOnRails())
		{
			if (payCallback != null)
			{
				payCallback();
				payCallback = null;
			}
			return;
		}
		Currency.Item upGradeCost = conf.upGradeCost;
		// Currency is removed and counted only if the player holds the full amount; otherwise the
		// callback never runs and a need-more-currency notification is raised instead.
		if (InventoryHelper.Currency.GetCount(upGradeCost.key) >= upGradeCost.amount)
		{
			InventoryHelper.Currency.Remove(upGradeCost.key, upGradeCost.amount, "HouseUpGrade");
			SuperMarketMgr.Instance.CountForHouseUpgrade(upGradeCost.key, upGradeCost.amount);
			if (payCallback != null)
			{
				payCallback();
				payCallback = null;
			}
		}
		else
		{
			SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, upGradeCost.amount, null, false, upGradeCost.key);
		}
	}
}
