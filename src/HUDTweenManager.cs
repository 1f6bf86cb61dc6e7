// Hands HUD tween and reset requests to every HUDTween piece listening.
using System;
using UnityEngine;

public class HUDTweenManager : MonoBehaviour
{
    public delegate void HudTweenHandler(HUDTweenType type, float duration, Vector2? vector);

    public static event HudTweenHandler Tween;
    public static event HudTweenHandler Reset;

    private static HUDTweenManager _instance;

    public static HUDTweenManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("HUDTweenManager").AddComponent<HUDTweenManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void RaiseTween(HUDTweenType type, float duration, Vector2? vector = null)
    {
        if (Tween != null)
        {
            Tween(type, duration, vector);
        }
    }

    public void RaiseReset(HUDTweenType type, float duration, Vector2? vector = null)
    {
        if (Reset != null)
        {
            Reset(type, duration, vector);
        }
    }
}
