/*
 * Shows a hint tooltip for a rank type when pressed, but only if a rank message of that type is
 * waiting.
 */
using UnityEngine;

public class RankBonusTip : MonoBehaviour
{
	public RankType type;
	public UISprite sprite;
	void Start()
	{

	}  
	

	void OnPress (bool state)
	{
		// Only the press down, when state is true, shows the tooltip.
		if (!state)return;
		OnHover ();
	}

	void OnHover()
	{
		string text = string.Empty;
		if (type == RankType.FARMLEVEL) 
		{
			text = "点击榜单领取排名奖励";
		}
		if (type == 0) 
		{
			text = "请到家族福利界面领取奖励";
		}
		if (type == RankType.FAMILYPERSONCONTRIBUTTION) 
		{
			text = "点击榜单领取排名奖励";
		}
		if (type == RankType.FAMILYREDPACK) 
		{
			text = "点击榜单领取排名奖励";
		}
		if (type == RankType.MARKETLEVEL) 
		{
			text = "点击榜单领取排名奖励";
		}
        if (type == RankType.MARKETSELL)
        {
            text = "点击榜单领取排名奖励";
        }
        // At level 4 or below only the farm level tip shows; every other type stops here.
        if (SVLevelManager.Instance.Level <= 4 && type != RankType.FARMLEVEL) 
		{return;}
		//新手岛农场等级排行奖励提示
		if(type == 0)
		{
			// Type 0 needs only a waiting message; other types also need the sprite to be active.
			if(NotifyManager.Instance.GetRankMessageByType(type)!=null)
				RanklistPanel.instance.ShowTooltip(text,gameObject);
		}
		else
		{
			if(NotifyManager.Instance.GetRankMessageByType(type)!=null && sprite.gameObject.activeSelf)
				RanklistPanel.instance.ShowTooltip(text,gameObject);
		}
	}
}
