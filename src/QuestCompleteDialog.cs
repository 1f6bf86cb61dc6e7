/*
 * Shows a completed quest's reward and outro, then plays a fly-away tween and closes itself. Awake
 * records the tween container's start transform, and Setup restores it and fills the labels. Setup
 * also spawns either the prefab character and reward box or the quest giver's hero model. The
 * continue button and the hardware back button both go through CollectReward, whose tween ends in
 * Terminate. Terminate runs the caller's callback, raises the quest's Completable event and closes
 * the dialog.
 */
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System;
using System.Collections;
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

public class QuestCompleteDialog : SVQuestDialog, IHardwareBackButtonHandler
{
	public UILabel titleLabel;

	public UILabel descriptionLabel;

	public UILabel rewardLabel;

	public GameObject rewardContainer;

	public GameObject heroArtContainer;

	public GameObject tweenContainer;

	public GameObject tweenTarget;

	private ProtoQuest _quest;

	private Action _action;

	private bool _isClosing;

	private GameObject _heroObject;

	private bool _closeInitiated;

	private Vector3 _startPosition;

	private Vector3 _startScale;

	private Sequence _tweenSequence;

    public GameObject looseModePrefab;
    public GameObject boxRoot; 
    public GameObject looseModeBoxPrefab;

    private Animation roleAnim;

    public GameObject fireWorkEffect;

	private void Awake()
	{
		if (tweenContainer != null)
		{
			_startScale = tweenContainer.transform.localScale;
			_startPosition = tweenContainer.transform.localPosition;
		}
	}

	/// <summary>
	/// Stops a running tween and destroys the hero model that Setup created.
	/// </summary>
	private void Cleanup()
	{
		if (_tweenSequence != null)
		{
			_tweenSequence.Kill();
			_tweenSequence = null;
		}
		if (_heroObject != null)
		{
			UnityEngine.Object.Destroy(_heroObject);
			_heroObject = null;
		}
	}

	private void CollectReward()
	{
		// _closeInitiated makes repeated taps or back presses start only one close.
		if (!_closeInitiated)
		{
			_closeInitiated = true;
			SVSoundManager.Instance.PlaySoundEvent("sndQuestComplete");
			if (tweenContainer != null && tweenTarget != null)
			{
				float num = 0.5f;
				float num2 = 0.5f;
				Vector3 localScale = tweenContainer.transform.localScale * 1.5f;
				Vector3 position = tweenTarget.transform.position;
				Sequence sequence = new Sequence(new SequenceParms().OnComplete(OnTransitionComplete));
				sequence.Append(HOTween.To(tweenContainer.transform, num, new TweenParms().Prop("localScale", localScale).Ease(EaseType.EaseInOutElastic)));
				sequence.Append(HOTween.To(tweenContainer.transform, num2, new TweenParms().Prop("position", new PlugVector3X(position.x)).Ease(EaseType.EaseInBack)));
				// The scale-up takes 0.5s and the x move runs from 0.5s to 1.0s. The y move is
				// inserted at 0.75s for 0.25s, so both axes reach tweenTarget together at 1.0s.
				sequence.Insert(num + num2 / 2f, HOTween.To(tweenContainer.transform, num2 / 2f, new TweenParms().Prop("position", new PlugVector3Y(position.y)).Ease(EaseType.EaseInExpo)));
				sequence.Play();
				_tweenSequence = sequence;
			}
			else
			{
				// Without both containers there is nothing to animate, so the dialog closes at
				// once.
				Terminate();
			}
		}
	}

	private void OnContinueButtonClick()
	{
        CollectReward();
	}

	private void OnDestroy()
	{
		// Resets the disperse HUD tween raised in Start, unless QuestStatusDialog reports that it
		// is open.
		if (!QuestStatusDialog.isOpen)
		{
			HUDTween.RaiseReset(HUDTweenType.disperse);
		}
	}

	public void OnHardwareBackButtonPressed(ref BackButtonFlags flags)
	{
		CollectReward();
		// Closing is left to CollectReward's path rather than done by the caller.
		flags.BackButtonEnabled = true;
		flags.CloseDialogInEngine = false;
	}

	private void OnTransitionComplete()
	{
		Terminate();
	}

