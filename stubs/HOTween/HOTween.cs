// Stand-in for HOTween (Holoville): the static entry points and the hidden driver that steps tweens each frame.
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutSine, EaseInExpo, EaseOutExpo, EaseInBack, EaseOutBack, EaseInOutElastic }

    public enum LoopType { Restart, Yoyo }

    public enum PathType { Curved, Catmullrom }

    public enum CallbackType { OnComplete, OnStepComplete }

    public static class HOTween
    {
        static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
        static GameObject driver;

        // Creates a tweener that starts at once (a Sequence that appends it takes it over).
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            Tweener t = new Tweener(target, duration, parms ?? new TweenParms());
            Add(t);
            return t;
        }

        public static Tweener To(object target, float duration, string propName, object endValue)
        {
            return To(target, duration, new TweenParms().Prop(propName, endValue));
        }

        // Kills the given tween, or every running tweener of the given target.
        public static int Kill(object target)
        {
            if (target is ABSTweenComponent c)
            {
                c.Kill();
                return 1;
            }
            List<Tweener> list = TweenersOf(target);
            foreach (Tweener t in list)
            {
                t.Kill();
            }
            return list.Count;
        }

        // Jumps every running tweener of the target to its end (callbacks included).
        public static int Complete(object target)
        {
            List<Tweener> list = TweenersOf(target);
            foreach (Tweener t in list)
            {
                t.Complete();
            }
            return list.Count;
        }

        static List<Tweener> TweenersOf(object target)
        {
            List<Tweener> list = new List<Tweener>();
            foreach (ABSTweenComponent c in running)
            {
                if (c is Tweener t && !t.destroyed && ReferenceEquals(t.target, target))
                {
                    list.Add(t);
                }
            }
            return list;
        }

        internal static void Add(ABSTweenComponent c)
        {
            if (driver == null)
            {
                driver = new GameObject("HOTween");
                driver.hideFlags = HideFlags.HideInHierarchy;
                driver.AddComponent<HOTweenComponent>();
                Object.DontDestroyOnLoad(driver);
            }
            if (!running.Contains(c))
            {
                running.Add(c);
            }
        }

        internal static void Remove(ABSTweenComponent c)
        {
            running.Remove(c);
        }

        // Called once a frame by the driver.
        internal static void Update(float dt)
        {
            foreach (ABSTweenComponent c in running.ToArray())
            {
                if (!c.destroyed && !c.paused && c.GoTo(c.elapsed + dt))
                {
                    c.destroyed = true;
                }
            }
            running.RemoveAll(c => c.destroyed);
        }
    }
}

namespace Holoville.HOTween.Core
{
    // The hidden object's behaviour: the frame loop's Update advances every running tween.
    public class HOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            HOTween.Update(Time.deltaTime);
        }
    }

    public static class TweenDelegate
    {
        public delegate void TweenCallback();

        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }

    public class TweenEvent
    {
        public readonly ABSTweenComponent tween;
        public readonly object[] parms;

        internal TweenEvent(ABSTweenComponent tween, object[] parms)
        {
            this.tween = tween;
            this.parms = parms;
        }
    }
}
