/*
 * Moves, scales or shows HUD pieces in groups when a static request comes in. RaiseTween and
 * RaiseReset check that the application is not quitting and that tweens are not paused, then hand
 * a fixed 0.5 second duration to the MarketHUDTweenManager singleton. That manager fires its Tween
 * or Reset event to every MarketHudTween subscribed in Start. Each instance acts only when the
 * requested HUDTweenType matches its own type. It then builds one HOTween tween toward its deploy
 * or default targets.
 */
using UnityEngine;
using Holoville.HOTween;

public class MarketHudTween : MonoBehaviour
{
    public static bool MomentarilyPreventOtherTweens = false;
    /// <summary>
    /// Set in OnApplicationQuit so that teardown-time OnDestroy calls, such as a panel raising a
    /// reset, do not reach the manager.
    /// </summary>
    private static bool isQuitting = false;        // for Unity's annoying quitting optimization bugz

    private const float deployDuration = 0.5f;
    private const float retractDuration = 0.5f;

    public HUDTweenType type;
    public bool performPositionTransition = true;      // Deploy or retract
    public bool useOverrideVectorIfSupplied = true;

    public bool isPositionLocal = false;
    public Transform defaultPosition;
    public Transform deployPosition;

    public bool performScaleTransition = false;
    public Vector3 defaultScale = Vector3.one;
    public Vector3 deployScale = Vector3.one;

    public bool performActivationToggle = false;
    public bool defaultActivation = true;

    public EaseType deployEase = EaseType.EaseOutBack;
    public EaseType retractEase = EaseType.EaseOutBack;

    void OnApplicationQuit()
    {
        isQuitting = true;
    }


    void OnDestroy()
    {
        // A freshly built delegate still removes the one added in Start, because delegate equality
        // compares target and method.
        MarketHUDTweenManager.Tween -= new MarketHUDTweenManager.HudTweenHander(OnTween);
        MarketHUDTweenManager.Reset -= new MarketHUDTweenManager.HudTweenHander(OnReset);
    }

    /// <summary>
    /// Sends this element back to its default state using the retract ease. Position wins in this
    /// order: an offset vector if one is supplied and allowed, then the local position of
    /// defaultPosition, then its world position. Scale goes back to defaultScale. Widget visibility
    /// is set to defaultActivation at once and is not tweened.
    /// </summary>
    void OnReset(HUDTweenType t, float duration, Vector2? vector)
    {

        if (t == type)
        {
            TweenParms outParms = new TweenParms().Ease(retractEase);
            if (performPositionTransition)
            {
                var ovector = new Vector3();
                // extra logic for supporting quest requirements where hud is displaced during a quest
                if (vector != null && useOverrideVectorIfSupplied)
                {
                    // The offset is relative to where the element is now, not to its stored
                    // targets. For example, local (100, 50, 0) with vector (0, -30) gives a target
                    // of (100, 20, 0).
                    var v = vector.Value;

                    ovector = transform.localPosition;
                    ovector.x += v.x;
                    ovector.y += v.y;
                    outParms = outParms.Prop("localPosition", ovector);
                }
                else
                if (isPositionLocal)
                {
                    outParms = outParms.Prop("localPosition", defaultPosition.transform.localPosition);
                }
                else
                {
                    outParms = outParms.Prop("position", defaultPosition.position);
                }
            }
            if (performScaleTransition)
            {
                outParms.Prop("localScale", defaultScale);
            }
            if (performActivationToggle)
            {
                UIHelper.SetWidgetsVisible(this.gameObject, defaultActivation);
            }

            // Skips HOTween entirely when every transition flag is off.
            if (outParms.hasProps)
                HOTween.To(this.transform, duration, outParms);
        }
    }


    /// <summary>
    /// Mirrors OnReset for deploying. It uses deployEase, deployPosition and deployScale, and sets
    /// visibility to the opposite of defaultActivation.
    /// </summary>
    void OnTween(HUDTweenType t, float duration, Vector2? vector)
    {
        
        if (t == type)
        {
            TweenParms outParms = new TweenParms().Ease(deployEase);
            if (performPositionTransition)
            {
                var ovector = new Vector3();
                // extra logic for supporting quest requirements where hud is displaced during a quest
                if (vector != null && useOverrideVectorIfSupplied)
                {
                    var v = vector.Value;

                    ovector = transform.localPosition;
                    ovector.x += v.x;
                    ovector.y += v.y;
                    outParms = outParms.Prop("localPosition", ovector);
                }
                else
                if (isPositionLocal)
                {
                    outParms = outParms.Prop("localPosition",deployPosition.transform.localPosition);
                }
                else
                {
                    outParms = outParms.Prop("position", deployPosition.position);
                }
            }
            if (performScaleTransition)
            {
                outParms = outParms.Prop("localScale", deployScale);
            }

            if (performActivationToggle)
            {
                UIHelper.SetWidgetsVisible(this.gameObject, !defaultActivation);
            }

            if (outParms.hasProps)
                HOTween.To(this.transform, duration, outParms);
        }
    }





    /// <summary>
    /// Static entry point for retracting every element of type t, disperse by default. It is
    /// silently dropped while the application is quitting, while MomentarilyPreventOtherTweens is
    /// set, or when no manager exists.
    /// </summary>
    public static void RaiseReset(HUDTweenType t = HUDTweenType.disperse, Vector2? vector = null)
    {
        if (isQuitting == false)
        {
            MarketHUDTweenManager instance = MarketHUDTweenManager.Instance;
            if (instance != null && MomentarilyPreventOtherTweens == false)
                instance.RaiseReset(t, retractDuration, vector);
        }
    }

    public static void RaiseTween(HUDTweenType t = HUDTweenType.disperse, Vector2? vector = null)
    {
        if (isQuitting == false)
        {
            MarketHUDTweenManager instance = MarketHUDTweenManager.Instance;
            if (instance != null && MomentarilyPreventOtherTweens == false)
                instance.RaiseTween(t, deployDuration, vector);
        }
    }


    void Start()
    {
        MarketHUDTweenManager.Tween += new MarketHUDTweenManager.HudTweenHander(OnTween);
        MarketHUDTweenManager.Reset += new MarketHUDTweenManager.HudTweenHander(OnReset);
    }
}
