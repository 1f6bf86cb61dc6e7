/*
 * Shows a confirmation dialog for buying a decoration in some quantity. The static entry point
 * loads and opens the prefab; that dialog's Awake stores it in instance, and SetUp then fills in
 * the labels and icons. Confirming closes the dialog, sends a page log and runs the caller's
 * payment callback.
 */
using System;
using UnityEngine;

public class DecorationConfirmDialog : MonoBehaviour
{
	public UILabel DescTexttitle;

	public UILabel DescTextdis;

	public UISprite CostIcon;

	public UISprite ItemSp;

	public UILabel CostCount;

	public static DecorationConfirmDialog instance;

	private int coin;

	private Action conformCallback;

	private static string DecorationConfirmDialogPrefabPath = "uiprefabfolder/DecorationConfirmDialog";

	public static void ShowDecorationConfirmDialog(int need, MarketDecorateConf m_DecorateConf, Action onPay)
	{
		GameObject uiDialog = SVUIManager.Instance.OpenDialog((SVDialog)Resources.Load(DecorationConfirmDialogPrefabPath, typeof(SVDialog)));
		MarketHud.SetCurHudCamera(uiDialog.GetComponent<SVDialog>());
		// Depends on OpenDialog having already run the new dialog's Awake, which stores it in
		// instance before SetUp is called on it.
		instance.SetUp(need, m_DecorateConf, onPay);
	}

	public void Awake()
	{
		instance = this;
	}

	public void SetUp(int need, MarketDecorateConf m_DecorateConf, Action onPay)
	{
		conformCallback = onPay;
		// The total price is need times the unit cost amount. For example, 3 items at 50 each
		// gives 150. The price is only displayed here; this class neither checks nor removes
		// currency.
		coin = need * m_DecorateConf.cost.amount;
		string text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("DecorationConfirmDesc"));
		DescTexttitle.text = text;
		string text2 = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("DecorationConfirmDesc1"), need, m_DecorateConf.name);
		DescTextdis.text = text2;
		CostCount.text = coin.ToString();
		ItemSp.atlas = SVUIManager.Instance.GetAtlasForSpriteName(m_DecorateConf.icon);
		ItemSp.spriteName = m_DecorateConf.icon;
		CostIcon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(m_DecorateConf.cost.key);
		CostIcon.spriteName = m_DecorateConf.cost.key;
	}

	public void OnConfirm()
	{
		OnClose();
		GameCenter.Instance.SendPageTypeLog(PageType.Market, 21.ToString(), "装饰一键设置");
		// The callback runs after the dialog has closed, so charging is left to the caller. No
		// balance check happens in this class.
		conformCallback();
	}

	public void OnClose()
	{
		SVUIManager.Instance.CloseDialog(base.gameObject);
	}
}
