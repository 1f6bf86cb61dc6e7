/*
 * Opens the goods upgrade dialog when the factory is tapped, but only from a set price level, and
 * forwards this object's UI events to the market drag background.
 */
using UnityEngine;
using LTComm;

public class MarketFactoryControl : MonoBehaviour
{
	public SVDialog GoodsUpGradeDialog;

	/// <summary>
	/// Levels below this show an unlock toaster instead of opening the dialog.
	/// </summary>
	private int FactoryUnlockLevel = 7;
	private string PriceUnlockNeddTip = "PriceUnlockNeedTip";

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
	{
		// Hard code 加点击响应， 但这块需要响应为什么没在触发区域内加更好处理。
		// 现在写成这样简化了， 太耗时间了。。。
		// UIForwardEvents 要处理的其实比较多， 按键状态对应其他UIButton相关表现等。
		UIForwardEvents fet = GetComponent<UIForwardEvents>();
		if (fet != null)
		{
			if (fet.target == null)
			{
				// Reads MarketDragBg.instance, which is set in that component's Start and only
				// outside visit mode.
				fet.target = MarketDragBg.instance.gameObject;
			}
		}
    }

	void OnFactory()
	{
		if (SuperMarketMgr.Instance.curPriseLevel < FactoryUnlockLevel)
		{
			ToasterHelper.ShowUnockInfoToaster(FactoryUnlockLevel);
			return;
		}

		MarketHudTween.RaiseTween(HUDTweenType.disperse);
		SVUIManager.Instance.OpenDialog(GoodsUpGradeDialog);

		OnTap();
	}

	/// <summary>
	/// Plays the first configured animation and the first particle system when present, then always
	/// returns true.
	/// </summary>
	bool OnTap()
	{
        TapReactionAnimation anim = GetComponent<TapReactionAnimation>();
		if (anim != null)
		{
            if (anim.animComponents.Length > 0 && anim.animComponents[0] != null && anim.defaultAnimation != null)
			{
                anim.animComponents[0].Play(anim.defaultAnimation.name);
			}
            if (anim.particleSystems.Length > 0 && anim.particleSystems[0] != null)
			{
                anim.particleSystems[0].Play();
			}
		}
		return true;
	}
}
