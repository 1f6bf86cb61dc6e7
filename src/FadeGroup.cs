// Fades every widget under it together: Alpha (set by code) times AnimatedAlpha (driven by animations).
using System.Collections.Generic;
using UnityEngine;

public class FadeGroup : MonoBehaviour
{
    public float AnimatedAlpha = 1f;

    private float _alpha = 1f;
    private float _applied = -1f;
    private readonly Dictionary<UIWidget, float> _baseAlpha = new Dictionary<UIWidget, float>();

    public float Alpha
    {
        get { return _alpha; }
        set
        {
            _alpha = Mathf.Clamp01(value);
            Apply();
        }
    }

    void LateUpdate()
    {
        Apply();
    }

    private void Apply()
    {
        float a = _alpha * Mathf.Clamp01(AnimatedAlpha);
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
        if (Mathf.Approximately(a, _applied) && widgets.Length == _baseAlpha.Count)
        {
            return;
        }
        _applied = a;
        foreach (UIWidget w in widgets)
        {
            float baseAlpha;
            if (!_baseAlpha.TryGetValue(w, out baseAlpha))
            {
                baseAlpha = w.alpha;
                _baseAlpha[w] = baseAlpha;
            }
            w.alpha = baseAlpha * a;
        }
    }
}
