/*
 * Dialog that compares a shop's current and next config and raises its level. SetUp stores the
 * data, both configs and an optional callback, then fills the two ShopUpgradeInfo panels.
 * OnUpGrade increments curLevel, runs the callback and closes the dialog.
 */
using UnityEngine;
using System;

public class MarketShopUpGrade : MonoBehaviour
{

	public ShopUpgradeInfo CurrentInfo;
	public ShopUpgradeInfo NextInfo;
	
	private MarketShopConf shopConf;
	private MarketShopData shopData;
	private MarketShopConf nextShopConf;
	// 升級後調用
	private Action upgradeCallback;
	
	public void SetUp (MarketShopData data, Action callback = null)
	{
		if (data == null)
			return;
		shopData = data;
		shopConf = shopData.CurShopConf;
		nextShopConf = shopData.NextShopConf;
		upgradeCallback = callback;
		updateMsg ();
	}
	
	private void updateMsg ()
	{
		// If either config is null, neither panel is filled.
		if (shopConf != null && nextShopConf != null) {
			CurrentInfo.icon.SetSprite (shopConf.icon, false, true);
			// Multiplies the icon's existing scale instead of setting it.
			CurrentInfo.icon.transform.localScale *= shopConf.iconScale;
			CurrentInfo.lblCurrency.text = string.Format ("利润：{0}金币", shopConf.currency);
			
			CurrentInfo.lblYanJiuDian.text = string.Format ("研究点数：{0}", shopConf.yanJiuDianCount);
			CurrentInfo.lblProbability.text = string.Format ("获得概率：{0}%", shopConf.probability);
			
			NextInfo.icon.SetSprite (nextShopConf.icon, false, true);
			NextInfo.icon.transform.localScale *= nextShopConf.iconScale;
			NextInfo.lblCurrency.text = string.Format ("利润：{0}金币", nextShopConf.currency);
			
			NextInfo.lblYanJiuDian.text = string.Format ("研究点数：{0}", nextShopConf.yanJiuDianCount);
			NextInfo.lblProbability.text = string.Format ("获得概率：{0}%", nextShopConf.probability);
		}
	}
	
	private void OnUpGrade ()
	{
		
		// Raises the level with no cost check or payment here.
		shopData.curLevel++;
		
		if (upgradeCallback != null) {
			upgradeCallback ();
		}
		OnClose ();
	}
	
	private void OnClose ()
	{
		// Resets the HUD tween before closing the dialog object.
		MarketHudTween.RaiseReset (HUDTweenType.disperse);
		SVUIManager.Instance.CloseDialog (gameObject);
	}

}

[System.Serializable]
public class ShopUpgradeInfo
{
	public UISprite icon;
	public UILabel lblCurrency;
	public UILabel lblYanJiuDian;
	public UILabel lblProbability;
}
