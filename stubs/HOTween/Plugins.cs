// Stand-in for HOTween (Holoville): the Vector3 path / axis plug-ins and the ease curves.
using System;
using UnityEngine;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween.Plugins.Core
{
    public abstract class ABSTweenPlugin
    {
        // The value at eased time t, from the value at start-up and the current one.
        internal abstract object Evaluate(object start, object current, float t);
    }
}

namespace Holoville.HOTween.Plugins
{
    // Moves a Vector3 from its start value through the given points (Catmull-Rom curve for both path types).
    public class PlugVector3Path : ABSTweenPlugin
    {
        readonly Vector3[] points;

        public PlugVector3Path(Vector3[] path, PathType pathType)
        {
            points = path;
        }

        internal override object Evaluate(object start, object current, float t)
        {
            int n = points.Length + 1;
            Vector3 P(int i)
            {
                i = Math.Max(0, Math.Min(n - 1, i));
                return i == 0 ? (Vector3)start : points[i - 1];
            }
            if (n < 2)
            {
                return start;
            }
            float u = Mathf.Clamp01(t) * (n - 1);
            int k = Math.Min((int)u, n - 2);
            float s = u - k;
            Vector3 p0 = P(k - 1), p1 = P(k), p2 = P(k + 1), p3 = P(k + 2);
            return 0.5f * (2f * p1 + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (s * s) + (3f * p1 - p0 - 3f * p2 + p3) * (s * s * s));
        }
    }

    // Tweens only the x of a Vector3, leaving the other axes as they currently are.
    public class PlugVector3X : ABSTweenPlugin
    {
        readonly float end;

        public PlugVector3X(float endValue)
        {
            end = endValue;
        }

        internal override object Evaluate(object start, object current, float t)
        {
            Vector3 v = (Vector3)current;
            float a = ((Vector3)start).x;
            v.x = a + (end - a) * t;
            return v;
        }
    }

    // Tweens only the y of a Vector3, leaving the other axes as they currently are.
    public class PlugVector3Y : ABSTweenPlugin
    {
        readonly float end;

        public PlugVector3Y(float endValue)
        {
            end = endValue;
        }

        internal override object Evaluate(object start, object current, float t)
        {
            Vector3 v = (Vector3)current;
            float a = ((Vector3)start).y;
            v.y = a + (end - a) * t;
            return v;
        }
    }
}

namespace Holoville.HOTween.Core.Easing
{
    public static class EaseCurve
    {
        // Maps linear time 0..1 to eased progress (Back and Elastic overshoot).
        public static float Evaluate(EaseType ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case EaseType.EaseInQuad: return t * t;
                case EaseType.EaseOutQuad: return t * (2f - t);
                case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case EaseType.EaseInCubic: return t * t * t;
                case EaseType.EaseOutSine: return (float)Math.Sin(t * Math.PI / 2);
                case EaseType.EaseInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case EaseType.EaseOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case EaseType.EaseInBack: return t * t * ((s + 1f) * t - s);
                case EaseType.EaseOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                case EaseType.EaseInOutElastic:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    double wave = Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5);
                    return t < 0.5f ? (float)(-0.5 * Math.Pow(2, 20 * t - 10) * wave) : (float)(0.5 * Math.Pow(2, -20 * t + 10) * wave + 1);
                default: return t;
            }
        }
    }
}
