/*
 * NGUI tweener that counts a UILabel's integer text from from to to, writing the rounded value on
 * each update; Begin starts it from the number the label currently shows.
 */
using UnityEngine;
using System;

/// <summary>
/// Tween the Text.
/// </summary>
[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/Tween/Tween Text")]
public class TweenText : UITweener
{
    private UILabel mWidget;

    public int from = 100;
    public int to = 100;

    public UILabel cachedWidget
    {
        get
        {
            if (mWidget == null) mWidget = GetComponent<UILabel>();
            return mWidget;
        }
    }

    [Obsolete("Use 'value' instead")]
    public int num { get { return this.value; } set { this.value = value; } }

    public int value
    {
        get
        {
            // Parses the label text with Convert.ToInt32, so the label must hold an integer string
            // whenever this is read.
            return Convert.ToInt32(cachedWidget.text);
        }
        set
        {
            cachedWidget.text = value.ToString();
        }
    }

    /// <summary>
    /// Blends linearly, so going from 100 to 300 at factor 0.25 gives 150.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(from * (1f - factor) + to * factor); }

    static public TweenText Begin(UILabel widget, float duration, int num)
    {
        TweenText comp = UITweener.Begin<TweenText>(widget.gameObject, duration);
        // The start value is read from the label text, so Begin needs the label to already show an
        // integer.
        comp.from = Convert.ToInt32(widget.text);
        comp.to = num;

        // A zero or negative duration jumps straight to num and disables the tweener.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    [ContextMenu("Set 'From' to current value")]
    public void SetStartToCurrentValue() { from = value; }

    [ContextMenu("Set 'To' to current value")]
    public void SetEndToCurrentValue() { to = value; }

    [ContextMenu("Assume value of 'From'")]
    void SetCurrentValueToStart() { value = from; }

    [ContextMenu("Assume value of 'To'")]
    void SetCurrentValueToEnd() { value = to; }
}
