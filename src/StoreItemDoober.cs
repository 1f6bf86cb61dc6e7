/*
 * Drives a flying icon for a market good, built on CustomDoober. preInit splits resourceType into
 * a direction tag and a goods id, finds the good's config and picks the start point. For "to" the
 * start is a fixed menu point, and for "back" it is the shelf point mapped from param[0].
 * getDesPos returns the opposite point. playFlyAni moves the icon onto the MarketHud layer and
 * places it at flyPos. It then plays a short scale tween whose completion calls collect.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class StoreItemDoober : CustomDoober<StoreItemDoober>
{
	private MarketGoodConf GoodsConf;
	private string tag=string.Empty;
	protected override void preInit()
	{
		// resourceType must look like "to_12": the part before '_' becomes the tag and the part
		// after is matched against each good's id as a string. Without a '_' the index 1 read
		// throws.
		tag = resourceType.Split('_')[0];
		resourceType = resourceType.Split('_')[1];
		GoodsConf = MarketConfManager.instance.markeGoods.Find(i=>i.id.ToString()==resourceType);
		Transform target = GetComponent<SVUIFollowTarget>().Target;
		if(tag=="to")
		{
			flyPos=menuPos();
		}
		else if(tag=="back")
		{
			flyPos=shelfPos();
		}
        flyPos.z = -1f;
		collectionTime = 1f;
		collectEase = EaseType.EaseInCubic;
	}
	
	private Vector3 menuPos()
	{
        return new Vector3(1.536f, 0.366f, -1f);
	}

    private Vector3 shelfPos()
    {
         Camera camera= UIRoot.instance.GetComponentInChildren<Camera>();
         // Projects the world point through the UI camera to viewport coordinates, then back
         // through the HUD camera, so the icon appears at the same screen spot in HUD space.
         Vector3 farmItemPos=camera.WorldToViewportPoint((Vector3)param[0]);

        return MarketHud.HudCamera.ViewportToWorldPoint(farmItemPos);
    }
	
	protected override void addInventoryOnFinish()
	{
	}

	protected override Vector3 getDesPos()
	{
		if(tag=="back")
		{
			return menuPos();
		}
		else if(tag=="to")
		{
            return shelfPos();
		}
		return Vector3.zero;
	}
	
	protected override string getDescText()
	{
		if(tag=="back"){
			// "back" shows the amount as gained and "to" as spent, for example "Name+5" versus
			// "Name-5".
			return GoodsConf.NameForCureentLanguage()+"+"+amount;
		}else if(tag=="to")
        {
			return GoodsConf.NameForCureentLanguage()+"-"+amount;
		}
		return string.Empty;
	}

	protected override void addInventory()
	{
	}

	protected override string getSpriteNameByResouce()
	{
		// All three Chinese language settings use icon, and every other language uses iconUS.
		if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese
            || GameCenter.Instance.GameLanguage == SystemLanguage.ChineseSimplified
            || GameCenter.Instance.GameLanguage == SystemLanguage.ChineseTraditional)
		{
			return GoodsConf.icon;
		}
		return GoodsConf.iconUS;
	}

	protected override void setFlyPos()
	{
	}
	protected override void playFlyAni()
	{
		foreach (Transform item in this.gameObject.GetComponentsInChildren<Transform>(true))
		{
			item.gameObject.layer = LayerMask.NameToLayer("MarketHud");
		}
		
		_sprite.cachedTransform.position = flyPos;
		
		if(flyPos==Vector3.zero)
		{
			collect();
			return;
		}
		
		setFlyPos();
        GetComponent<SVUIFollowTarget>().enabled = false;
		// collect runs only once the sequence completes.
		Sequence sequence = new Sequence(new SequenceParms().OnComplete(collect));
		
		Vector3[] pathArray=new Vector3[]{flyPos};
		// Scales the sprite up by maxScaleDivisor over 0.1 seconds with an elastic ease.
		sequence.Append(HOTween.To (_sprite.cachedTransform, 0.1f, 
		                            new TweenParms().Prop("localScale", _sprite.cachedTransform.localScale*maxScaleDivisor).Ease(EaseType.EaseInOutElastic)));
		sequence.Play();

	}
}
