// Stand-in for HOTween (Holoville): tweeners, sequences and their parameters; a tween really moves its properties.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween.Core
{
    public abstract class ABSTweenComponent
    {
        internal TweenDelegate.TweenCallback onComplete, onStepComplete;
        internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
        internal object[] onCompleteParms;
        internal int loops = 1;
        internal LoopType loopType;
        internal float duration, elapsed;
        internal int stepsDone;
        internal bool paused, destroyed, completed, started;

        public bool isComplete { get { return completed; } }

        public void Play()
        {
            paused = false;
            if (!destroyed && !completed)
            {
                HOTween.Add(this);
            }
        }

        public virtual void Kill()
        {
            destroyed = true;
            HOTween.Remove(this);
        }

        public void Complete()
        {
            if (loops >= 0 && GoTo(duration * loops))
            {
                Kill();
            }
        }

        public void ApplyCallback(CallbackType type, TweenDelegate.TweenCallback callback)
        {
            if (type == CallbackType.OnComplete)
            {
                onComplete = callback;
            }
            else
            {
                onStepComplete = callback;
            }
        }

        internal void SetCallbacks(int loops, LoopType loopType, TweenDelegate.TweenCallback onComplete, TweenDelegate.TweenCallbackWParms onCompleteWParms, object[] onCompleteParms)
        {
            this.loops = loops;
            this.loopType = loopType;
            this.onComplete = onComplete;
            this.onCompleteWParms = onCompleteWParms;
            this.onCompleteParms = onCompleteParms;
        }

        // Moves to the given play time (all loops), applies the values and fires the callbacks; true once complete.
        internal bool GoTo(float time)
        {
            if (destroyed || completed)
            {
                return completed;
            }
            if (loops >= 0 && time > duration * loops)
            {
                time = duration * loops;
            }
            int loop = duration > 0f ? (int)(time / duration) : Math.Max(loops, 1);
            if (loops >= 0)
            {
                loop = Math.Min(loop, loops);
            }
            while (stepsDone < loop)
            {
                Apply(duration, Reversed(stepsDone));
                stepsDone++;
                if (destroyed)
                {
                    return false;
                }
                onStepComplete?.Invoke();
                if (destroyed)
                {
                    return false;
                }
                if (loops < 0 || stepsDone < loops)
                {
                    Rewind();
                }
            }
            elapsed = time;
            if (loops >= 0 && stepsDone >= loops)
            {
                completed = true;
                onComplete?.Invoke();
                onCompleteWParms?.Invoke(new TweenEvent(this, onCompleteParms));
                return true;
            }
            Apply(time - loop * duration, Reversed(loop));
            return false;
        }

        bool Reversed(int loop)
        {
            return loopType == LoopType.Yoyo && loop % 2 == 1;
        }

        internal void Reset()
        {
            completed = false;
            stepsDone = 0;
            elapsed = 0f;
        }

        internal virtual void Rewind()
        {
        }

        // Sets the values for a time inside one loop.
        internal abstract void Apply(float local, bool reverse);
    }
}

namespace Holoville.HOTween
{
    public class Tweener : ABSTweenComponent
    {
        internal readonly object target;
        readonly EaseType ease;
        readonly List<PropTween> props = new List<PropTween>();

        internal Tweener(object target, float duration, TweenParms p)
        {
            this.target = target;
            this.duration = duration;
            ease = p.ease;
            SetCallbacks(p.loops, p.loopType, p.onComplete, p.onCompleteWParms, p.onCompleteParms);
            foreach (KeyValuePair<string, object> kv in p.props)
            {
                PropTween pt = PropTween.Create(target, kv.Key, kv.Value);
                if (pt != null)
                {
                    props.Add(pt);
                }
            }
        }

        internal override void Apply(float local, bool reverse)
        {
            if (target is UnityEngine.Object uo && uo == null)
            {
                Kill();
                return;
            }
            float t = duration > 0f ? local / duration : 1f;
            float e = EaseCurve.Evaluate(ease, reverse ? 1f - t : t);
            foreach (PropTween p in props)
            {
                p.Set(target, e, !started);
            }
            started = true;
        }
    }

    // One tweened field or property of a target.
    sealed class PropTween
    {
        Func<object, object> get;
        Action<object, object> set;
        object end, start;
        ABSTweenPlugin plug;