	public override void Setup(ProtoQuest quest, SVQuestDialogType dialogType, Action action)
	{
		_quest = quest;
		_action = action;
		_isClosing = false;
		_closeInitiated = false;
		if (tweenContainer != null)
		{
			tweenContainer.transform.localScale = _startScale;
			tweenContainer.transform.localPosition = _startPosition;
		}
		ProtoQuestReward[] rewards = quest.rewards;
		ProtoQuestReward[] array = rewards;
		// Only the first reward is shown, because the loop breaks after one pass; that pass clears
		// rewardContainer before setting the icon.
		foreach (ProtoQuestReward protoQuestReward in array)
		{
			string text = null;
			string item = protoQuestReward.item;
			int amount = protoQuestReward.amount;
			if (rewardContainer != null)
			{
				UIHelper.RemoveAllChildren(rewardContainer);
				UIHelper.SetIcon(SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(item).icon, rewardContainer);
			}
			// XP gets its own text. Other items use a count-and-thing format, with the item name
			// looked up by amount.
			if (item == "xp")
			{
				text = "+" + amount + " " + ZLoc.T2("Item", "xp_name");
			}
			else
			{
				object[] parms = new object[4]
				{
					"count",
					amount,
					"thing",
					ZLoc.TK("Item", item + "_name", string.Empty, amount)
				};
				text = ZLoc.T2("App", "doober_positive", parms);
			}
			rewardLabel.text = text;
			break;
		}
        // The first branch builds the prefab character with looping animations and a reward box
        // whose callback plays fireworks. The other branch loads the quest giver's hero model,
        // keeps its prefab scale and cross-fades to its completion animation if one is named.
        if (GameCenter.Instance.ShowBtUI == 0 && !PaymentSDK.getInstance.IsCP())
        {
            //ED-10054 优化跳转小熊游戏外，采用预制的小能动画，移植老UI的界面
            GameObject go = GameObject.Instantiate(looseModePrefab) as GameObject;
            go.transform.parent = heroArtContainer.transform;
            go.transform.localPosition = new Vector3(0, 0, 10);
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            go.GetComponent<HeroUIBehavior>().enabled = false;
            roleAnim = go.GetComponent<Animation>();
            StartCoroutine(PlayBearAnimationDelay());

            //ED-10053 优化跳转小熊奖励宝箱
            GameObject go1 = GameObject.Instantiate(looseModeBoxPrefab) as GameObject;
            go1.transform.parent = boxRoot.transform;
            go1.transform.localPosition = new Vector3(-320, -250, -900);
            go1.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
            go1.transform.localScale = new Vector3(7,7,7);
            go1.GetComponent<BoxEntrance>().setUp(PlayFireWorkEffect);
        }
        else
        {
	        ProtoHero dataByTypeAndId2 = SVProtoDatabase.GetDataByTypeAndId<ProtoHero>(quest.giverName);
	        if (dataByTypeAndId2 != null)
	        {
	            GameObject gameObject = SVAssetManager.Load<GameObject>(dataByTypeAndId2.visualUI);
	            _heroObject = (GameObject)UnityEngine.Object.Instantiate(gameObject);
	            _heroObject.transform.parent = heroArtContainer.transform;
	            _heroObject.transform.localPosition = new Vector3(0f, 0f, 0f);
	            _heroObject.transform.localRotation = Quaternion.identity;
	            _heroObject.transform.localScale = gameObject.transform.localScale;
	            if (!string.IsNullOrEmpty(quest.giverCompletionAnimation))
	            {
	                _heroObject.GetComponent<Animation>().CrossFade(quest.giverCompletionAnimation);
	            }
		    }
	    }
        titleLabel.text = quest.GetQuestName();
        descriptionLabel.text = quest.GetQuestOutroDescription();
        
    }
    /// <summary>
    /// Plays idle and then cheer once each, waiting for each to finish, then starts itself again,
    /// so the pair loops.
    /// </summary>
    IEnumerator PlayBearAnimationDelay()
    {
        yield return StartCoroutine(RoleAnim("xd_nc_idle_1", WrapMode.Once));
        yield return StartCoroutine(RoleAnim("xd_nc_cheer", WrapMode.Once));
        StartCoroutine(PlayBearAnimationDelay());
    }
    public void PlayFireWorkEffect()
    {
        StartCoroutine(PlayFireWorkEffectDelay());    
    }
    /// <summary>
    /// Runs the firework particles for three seconds, then stops them.
    /// </summary>
    IEnumerator PlayFireWorkEffectDelay()
    {
        fireWorkEffect.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(3f);
        fireWorkEffect.GetComponent<ParticleSystem>().Stop();
    }

    /// <summary>
    /// Checks once per frame until the clip stops playing, so callers can yield on it.
    /// </summary>
    IEnumerator RoleAnim(string animname, WrapMode wrapmode)
    {
        roleAnim[animname].wrapMode = wrapmode;
        roleAnim.Play(animname);
        while (roleAnim.IsPlaying(animname))
        {
            yield return null;
        }
    }
    private void Start()
	{
		HUDTween.RaiseTween(HUDTweenType.disperse);
	}

	private void Terminate()
	{
		_isClosing = true;
		Cleanup();
		if (_action != null)
		{
			_action();
		}
		SVEngineNotifications.RaiseQuestEvent(_quest.id, SVQuestEventType.Completable);
		// _isClosing is checked again after the callback because Setup sets it back to false; if
		// the callback reuses this dialog, the dialog stays open.
		if (_isClosing && base.gameObject != null)
		{
			SVUIManager.Instance.CloseDialog(base.gameObject, false);
		}
	}
}
