// A full-screen colour fade over the camera: fades in (from the colour to clear) or out (to the colour), then calls back.
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    private static CameraFade _instance;

    // The fade's colour and how opaque it is now (0: clear, 1: the full colour).
    public Color FadeColor = Color.black;
    public float Alpha;

    private float _from, _to, _duration, _delay, _elapsed;
    private bool _running;
    private Action _onFinish;

    private static CameraFade Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("CameraFade").AddComponent<CameraFade>();
            }
            return _instance;
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static void StartAlphaFade(Color color, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish = null)
    {
        CameraFade fade = Instance;
        fade.FadeColor = color;
        fade._from = isFadeIn ? 1f : 0f;
        fade._to = isFadeIn ? 0f : 1f;
        fade._duration = Mathf.Max(0f, fadeDuration);
        fade._delay = Mathf.Max(0f, fadeDelay);
        fade._elapsed = 0f;
        fade._onFinish = onFadeFinish;
        fade._running = true;
        fade.Alpha = fade._from;
    }

    void Update()
    {
        if (!_running)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        float t = _duration > 0f ? Mathf.Clamp01((_elapsed - _delay) / _duration) : (_elapsed >= _delay ? 1f : 0f);
        Alpha = Mathf.Lerp(_from, _to, t);
        if (t >= 1f)
        {
            _running = false;
            Action done = _onFinish;
            _onFinish = null;
            if (done != null)
            {
                done();
            }
        }
    }
}
