/*
 * Shows a money tree's stage, yield, boost and steal counts in a toaster. It is filled by Setup
 * and again whenever the tree state event fires. Outside visit mode it dismisses itself after
 * dismissTimeout seconds. Every frame, the time label is rewritten with the time left until the
 * stored unix maturity time.
 */
using UnityEngine;
using LTComm;
using CYRINO.Dravalin.ZLocalization;

[RequireComponent (typeof(SVToaster))]
public class MoneyTreeInfoToaster : MonoBehaviour
{
    private SVToaster _toaster;
    private float _timeElapsed;
    private bool _dismissed;
					
    public GameObject SeedStateGroup;
    public GameObject GrowingStateGroup;
    public GameObject MatureStateGroup;
    /// <summary>
    /// Holds an absolute unix time of maturity, not a duration.
    /// </summary>
    private long RemainTime = 0;
					
    public UILabel MessageLabel;
    public UILabel AmountLabel;
    public UILabel TimeLabel;
    public UILabel LevelLabel;
    public UILabel AmountLabel2;
    public UILabel remainLabel; 
    public UILabel LevelLabel2;
    public UILabel StealLabel;
    public UILabel SuccessLabel;

    private MoneyTreeState state;
					
    public float dismissTimeout = 1f;
					
    private void Awake()
    {
        _toaster = GetComponent<SVToaster>();
        // Unsubscribed in OnDestroy.
        MoneyTreeScript.MoneyTreeStateChangedEvent += OnMoneyTreeStateChanged;
    }
	
    private void OnDestroy()
    {
        MoneyTreeScript.MoneyTreeStateChangedEvent -= OnMoneyTreeStateChanged;
    }
	
    public void OnMoneyTreeStateChanged(MoneyTreeState state)
    {
        this.state = state;
        Setup(this.state);
    }

    public void Setup(MoneyTreeState state)
    {
        this.state = state;
        int lastAmount = state.product; //最后采摘的收益
        // Current unix time plus growing seconds. Example: now 1000 plus 600 growing seconds gives
        // 1600.
        long matureTime = (int)(SVTime.CurrentUnix() + state.growingSeconds); // 成熟时间
        int level = state.guangLevel;//当前摇钱树等级
        // Remaining yield is product minus stolen plus failed steals. Example: 500 - 120 + 20 =
        // 400.
        int remainTotal = (state.product - state.stealProduct + state.stealFailProduct); //剩余摇钱树可获得的总收益
        int robTime = state.stealCount; //摇钱树被偷的次数
        int robTime2 = state.defenceCount; //摇钱树的防御成功次数
        // Percent above the base yield. Example: product 150 and base 100 give 50, shown as "50%".
        // The int cast truncates, so 133.3 becomes 133.
        int boostNum = (int)((float)(state.product - state.baseProduct) / (float)state.baseProduct * 100); //摇钱树强化的百分比

        this.RemainTime = matureTime;
        // The stage groups are switched before the labels are filled.
        UpdateContent();
        // 设置文字
       if (MessageLabel != null)
           MessageLabel.text = SVGameManager.VisitMode ? "好友未种植摇钱树，快去提醒他吧！" :
                                                                 "未种植摇钱树，摇钱树可获得大量金币，快去种植吧！";
       if (AmountLabel != null)	
           AmountLabel.text = "[00ff00]" + lastAmount + "[-]";
       // This raw timestamp is replaced by the countdown in the next Update.
       if (TimeLabel != null)
           TimeLabel.text = matureTime.ToString();
       if (LevelLabel != null)
           LevelLabel.text = boostNum + "%";

       if (AmountLabel2 != null)
           AmountLabel2.text = "[00ff00]" + lastAmount + "[-]";
       if (remainLabel != null)                                      
           remainLabel.text = remainTotal.ToString();
       if (LevelLabel2 != null)
           LevelLabel2.text = level + "级";
       if (StealLabel != null)
           StealLabel.text = robTime + "次";                                                         
       if (SuccessLabel != null)
           SuccessLabel.text = robTime2 + "次";
    }										
					
    private void UpdateContent ()
    {
        // Stage 0 is seed, 1 is growing and 2 is mature. Any other value hides all three groups.
        if (SeedStateGroup != null)
            SeedStateGroup.SetActive (state.state == 0);

        if (GrowingStateGroup != null)
            GrowingStateGroup.SetActive (state.state == 1);

        if (MatureStateGroup != null)
            MatureStateGroup.SetActive (state.state == 2);
    }
					
    private void Update()
    {
        // 访问模式下，由于不会闪屏，而是直接变化，因此先不自动消失
        if (!_dismissed && !SVGameManager.VisitMode)
        {
            // Dismiss runs once, after dismissTimeout seconds of frame time. In visit mode it
            // never runs.
            _timeElapsed += Time.deltaTime;
            if (_timeElapsed >= dismissTimeout && _toaster != null)
            {
                _toaster.Dismiss();
                _dismissed = true;
            }
        }
        // The countdown keeps updating even after dismissal.
        UpdateTimeLabel();
    }

    private void UpdateTimeLabel()
    {
        if (TimeLabel != null && state != null)
        {
            TimeLabel.text = ProgressStr;
        }
    }

    public string ProgressStr {
        get {
            // Seconds left until the maturity time, formatted as a duration.
            float remainSecond = SVTime.SecondsUntil(RemainTime);
            return LocaleFormatter.formatDuration((int)remainSecond, true, true);
        }
    }
}
