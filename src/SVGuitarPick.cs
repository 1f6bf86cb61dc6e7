// A "guitar pick": the bubble over a world object with an icon (or a countdown) that the player taps.
using System;
using UnityEngine;

public class SVGuitarPick : MonoBehaviour
{
    // Runs with the pick's object when its countdown ends.
    public static Action<GameObject> CompleteProgressEvent;

    public UISprite Icon;
    public GameObject feelingBubble;
    public UILabel ProgressLabel;
    public UISprite ProgressBar;
    public string ReadyIconName = string.Empty;
    public bool ShowProgressBar = true;
    public bool ShowProgressLabel = true;
    public bool ShowOnVisitModel;
    public bool HidePick;
    public bool isEmotion;

    public event Action ClickHandler;

    private int _totalSeconds;
    private long _endTime;
    private bool _counting;
    private UISprite _bubble;

    // Builds the pick's parts: bubble, icon, countdown label and bar.
    internal void Build(string iconName)
    {
        feelingBubble = new GameObject("FeelingBubble");
        feelingBubble.transform.parent = transform;
        feelingBubble.transform.localScale = Vector3.one;
        _bubble = NGUITools.AddSprite(feelingBubble, SVUIManager.Instance.GetAtlasForSpriteName("guitarpick"), "guitarpick");
        Icon = NGUITools.AddSprite(gameObject, SVUIManager.Instance.GetAtlasForSpriteName(iconName), iconName);
        Icon.MakePixelPerfect();
        ProgressLabel = NGUITools.AddWidget<UILabel>(gameObject);
        ProgressBar = NGUITools.AddSprite(gameObject, SVUIManager.Instance.GetAtlasForSpriteName("progressbar"), "progressbar");
        ReadyIconName = iconName ?? string.Empty;
        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        box.size = new Vector3(80f, 80f, 1f);
    }

    internal void StartCountdown(int totalSeconds, long endTime)
    {
        _totalSeconds = Mathf.Max(1, totalSeconds);
        _endTime = endTime;
        _counting = true;
    }

    void Update()
    {
        bool visible = !HidePick && (!SVGameManager.VisitMode || ShowOnVisitModel);
        if (Icon != null) Icon.enabled = visible;
        if (_bubble != null) _bubble.enabled = visible;
        if (ProgressLabel != null) ProgressLabel.enabled = visible && _counting && ShowProgressLabel;
        if (ProgressBar != null) ProgressBar.enabled = visible && _counting && ShowProgressBar;
        if (!_counting)
        {
            return;
        }
        long left = _endTime - SVTime.CurrentUnix();
        if (left > 0)
        {
            if (ProgressLabel != null) ProgressLabel.text = SVTime.SecondsAsFormattedString((int)left, 2);
            if (ProgressBar != null) ProgressBar.fillAmount = 1f - (float)left / _totalSeconds;
            return;
        }
        _counting = false;
        if (CompleteProgressEvent != null)
        {
            CompleteProgressEvent(gameObject);
        }
    }

    void OnClick()
    {
        if (enabled && !HidePick && ClickHandler != null)
        {
            ClickHandler();
        }
    }

    public void Remove()
    {
        SVGuitarPickManager.Instance.Remove(this);
    }
}
