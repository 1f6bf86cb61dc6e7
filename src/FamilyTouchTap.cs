/*
 * Shows a tappable icon over this object on a timer, and on a tap opens either a ranking dialog or
 * the family entry flow, depending on type. Update drives two countdowns. While no icon exists,
 * timeTick counts down to spawning one, and validTime counts down every frame to removing it. A
 * tap removes the icon and restarts both countdowns.
 */
using UnityEngine;
using System.Collections.Generic;

public class FamilyTouchTap : SVTouchBehavior
{
	[CNName("打开的对话框类型",false)]
	public TouchType type = TouchType.MAIL_JIAZUMIAN;
	
	private SVGuitarPick _pick;
	private float _intevaltick=0;
	
	private float _existtick=0;
	
	public SVDialog dialoPrefab;
	public SVDialog jiazuliebiaoPrefab;
	[CNName("iCon缩放",false)]
	public Vector3 localScale=Vector3.one;
	[CNName("出现提示时间/秒",false)]
	public float timeTick=60.0f;
	[CNName("提示存在的有效时间",false)]
	public float validTime=30;
			[CNName("iCon名称",false)]
		public string iconName="Yellow_Ribbon_01_icon";
	void Start () 
	{
		_intevaltick = timeTick;
		_existtick=validTime;
		// The mail variant shows an icon only once the player's family has a name; the ranking
		// variant always does. CreateGiftPick also refuses in visit mode.
		if(type==TouchType.RANKING||(type==TouchType.MAIL_JIAZUMIAN&&!string.IsNullOrEmpty(RalmeBex.FamilyInfoMgr.Instance.mFamilyInfo.name)))
		{
			CreateGiftPick();
		}
	}
	void Update()
	{
		GiftGuitarPick();
	}
	void ReSet()
	{
		if(_pick!=null)
		{
			DestroyPick();
			_intevaltick = timeTick;
			_existtick=validTime;
		}
	}
	
	private void GiftGuitarPick()
	{
		if(_pick==null)
		{
			_intevaltick -= Time.deltaTime;
			if (_intevaltick <= 0.0f)
			{
				if(type==TouchType.RANKING||(type==TouchType.MAIL_JIAZUMIAN&&!string.IsNullOrEmpty(RalmeBex.FamilyInfoMgr.Instance.mFamilyInfo.name)))
				{
					CreateGiftPick();
				}
				_intevaltick = timeTick;
				_existtick=validTime;
			}
		}
		// This countdown runs even when there is no icon, so DestroyPick may fire on nothing. The
		// spawn branch resets it so a new icon gets the full validTime.
		_existtick-=Time.deltaTime;
		if(_existtick<=0.0f)
		{
			DestroyPick();
			_existtick=validTime;
		}
	}
	
	private void DestroyPick()
	{
		if(_pick != null)
		{
			// The pick is unregistered from the manager and destroyed, then the field is cleared
			// so that the spawn countdown in GiftGuitarPick runs again.
			SVGuitarPickManager.Instance.Remove(_pick);
			Destroy(_pick.gameObject);
			_pick = null;
		}
	}
	private void CreateGiftPick()
	{
		if (!SVGameManager.VisitMode && _pick == null)
		{
			_pick = SVGuitarPickManager.Instance.SpawnPick(this.gameObject.transform, 5f,iconName);
			_pick.Icon.transform.localScale=localScale;
			_pick.ShowProgressLabel = false;
			_pick.ShowProgressBar = false;
			_pick.gameObject.SetActive(true);
			_pick.feelingBubble.SetActive(true);
			_pick.isEmotion = true;
			
			_pick.ClickHandler += delegate (){OnTap();};
		}
	}
	
	public override bool OnTouch(SVGestureEvent gesture)
	{
		SVTapEvent tap = gesture as SVTapEvent;
		if (tap != null)
		{
			// ReSet does nothing when no icon is showing, so a tap in that state leaves both
			// countdowns running.
			ReSet();
			if(type==TouchType.RANKING)
			{
				SVUIManager.Instance.OpenDialog(dialoPrefab);
			}else
			if(type==TouchType.MAIL_JIAZUMIAN)
			{
				TryEnterFamily();
			}
			return true;
		}
		return false;
	}
	
	private void OpenFamilyList()
	{
		GameObject ongui = SVUIManager.Instance.OpenDialog(jiazuliebiaoPrefab);
	}
	
	public enum TouchType
	{
		MAIL_JIAZUMIAN = 0,
		RANKING = 1,
	}
	private bool OnTap(bool showArrow=false)
	{
		return true;
	}
	private void TryEnterFamily()
	{	
		RalmeBex.FamilyHelper.TryEnterFamily();
	}
}
