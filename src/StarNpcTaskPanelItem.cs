/*
 * A single task row that must receive Init before its Start runs, because Start reads the bound
 * task's NPC config for head, name and item sprites and labels. Start launches ShowTaskStart. It
 * hides the row's parts, waits for the HUD tween manager to exist and not be tweened out, then
 * waits TaskIndex seconds. It then bounces the wait tip from x 155 to -125, and on finish reveals
 * the row and applies the task state. UpdateState keeps the row only in Wait. Every other state
 * plays CompleteTaskEffect, which scales, slides, removes the row from its parent's list, destroys
 * it and repositions the grid. Update drives the countdown text and a one-minute toaster.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class StarNpcTaskPanelItem : MonoBehaviour{

	//任务等待图片
	public GameObject Wait;
	//任务购买Tip
	public GameObject Buy;
	//任务物件名称
    public UILabel[] itemText;
    public UILabel timeText;
    public UISprite nameSp;
    public UISprite itemIcon;
    public GameObject taskCompleteFailTip;
    public GameObject taskCompleteSuccessTip;
	/// <summary>
	/// The creation index from Init, starting at 1. It is also the entry delay in seconds.
	/// </summary>
	private int TaskIndex;
	private StarNpcPublishPanelGroup parent;
    /// <summary>
    /// 当组件要销毁的时候的回调
    /// </summary>
    public Action dissmissCallback;
    public GameObject taskWaitTip;

    private TweenPosition tween;
    public Holoville.HOTween.EaseType easeType = Holoville.HOTween.EaseType.Linear;
    public GameObject tipPrefab;
    public float moveDuration = 2f;
    public float scaleDuration = 0.5f;
    public float moveoffset = -500;
    public float scaleOffset = 1.1f;
    private bool incoroution = false;

    /// <summary>
    /// leftSeconds from the previous Wait frame. Starting at 0 means a row created with 60 seconds
    /// or less left never shows the toaster.
    /// </summary>
    private float preWait = 0;

    /// <summary>
    /// Seconds per unit, used by GetRemain to split a duration.
    /// </summary>
    public const int DAY = 24 * 3600;
    public const int HOUR = 3600;
    public const int MINUTE = 60;
    public const int SECOND = 1;

    void Start()
    {
        StartCoroutine(ShowTaskStart());

        // The wait tip's sprite is set to the NPC's head icon.
        UISprite bg = taskWaitTip.GetComponent<UISprite>();
        bg.atlas = SVUIManager.Instance.GetAtlasForSpriteName(bindItem.npcConfig.headIcon);
        bg.SetSprite(bindItem.npcConfig.headIcon, false, true, false, null);

        if (nameSp != null)
        {
            nameSp.atlas = SVUIManager.Instance.GetAtlasForSpriteName(bindItem.npcConfig.nameIcon);
            nameSp.SetSprite(bindItem.npcConfig.nameIcon, false, true, false, null);
        }

        if (itemIcon != null)
        {
            itemIcon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(bindItem.npcConfig.preferecesItemGood.IconForCurrentLanguage());
            itemIcon.SetSprite(bindItem.npcConfig.preferecesItemGood.IconForCurrentLanguage(), false, true, false, null);
        }


        foreach (var item in itemText)
        {
            if (item != null)
            {
                item.text = bindItem.npcConfig.preferecesItemGood.NameForCureentLanguage();
            }
        }

    }

    public void RefreshTaskState()
    {
        UpdateState(bindItem.TaskState);
    }

    public void CompleteTaskEffect()
    {
        //激活动画面板组
        Vector3 destPos = transform.localPosition + new Vector3(moveoffset, 0, 0);
        Vector3 srcS = transform.localScale;
        Vector3 destS = transform.localScale;
        // Scale multiplies component-wise and leaves z at 1. For example, a scale of (1,1,1) with
        // scaleOffset 1.1 becomes (1.1,1.1,1).
        destS.Scale(new Vector3(scaleOffset, scaleOffset, 1));

        Holoville.HOTween.Sequence mySequence = null;
        mySequence = new Holoville.HOTween.Sequence();
        // The row first grows over scaleDuration, then slides moveoffset units along x over
        // moveDuration.
        mySequence.Append(Holoville.HOTween.HOTween.To(transform, scaleDuration, new Holoville.HOTween.TweenParms().Prop("localScale", destS).Ease(easeType)));
        mySequence.Append(Holoville.HOTween.HOTween.To(transform, moveDuration, new Holoville.HOTween.TweenParms()
            .Prop("localPosition", destPos)
            .Ease(easeType)
            .OnComplete(() =>
            {
                // Removing the row from the parent's list is what lets the group's pending rebuild
                // proceed once the list empties.
                parent.taskList.Remove(this);
                Destroy(gameObject);
                parent.taskGroup.GetComponent<UIGrid>().Reposition();
                mySequence.Kill();
            }
            )));

        mySequence.Play();
    }

    void OnClick()
    {
        string strTip = bindItem.npcConfig.preferecesItemGood.NameForCureentLanguage();
        // Chinese gets the first string; every other language gets the second.
        strTip = getStrWithLanguage("偏好物品:", "PreferenceGood:") + strTip;
        var obj = SVTooltip.AddTooltip(gameObject, tipPrefab, strTip);
        obj.gameObject.layer = LayerMask.NameToLayer("MarketHud");

    }

    string getStrWithLanguage(string ch, string en)
    {
        if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
        {
            return ch;
        }
        return en;
    }

    private void OnDestroy()
    {
        if (dissmissCallback != null)
        {
            dissmissCallback();
        }
    }

    private void OnDisable()
    {
        // If the row is disabled while its entry animation is still pending, it is put straight
        // into its finished layout instead.
        if (incoroution)
        {
            incoroution = false;
            taskWaitTip.SetActive(true);
            Wait.SetActive(true);
            taskWaitTip.GetComponent<TweenRotation>().enabled = true;

            if (tween != null)
                tween.onFinished = null;

            // This is the same end position the entry tween targets.
            taskWaitTip.transform.localPosition = new Vector3(-125,0,-5);
            RefreshTaskState();



            parent.ChildTaskEffect();
        }
    }

    IEnumerator ShowTaskStart()
    {
        incoroution = true;
        // 先屏蔽掉所有的显示。
        taskWaitTip.SetActive(false);
        nameSp.gameObject.SetActive(false);
        Wait.SetActive(false);
        Buy.SetActive(false);

        // The loop checks once per frame until the manager exists and the HUD is not tweened out.
        while (MarketHUDTweenManager.Instance == null || MarketHUDTweenManager.Instance.beenTweenOut)
        {
            yield return null;
        }

        // The delay staggers the entry. For example, index 1 waits 1 second and index 3 waits 3
        // seconds.
        yield return new WaitForSeconds(TaskIndex * 1f);
        tween = TweenPosition.Begin(taskWaitTip, 1f, new Vector3(-125f, 0, -5));
        // position and from are both set to 155, so the tip starts at the right and bounces to
        // -125.
        tween.position = new Vector3(155,0,-5);
        tween.from = new Vector3(155, 0, -5);
        tween.method = UITweener.Method.BounceIn;
        taskWaitTip.SetActive(true);
        // The rotation tween is held off while the tip slides in.
        taskWaitTip.GetComponent<TweenRotation>().enabled = false;

        tween.onFinished = (t) =>
        {
            Wait.SetActive(true);
            nameSp.gameObject.SetActive(true);
            // The handler clears itself so it fires only once.
            t.onFinished = null;
            RefreshTaskState();

            incoroution = false;

            if (TaskIndex == parent.taskList.Count - 1)
            {
                parent.ChildTaskEffect();
            }

        };
    }

    public void UpdateState(StarNpcTaskState _TaskState)
    {
        // Both result tips are hidden before each state is applied.
        taskCompleteSuccessTip.SetActive(false);
        taskCompleteFailTip.SetActive(false);
        // Wait is the only state that keeps the row; every listed state and the default play the
        // completion animation.
        switch (_TaskState)
        {
            case StarNpcTaskState.Wait:
                Wait.SetActive(true);
                Buy.SetActive(false);
                break;
            case StarNpcTaskState.PreRuning:
            case StarNpcTaskState.Running:
            case StarNpcTaskState.WalkBuy:
            case StarNpcTaskState.Done:
            case StarNpcTaskState.DoneSuccess:
            case StarNpcTaskState.DoneFail:
            case StarNpcTaskState.PayItem:
                // 显示完成样本后播放动画。
                CompleteTaskEffect();

                break;
            default:
                CompleteTaskEffect();

                break;
        }
    }


    private MarketStarNpcTaskItem bindItem;

    


    public void Update()
    {
        if (bindItem.TaskState == StarNpcTaskState.Wait)
        {
            int totalSeconds = (int)bindItem.leftSeconds;
            string totalformat = totalSeconds >= HOUR ? "hm%" : "ms%";
            // GetRemain always writes Chinese unit characters. For languages other than Chinese,
            // the hour, minute and second characters are swapped for h, m and s.
            timeText.text = GetRemain(totalSeconds);
            // 英语的话强硬转一下吧...也不强，英语与中文格式只是分隔符有点区别而已..
            if(LanguageMgr.Instance.CurLanguageType != SystemLanguage.Chinese)
            {
                string stringText = timeText.text;
                stringText = stringText.Replace("时", "h");
                stringText = stringText.Replace("分", "m");
                stringText = stringText.Replace("秒", "s");
                timeText.text = stringText;
            }

            // The toaster fires once, on the frame leftSeconds crosses from above 60 to at most
            // 60. For example, 61 then 60.5 triggers it; on the next frame preWait is 60.5, so it
            // does not fire again.
            if (preWait > 60 && bindItem.leftSeconds <= 60)
            {
                // preWait > 60 保证只会在快到达前1分钟显示。
                MarketTools.ShowMarketToaster(bindItem.npcConfig.name + " " + string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("StartWillArriveToaster"), bindItem.npcConfig.preferecesItemGood.NameForCureentLanguage()), 1.5f, false);
            }
            preWait = bindItem.leftSeconds;
        }
    }

    private string GetRemain(int seconds)
    {
        string remainStr = string.Empty;
        // Units go from largest to smallest, and any unit the remainder is below is skipped. For
        // example, 3725 gives 1时2分5秒 and 3605 gives 1时5秒. 0 gives 0秒, and a negative value gives
        // an empty string.
        if (seconds >= DAY) //如果时间大于一天
        {
            int day = seconds / DAY;
            remainStr += string.Format("{0}天", day);
            seconds -= day * DAY;
        }

        if (seconds >= HOUR)
        {
            int hour = seconds / HOUR;
            remainStr += string.Format("{0}时", hour);
            seconds -= hour * HOUR;
        }

        if (seconds >= MINUTE)
        {
            int minute = seconds / MINUTE;
            remainStr += string.Format("{0}分", minute);
            seconds -= minute * MINUTE;
        }

        if (seconds >= 0)
        {
            remainStr += string.Format("{0}秒", seconds);
        }

        return remainStr;
    }

    /// <summary>
    /// This is called right after instantiation, before Start.
    /// </summary>
    public void Init(StarNpcPublishPanelGroup parent, MarketStarNpcTaskItem item, int index)
    {
        this.parent = parent;
        this.bindItem = item;
        TaskIndex = index;
    }
    
}