        internal static PropTween Create(object target, string name, object end)
        {
            if (target == null)
            {
                return null;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            PropTween p = new PropTween();
            Type type;
            PropertyInfo pi = null;
            FieldInfo fi = null;
            for (Type t = target.GetType(); t != null && pi == null && fi == null; t = t.BaseType)
            {
                pi = t.GetProperty(name, flags);
                fi = pi == null ? t.GetField(name, flags) : null;
            }
            if (pi != null && pi.CanRead && pi.CanWrite)
            {
                type = pi.PropertyType;
                p.get = pi.GetValue;
                p.set = pi.SetValue;
            }
            else if (fi != null)
            {
                type = fi.FieldType;
                p.get = fi.GetValue;
                p.set = fi.SetValue;
            }
            else
            {
                Debug.LogWarning("HOTween: " + target.GetType().Name + " has no writable field or property named " + name);
                return null;
            }
            p.plug = end as ABSTweenPlugin;
            p.end = p.plug == null && end is IConvertible && type.IsPrimitive ? Convert.ChangeType(end, type, CultureInfo.InvariantCulture) : end;
            return p;
        }

        internal void Set(object target, float t, bool first)
        {
            if (first)
            {
                start = get(target);
            }
            set(target, plug != null ? plug.Evaluate(start, get(target), t) : Lerp(start, end, t));
        }

        static object Lerp(object a, object b, float t)
        {
            switch (a)
            {
                case float f: return f + ((float)b - f) * t;
                case double d: return d + ((double)b - d) * t;
                case int i: return (int)Math.Round(i + ((int)b - i) * (double)t);
                case long l: return (long)Math.Round(l + ((long)b - l) * (double)t);
                case Vector3 v: return v + ((Vector3)b - v) * t;
                case Vector2 v2: return v2 + ((Vector2)b - v2) * t;
                case Color c:
                    Color e = (Color)b;
                    return new Color(c.r + (e.r - c.r) * t, c.g + (e.g - c.g) * t, c.b + (e.b - c.b) * t, c.a + (e.a - c.a) * t);
                default: return t >= 1f ? b : a;
            }
        }
    }

    // Tweens placed on a time line; paused until Play().
    public class Sequence : ABSTweenComponent
    {
        readonly List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();

        public Sequence() : this(new SequenceParms())
        {
        }

        public Sequence(SequenceParms p)
        {
            paused = true;
            SetCallbacks(p.loops, p.loopType, p.onComplete, null, null);
        }

        public void Append(ABSTweenComponent tween)
        {
            Insert(duration, tween);
        }

        public void Insert(float time, ABSTweenComponent tween)
        {
            HOTween.Remove(tween);
            int i = items.FindLastIndex(kv => kv.Key <= time) + 1;
            items.Insert(i, new KeyValuePair<float, ABSTweenComponent>(time, tween));
            duration = Math.Max(duration, time + tween.duration * Math.Max(tween.loops, 1));
        }

        public void AppendInterval(float interval)
        {
            duration += interval;
        }

        public void AppendCallback(TweenDelegate.TweenCallback callback)
        {
            Insert(duration, new CallbackItem(callback));
        }

        // A zero-length item whose completion is the callback.
        sealed class CallbackItem : ABSTweenComponent
        {
            internal CallbackItem(TweenDelegate.TweenCallback callback)
            {
                onComplete = callback;
            }

            internal override void Apply(float local, bool reverse)
            {
            }
        }

        public override void Kill()
        {
            base.Kill();
            foreach (KeyValuePair<float, ABSTweenComponent> kv in items)
            {
                kv.Value.destroyed = true;
            }
        }

        // Yoyo is not supported for sequences (no caller uses it): each loop plays forward.
        internal override void Apply(float local, bool reverse)
        {
            started = true;
            foreach (KeyValuePair<float, ABSTweenComponent> kv in items)
            {
                if (destroyed)
                {
                    return;
                }
                if (local >= kv.Key && !kv.Value.completed)
                {
                    kv.Value.GoTo(local - kv.Key);
                }
            }
        }

        // Back to the start of the time line for the next loop.
        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                ABSTweenComponent c = items[i].Value;
                c.Reset();
                if (c.started)
                {
                    c.Apply(0f, false);
                }
            }
        }
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenDelegate.TweenCallback onComplete;
        internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
        internal object[] onCompleteParms;

        public bool hasProps { get { return props.Count > 0; } }

        // A plain end value or a plug-in (PlugVector3Path, PlugVector3X, ...); the same name again replaces it.
        public TweenParms Prop(string propName, object endValue)
        {
            props.RemoveAll(kv => kv.Key == propName);
            props.Add(new KeyValuePair<string, object>(propName, endValue));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            ease = easeType;
            return this;
        }

        public TweenParms Loops(int count, LoopType type)
        {
            loops = count;
            loopType = type;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
        {
            onComplete = callback;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms callback, params object[] parms)
        {
            onCompleteWParms = callback;
            onCompleteParms = parms;
            return this;
        }
    }

    public class SequenceParms
    {
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenDelegate.TweenCallback onComplete;

        public SequenceParms Loops(int count, LoopType type)
        {
            loops = count;
            loopType = type;
            return this;
        }

        public SequenceParms OnComplete(TweenDelegate.TweenCallback callback)
        {
            onComplete = callback;
            return this;
        }
    }
}
