/*
 * Runs a greeter NPC that idles until a buyer visit event arrives. Each visit can trigger a
 * localized speech bubble and one welcome play of its clip, after which it returns to the looping
 * idle. The object subscribes to the visit and decorate-mode events in Start and unsubscribes in
 * OnDestroy. Update hides the bubble once its three-second timer runs out. In decorate mode, every
 * child renderer, sprite and label is hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarketRitualGirlCtrl : MonoBehaviour {

    public Animation CurAnimation;

    enum RitualState
    {
        Idle = 0,
        Welcome = 1,
    }

    [SerializeField]
    private RitualState m_CurState = RitualState.Idle;

    public GameObject BubbleObj;
    public GameObject BubbleBg;
    public UILabel BubbleLabel;

    /// <summary>
    /// Seconds left before Update hides the bubble; ShowTip sets it to 3.
    /// </summary>
    private float timeTick = 0;

    /// <summary>
    /// Percent chance, rolled with Random.Range(0, 100), that a welcome or bubble goes ahead; at
    /// 100 every roll passes.
    /// </summary>
    private int odds = 100;

    void Awake()
    {
        
    }

    void Update()
    {
        // Counts down while positive; once at or below zero the bubble is switched off every
        // frame, so a tip stays about three seconds.
        if (timeTick > 0)
        {
            timeTick -= Time.deltaTime;
        }
        else
        {
            BubbleObj.SetActive(false);
        }
    }

	// Use this for initialization
	void Start () {
        ChangeState(RitualState.Idle);
        // Both subscriptions are removed in OnDestroy, so these static events do not call into a
        // destroyed object.
        BuyerGotoBuy.OnBuyerVisitEvt += OnBuyerVisitEvtCallback;
        MarketNotifications.DecorateEditorMode += DecorateEditorModeCallback;
	}

    void OnDestroy()
    {
        BuyerGotoBuy.OnBuyerVisitEvt -= OnBuyerVisitEvtCallback;
        MarketNotifications.DecorateEditorMode -= DecorateEditorModeCallback;
    }

    /// <summary>
    /// Toggles every child Renderer, UISprite and UILabel: true hides the greeter while decorating,
    /// and false shows it again.
    /// </summary>
    void DecorateEditorModeCallback(bool isDecorate)
    {
        var renderers = this.transform.GetComponentsInChildren<Renderer>();
        var spriteComponents = this.transform.GetComponentsInChildren<UISprite>();
        var labelComponents = this.transform.GetComponentsInChildren<UILabel>();

        foreach(var render in renderers)
        {
            render.enabled = !isDecorate;
        }

        foreach (var sprite in spriteComponents)
        {
            sprite.enabled = !isDecorate;
        }

        foreach (var lab in labelComponents)
        {
            lab.enabled = !isDecorate;
        }
    }

    void OnBuyerVisitEvtCallback()
    {
        ChangeState( RitualState.Welcome );
    }

    void ChangeState(RitualState newState)
    {
        switch (newState)
        {
            case RitualState.Idle:
                {
                    m_CurState = RitualState.Idle;
                    CurAnimation.CrossFade("idle_char");
                    CurAnimation["idle_char"].wrapMode = WrapMode.Loop;
                }
                break;
            case RitualState.Welcome:
                {
                    // Visits that arrive during a welcome are ignored, so a burst of buyers
                    // triggers one greeting; with odds at 100 the roll always passes.
                    if(m_CurState != RitualState.Welcome && Random.Range(0, 100) < odds)
                    {
                        m_CurState = RitualState.Welcome;
                        ShowTip(NpcBubbleType.LiyiGirl,  NpcBubbleKey.OutWelcome );
                        StartCoroutine(welcomeAnimPlay(CurAnimation));
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Plays the clip with the given wrap mode and yields once per frame until it stops, so a
    /// caller can yield on this to wait for the clip to end.
    /// </summary>
    IEnumerator Anim(Animation roleAnimation, string animName, WrapMode wrapMode)
    {
        roleAnimation[animName].wrapMode = wrapMode;
        roleAnimation.Play(animName);
        while (roleAnimation.IsPlaying(animName) == true)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Holds the Welcome state through one Once play of idle_char, then ChangeState(Idle) restores
    /// the looping idle so that the next visit can greet again.
    /// </summary>
    IEnumerator welcomeAnimPlay(Animation anim)
    {
        m_CurState = RitualState.Welcome;
        yield return StartCoroutine(Anim(anim, "idle_char", WrapMode.Once));
        ChangeState(RitualState.Idle);
    }

    public void ShowTip(NpcBubbleType npcType, NpcBubbleKey key)
    {
        int randNum = Random.Range(0, 100);
        // Skips when the roll fails or a bubble is already showing, so a visible tip is never
        // replaced or extended.
        if (randNum >= odds || BubbleObj.active == true)
            return;
        
        timeTick = 3;
        BubbleObj.SetActive(true);
        var str = MarketConfManager.instance.GetBubbleContent(npcType, key);

        // 中文
        if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese) 
        {
            // Bubble content is a '|'-separated list of translations, and field 0 serves Chinese.
            BubbleLabel.text = str.Split('|')[0];
        } 
        else 
        {
            // 日语
            if(GameCenter.Instance.GameLanguage == SystemLanguage.Japanese && str.Split('|').Length > 3)
            {
                // Field 3 is used for Japanese, 4 for Korean and 1 for Traditional Chinese, each
                // only when the split has enough fields. Any other case uses field 2, so Japanese
                // with 'a|b|c' shows 'c'.
                str = str.Split('|')[3];
            }
            else if(GameCenter.Instance.GameLanguage == SystemLanguage.Korean && str.Split('|').Length > 4)
            {
                str = str.Split('|')[4];
            }
            else if(GameCenter.Instance.GameLanguage == SystemLanguage.ChineseTraditional && str.Split('|').Length > 1)
            {
                str = str.Split('|')[1];
            }
            else
            {
                str = str.Split('|')[2];
            }
            BubbleLabel.text = str;
        }
        // Scales the background to the label's measured size plus 20 horizontally and 10
        // vertically; for example, a 100x30 label gives a 120x40 background.
        var scale = BubbleBg.transform.localScale;
        var size = MarketTools.GetUILabelSize(BubbleLabel);
        scale.x = size.x + 20;
        scale.y = size.y + 10;
        BubbleBg.transform.localScale = scale;
    }
}
