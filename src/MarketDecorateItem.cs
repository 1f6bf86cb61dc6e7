/*
 * Shop list entry for one decoration. It shows the name, stock count, price, currency icon and
 * scaled icon. Clicking selects the decoration, switches the market into editor mode and hooks the
 * editor tool's close action. When the tool closes, the hook reopens the decoration panel through
 * the HUD button and reselects the tab that was active.
 */
using UnityEngine;

public class MarketDecorateItem : MonoBehaviour 
{
	public UILabel lblName;
	public UISprite spriteIcon;
	public UILabel lblPrice;
	public UISprite spriteCost;
	public UILabel lblKucun;

	MarketDecorateConf m_MarketDecorate;

	public void Init(MarketDecorateConf conf)
	{
		m_MarketDecorate = conf;

		updateMsg();
	}

	void OnCheck()
	{
		MarketNotifications.RaiseMarketDecorateSelect(m_MarketDecorate);
		MarketNotifications.RaiseDecorateEditorMode(true);

		GameSettingsTab[] tabs = MarketDecoratePanel.Instance.GetComponentsInChildren<GameSettingsTab>();
		for (int i = 0; i < tabs.Length; i++)
		{
			if (tabs[i].IsActive)
			{
				Debug.LogError(tabs[i].name);
				string tabName = tabs[i].name;
				// The handler is appended with += rather than assigned. It needs the editor tool
				// instance to exist by the time the notifications above return.
				MarketDecorateEditorTools.instance.actClose += () =>
				{
					MarketHud.Instance.btn_zhuangshi.GetComponent<UIButtonMessage>().OnClick();

					GameSettingsTab[] tabs2 = MarketDecoratePanel.Instance.GetComponentsInChildren<GameSettingsTab>();
					for (int j = 0; j < tabs2.Length; j++)
					{
						if (tabs2[j].gameObject.name == tabName)
						{
							// Clearing defaultTab after Select keeps the reselected tab in place
							// of the panel's default.
							tabs2[j].Select();
							MarketDecoratePanel.Instance.defaultTab = null;
						}
					}
				};
			}
		}
	}

	void updateMsg()
	{
		lblKucun.text = LTComm.Singleton<SuperMarketMgr>.Instance.GetDecorateCount(m_MarketDecorate.id).ToString();
		lblName.text = m_MarketDecorate.name;
		lblPrice.text = string.Format("x{0}", m_MarketDecorate.cost.amount);

		// Any cost key other than "coin" shows the "key" sprite.
		spriteCost.SetSprite((m_MarketDecorate.cost.key == "coin") ? "coin" : "key");

		spriteIcon.SetSprite(m_MarketDecorate.icon);

		// Multiplies the current scale, so each call to updateMsg scales the icon again.
		spriteIcon.transform.localScale *= m_MarketDecorate.scale;

	}

	void OnClick()
	{
		OnCheck();
	}
}
