// A HUD piece that moves (or scales, or hides) when the HUD disperses for a dialog and moves back on reset.
using UnityEngine;
using Holoville.HOTween;

public class HUDTween : MonoBehaviour
{
    public static bool MomentarilyPreventOtherTweens = false;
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
        HUDTweenManager.Tween -= new HUDTweenManager.HudTweenHandler(OnTween);
        HUDTweenManager.Reset -= new HUDTweenManager.HudTweenHandler(OnReset);
    }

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

            if (outParms.hasProps)
                HOTween.To(this.transform, duration, outParms);
        }
    }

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

    public static void RaiseReset(HUDTweenType t, Vector2? vector = null)
    {
        if (isQuitting == false)
        {
            HUDTweenManager instance = HUDTweenManager.Instance;
            if (instance != null && MomentarilyPreventOtherTweens == false)
                instance.RaiseReset(t, retractDuration, vector);
        }
    }

    public static void RaiseTween(HUDTweenType t, Vector2? vector = null)
    {
        if (isQuitting == false)
        {
            HUDTweenManager instance = HUDTweenManager.Instance;
            if (instance != null && MomentarilyPreventOtherTweens == false)
                instance.RaiseTween(t, deployDuration, vector);
        }
    }

    void Start()
    {
        HUDTweenManager.Tween += new HUDTweenManager.HudTweenHandler(OnTween);
        HUDTweenManager.Reset += new HUDTweenManager.HudTweenHandler(OnReset);
    }
}
