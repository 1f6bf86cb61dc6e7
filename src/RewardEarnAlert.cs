/*
 * Animates one reward alert through a small state machine. init fills the icon and text and sets
 * the Enter state. Update starts the enter tween once, counts pauseTime seconds while paused, and
 * then starts the leave tween once. Tween callbacks move the state from Enter to Pause and from
 * Leave to Idle, and the last callback destroys the whole object, so each instance shows one
 * alert. Awake hides the alert child until the enter tween activates it.
 */
using UnityEngine;
using Holoville.HOTween;
using CYRINO.Dravalin.ZLocalization;

public class RewardEarnAlert : MonoBehaviour {	
	public UISprite spriteIcon;
	public UILabel lblDesc;
    [HideInInspector]
    public string icon;    
    [HideInInspector]
    public string desc;
    public EarnAlertStyle alertStyle;
    public GameObject alert;
    private EarnAlertState alertState;
    /// <summary>
    /// isEnter and isLeave make each tween start only once, because the state stays Enter or Leave
    /// for the whole tween.
    /// </summary>
    private bool isEnter = false;
    private bool isLeave = false;
    private float timer_Pause;
    public float pauseTime = 2.0f;
    private Vector3 bornPos_left = new Vector3(-1500, 0, 0);
    private Vector3 bornPos_right = new Vector3(1000, 0, 0);
    private Vector3 bornPos_top = new Vector3(0, 600, 0);
    private Vector3 bornPos_bottom = new Vector3(0, -600, 0);
    private Vector3 pausePos = Vector3.zero;
	// Use this for initialization
	void Awake () {
        alert.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
        if (alertState == EarnAlertState.Enter && !isEnter)
        {
            alertEnter();
            isEnter = true;
            LtLog.Error("enter");
        }
        if (alertState == EarnAlertState.Pause)
        {
            // For example, with pauseTime 2 and 0.5 s frames, the state switches to Leave on the
            // fourth paused frame.
            timer_Pause += Time.deltaTime;
            if (timer_Pause >= pauseTime)
            {
                alertState = EarnAlertState.Leave;
                timer_Pause = 0;
                LtLog.Error("leave");
            }
        }
        if (alertState == EarnAlertState.Leave && !isLeave)
        {
            alertLeave();
            isLeave = true;
        }
	}
    void alertEnter()
    {
        Vector3 bornPos = Vector3.zero;
        // Only the Right style starts off-screen at (1000, 0, 0), and any other style starts at
        // the origin.
        if (alertStyle == EarnAlertStyle.Right)
        {
            bornPos = bornPos_right;
        }

        alert.transform.localPosition = bornPos;
        alert.SetActive(true);
        TweenParms tp = null;
        // Slides to pausePos, the origin, over 1 second; OnCompleteEnter then begins the pause.
        tp = new TweenParms().Prop("localPosition", pausePos).OnComplete(OnCompleteEnter);
        HOTween.To(alert.transform, 1,tp);
    }
    void alertLeave()
    {
        Vector3 bornPos = Vector3.zero;       
        // Right-style alerts exit toward (-1500, 0, 0) over 0.5 s. Other styles stay at the origin
        // but still complete and get destroyed.
        if (alertStyle == EarnAlertStyle.Right)
        {
            bornPos = bornPos_left;
        }
        alert.transform.localPosition = pausePos;
        TweenParms tp = null;
        tp = new TweenParms().Prop("localPosition", bornPos).OnComplete(OnCompleteLeave);
        HOTween.To(alert.transform, 0.5f, tp);
    }
    public void OnCompleteEnter()
    {
        alertState = EarnAlertState.Pause;
        LtLog.Error("pause");
    }
    public void OnCompleteLeave()
    {
        alertState = EarnAlertState.Idle;
        LtLog.Error("...");
        GameObject.Destroy(gameObject);
    }
    /// <summary>
    /// pauseTime here overrides the inspector value. Enter is set last, so the enter tween starts
    /// on the next Update with the text already filled in.
    /// </summary>
    public void init(string icon, string desc, float pauseTime,EarnAlertStyle style = EarnAlertStyle.Right)
    {
        this.icon = icon;
        this.desc = desc;
        this.pauseTime = pauseTime;
        alertStyle = style;
        updateMsg();
        alertState = EarnAlertState.Enter;
    }
    void updateMsg()
    {
        spriteIcon.SetSprite(icon);
        lblDesc.text = desc;
    }
}
