/*
 * Shows a confirmation dialog whose text, buttons and icon are set by Setup from an integer type
 * code. The OnConfirm and OnCancel button handlers branch on that same stored type. Setup must run
 * before either handler, because both rely on the _type, _card, component and callback fields it
 * fills in. The icon types call back into the parent's GameRegister or the card. The pay, sell,
 * download and store types close the dialog and then run the supplied callbacks or a video reward.
 * Every path ends in close, which hides, hands off or destroys the dialog depending on isHongBao
 * and the boot state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterConfirm : MonoBehaviour
{
	/// <summary>
	/// Type codes passed to Setup. Each one picks the dialog's wording and the branch that
	/// OnConfirm and OnCancel take.
	/// </summary>
	public const int TYPE_ICON_UPLOAD = 1;
	public const int TYPE_ICON_PAY = 2;
	public const int TYPE_ICON_PAY2 = 3;
	public const int TYPE_PAY = 4;
	public const int TYPE_SILO = 5;
	public const int TYPE_PAY_DOWDLOAD = 6;
	public const int TYPE_GOTOSTROE = 7;
	public const int TYPE_GOTOSTROE_COIN = 8;

	public UILabel pay_desc;
	public UILabel label_desc;
	public UnityEngine.GameObject bgPanel;
	public UISprite sprite_Icon;
	public UILabel label_ok;
	public UILabel label_cancel;
	public UnityEngine.GameObject closeBtnObj;
	public UnityEngine.GameObject videoIcon;
	private UnityEngine.GameObject _parent;
	private CharacterCard _card;
	private int _type;
	private string _resourceName;
	private System.Action _action;
	private System.Action _cancelAction;
	private GameRegister component;
	[UnityEngine.HideInInspector]
	public int PayId;
	private bool isHongBao = false;
	public UnityEngine.GameObject btnOk;
	public UnityEngine.GameObject btnCancel;
	public UISprite imageConfirm;
	public UISprite imageCancel;
	/// <summary>
	/// Awake overwrites this, so it refers to the most recently awakened dialog.
	/// </summary>
	public static CharacterConfirm instance;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// isHongBao makes close only deactivate the object instead of destroying it. callback runs on
	/// confirm and cancelCallback runs on cancel, but only for the types whose handlers invoke
	/// them.
	/// </summary>
	public void Setup(UnityEngine.GameObject parent, CharacterCard card, int type, string desc = "", string payDesc = "", System.Action callback = null, System.Action cancelCallback = null, bool isHongBao = false)
	{
		this.isHongBao = isHongBao;
		_parent = parent;
		_card = card;
		_type = type;
		_action = callback;
        _cancelAction = cancelCallback;
		// component is only found when a parent is given. The icon types later dereference it, so
		// they need a parent that carries a GameRegister.
		if (_parent != null)
			component = _parent.GetComponent<GameRegister>();
		bgPanel.SetActive(!SVBootstrap.Instance.ToStartGame);
		// Cleared up front so that only TYPE_PAY, which fills it below, shows payment text.
		pay_desc.text = string.Empty;
		if(type == TYPE_GOTOSTROE || type == TYPE_GOTOSTROE_COIN)
		{
			closeBtnObj.SetActive(true);
			// For the store types the video icon follows shouldHaveVideo when isGoogle is set, and
			// is always shown otherwise.
			if(GoogleSymble.isGoogle)
			{
				bool hasVideo = GMGSDKAssist.shouldHaveVideo();
				videoIcon.SetActive(hasVideo);
			}
			else
			{
				videoIcon.SetActive(true);
			}
		}
		else
		{
			closeBtnObj.SetActive(false);
			videoIcon.SetActive(false);
		}
		switch(_type)
		{
		case TYPE_ICON_UPLOAD:
			label_desc.text = "是否继续使用自定义头像？";
			label_ok.text = "是"; 
			label_cancel.text = "否";
			sprite_Icon.transform.parent.gameObject.SetActive(false);
			break;
		case TYPE_ICON_PAY:
			label_desc.text = "当前所选角色未解锁，是否解锁？";
			label_ok.text = "是"; 
			label_cancel.text = "否";
			// Reads the card's icon atlas and sprite name, so these types need a non-null card.
			sprite_Icon.atlas = SVAssetManager.Load<UIAtlas>(_card._icon.iconatlas); 
			sprite_Icon.spriteName = _card._icon.iconname; 
			sprite_Icon.MakePixelPerfect();
			break;
		case TYPE_ICON_PAY2:
			// The confirm button carries the negative answer here because the prompt asks about
			// abandoning the purchase; OnConfirm still calls PayRole for this type.
			label_desc.text = "是否放弃购买？";
			label_ok.text = "否"; 
			label_cancel.text = "是";
			sprite_Icon.atlas = SVAssetManager.Load<UIAtlas>(_card._icon.iconatlas);
            sprite_Icon.spriteName = _card._icon.iconname;
			sprite_Icon.MakePixelPerfect();
			break;
		case TYPE_PAY:
			label_desc.text = desc;
			pay_desc.text = payDesc;
			label_ok.text = "购买";
			label_cancel.text = "取消";
			sprite_Icon.transform.parent.gameObject.SetActive(false);
			break;
		case TYPE_SILO:
			label_desc.text = "低价卖出获得的金币会减少50%！并且不会获得经验！确认低价卖出么？";
			label_ok.text = "确认"; 
			label_cancel.text = "取消";
			sprite_Icon.transform.parent.gameObject.SetActive(false);
			break;
		case TYPE_PAY_DOWDLOAD:
			label_desc.text = "下载失败,是否使用默认角色";
			label_ok.text = "确定"; 
			label_cancel.text = "取消";
			sprite_Icon.transform.parent.gameObject.SetActive(false);
			break;
		case TYPE_GOTOSTROE:
			label_desc.text = desc;
			label_ok.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZToMall");
			label_cancel.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZFreeCash");
			sprite_Icon.transform.parent.gameObject.SetActive(false);
			// Read later by OpenVideoAd to choose which resource the reward animation grants.
			_resourceName = "key";
			bool hasVideo = GMGSDKAssist.shouldHaveVideo();
			hasVideo = false;
			if(hasVideo)
			{
				btnOk.transform.localPosition = new Vector3(-180f, -120f, -10f);
				btnCancel.transform.localPosition = new Vector3(175f, -120f, -10f);
			}
			else
			{
				// Centres the store button at x 0 and hides cancel, leaving a single button.
				btnOk.transform.localPosition = new Vector3(0f, -120f, -10f);
				btnCancel.transform.gameObject.SetActive(false);
			}
			// The store button's animation is switched off and the cancel button's animation is
			// switched on.
			btnOk.GetComponent<Animation>().enabled = false;
			btnCancel.GetComponent<Animation>().enabled = true;
			break;
		case TYPE_GOTOSTROE_COIN:
			label_desc.text = desc;
			label_ok.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZToMall");
			label_cancel.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZFreeCoin");
			sprite_Icon.transform.parent.gameObject.SetActive(false);
			_resourceName = "coin";
			bool hasVideo1 = GMGSDKAssist.shouldHaveVideo();
			hasVideo1 = false;
			if(hasVideo1)
			{
				btnOk.transform.localPosition = new Vector3(-180f, -120f, -10f);
				btnCancel.transform.localPosition = new Vector3(175f, -120f, -10f);
			}
			else
			{
				btnOk.transform.localPosition = new Vector3(0f, -120f, -10f);
				btnCancel.transform.gameObject.SetActive(false);
			}
			btnOk.GetComponent<Animation>().enabled = false;
			btnCancel.GetComponent<Animation>().enabled = true;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Resets the market HUD only when no other dialog is open and no decorate mode is active.
	/// </summary>
	void OnDestroy()
	{
		if(!SVUIManager.Instance.AnyOpenDialogs() && SuperMarket.Instance.curDecorateMode == DecorateMode.None)
			MarketHudTween.RaiseReset();
	}

	/// <summary>
	/// Three ways out: hide when isHongBao is set, hand to the UI manager during the start-game
	/// flow, otherwise destroy.
	/// </summary>
	void close()
	{
		if (isHongBao)
		{
			gameObject.SetActive(false);
		}
		else
		{
			if (SVBootstrap.Instance.ToStartGame)
			{
				SVUIManager.Instance.CloseDialog(gameObject, false);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
	
	/// <summary>
	/// The upload type marks the choice as ICON_TYPE_UPLOAD and passes the card to the parent. The
	/// unlock types buy the role. The rest close first and then run the callback.
	/// </summary>
	void OnConfirm()
	{
		switch(_type)
		{
		case TYPE_ICON_UPLOAD:
			component.setConfirmType(GameRegister.ICON_TYPE_UPLOAD);
			component.OnIconSelected(_card, true);
			close();
			break;
		case TYPE_ICON_PAY:
		case TYPE_ICON_PAY2:
			_card.PayRole();
			close();
			break;
        case TYPE_PAY:
		case TYPE_SILO:
		case TYPE_PAY_DOWDLOAD:
		case TYPE_GOTOSTROE:
		case TYPE_GOTOSTROE_COIN:
			close();
			if (_action != null) _action();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// close runs before the per-type work. Unity defers Destroy to the end of the frame, so the
	/// rest of this method still runs on this instance.
	/// </summary>
	void OnCancel()
	{
		close();
		switch(_type)
		{
		case TYPE_ICON_UPLOAD:
			component.setConfirmType(GameRegister.ICON_TYPE_SYSTEM);
			component.OnIconSelected(_card, true);
			break;
		case TYPE_ICON_PAY:
			// Cancelling the unlock prompt opens a second dialog of type TYPE_ICON_PAY2 for the
			// same card and parent. It needs component, and therefore a parent.
			GameObject objPopupController_roleDetail = GameRegister.OpenDialog(component.confirmPrefab);
			CharacterConfirm controllerClass_roleDetail = objPopupController_roleDetail.GetComponent<CharacterConfirm>();
			controllerClass_roleDetail.Setup(_parent, _card, TYPE_ICON_PAY2, string.Empty, string.Empty);
			break;
		case TYPE_PAY:
			// Each callback is cleared after it runs so that it fires only once.
			if (PaymentUnityManager.FailCallback != null)
			{
				PaymentUnityManager.FailCallback();
				PaymentUnityManager.FailCallback = null;
			}
			if (_cancelAction != null)
			{
				_cancelAction();
				_cancelAction = null;
			
			}
			break;
		case TYPE_PAY_DOWDLOAD:
			break;
		case TYPE_GOTOSTROE:
		case TYPE_GOTOSTROE_COIN:
			// OnClose calls close again after the video request has been made.
			OpenVideoAd();
			OnClose();
			break;
		}
	}

	/// <summary>
	/// Builds the reward message and amount for the store type. For example, with video_reward_key
	/// set to 50, TYPE_GOTOSTROE gives an amount of 50 and the English text "You've got 50 cash."
	/// On iPhone, and on Android when isGoogle is set, the grant waits for the ad's callback.
	/// Everywhere else it is granted at once.
	/// </summary>
	private void OpenVideoAd()
	{
		string str_1 = string.Empty;
		int amount = 0;
		if(_type == TYPE_GOTOSTROE)
		{
			if(GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
			{
				str_1 = string.Format("恭喜您获得{0}现金",GameCenter.Instance.video_reward_key);
			}
			else
			{
				str_1 = string.Format("Congratulations! You've got {0} cash.",GameCenter.Instance.video_reward_key);							
			}
			amount = GameCenter.Instance.video_reward_key;
		}
		if(_type == TYPE_GOTOSTROE_COIN)
		{
			if(GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
			{
				str_1 = string.Format("恭喜您获得{0}金币",GameCenter.Instance.video_reward_coin);
			}
			else
			{
				str_1 = string.Format("Congratulations! You've got {0} golds.",GameCenter.Instance.video_reward_coin);							
			}
			amount = GameCenter.Instance.video_reward_coin;
		}
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			IOSSDKExction.ShowCommonDomobVideo((int)AdOptions.FORCE,()=>{VideoSuccessIOS(_resourceName, amount);},str_1);
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			if(GoogleSymble.isGoogle)
			{
				// The key reward uses FORCE_Double and the coin reward uses FORCE_GOOGLE.
				GMGSDKAssist.ShowCommonDomobVideo(_type == TYPE_GOTOSTROE ? (int)AdOptions.FORCE_Double : (int)AdOptions.FORCE_GOOGLE,()=>{VideoSuccessIOS(_resourceName, amount);},string.Empty);
			}
			else
			{
				VideoSuccessIOS(_resourceName, amount);
			}
		}
		else
		{
			VideoSuccessIOS(_resourceName, amount);
		}
		// Started by name, so the string must match the coroutine method below.
		StartCoroutine("WaitClose");
	}

	/// <summary>
	/// Waits one second, then closes. Unity stops this coroutine if the object has already been
	/// destroyed or deactivated.
	/// </summary>
	IEnumerator WaitClose()
	{
		yield return new WaitForSeconds(1f);
		close();
	}

	public void OnClose()
	{
		close();
	}

	/// <summary>
	/// Field initializers cannot reference this, so the lambda works only from its two arguments.
	/// It spawns a resource doober at the origin, moves it to z -3, pauses it for one second and
	/// keeps it from dispersing onto the map.
	/// </summary>
	private readonly Action<string, int> VideoSuccessIOS = (resourceName, resourceAmount) => 
	{
		GameObject effect = SVUIManager.Instance.CreateDooberForResource(resourceName,resourceAmount,Vector3.zero);
		var d = effect.GetComponent<SVDoober>();
		effect.transform.position = new Vector3(0f,0f,-3f);
		d.PauseTime = 1.0f;
		d.DisperseOnMap = false;
		d.EnableDooberSize = true;
		d.DefaultPaticleName = "Doober_Sparkle_01";
		d.sysLanguage = LanguageMgr.Instance.CurLanguageType;
		d.inMarketHud = true;
	};

	public static Action CallFunc = null;
}
