// Stand-in for the Unity player loop: frames driven by the start program and tests, plus serialized-field placeholders.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour.Invocation> invokes = new List<MonoBehaviour.Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        internal static int phase; // 0 outside a frame, 1 before end of frame, 2 end of frame

        public static void Post(Action a) { posted.Enqueue(a); }

        public static void Step(float deltaTime = 1f / 30f)
        {
            Time.Advance(deltaTime);
            phase = 1;
            try
            {
                while (posted.TryDequeue(out var a))
                {
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
                }
                var snap = behaviours.ToArray();
                foreach (var b in snap)
                {
                    if (!b.live || b.started || b.destroyed) continue;
                    b.started = true;
                    if (MonoBehaviour.CallLifecycle(b, "Start") is IEnumerator e && b.live) b.StartCoroutine(e);
                }
                Call(snap, "FixedUpdate");
                Call(snap, "Update");
                RunInvokes();
                RunCoroutines(false);
                Call(snap, "LateUpdate");
                phase = 2;
                RunCoroutines(true);
                RunDestroys();
                PlayerPrefs.Flush();
            }
            finally { phase = 0; }
        }

        public static void Run(int frames, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        public static bool RunUntil(Func<bool> done, int maxFrames, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                // Frames are simulated: while a WWW is on its way, let real time pass too.
                if (WWW.inFlight > 0) System.Threading.Thread.Sleep(1);
                Step(deltaTime);
            }
            return done();
        }

        public static void Reset()
        {
            // OnDestroy handlers may make objects anew (a lazy singleton asked for on the way out): those go too.
            for (int pass = 0; pass < 4; pass++)
                foreach (var go in GameObject.all.ToArray())
                    if (!go.destroyed && go.transform.parentT == null) Object.DestroyImmediate(go);
            GameObject.all.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            while (posted.TryDequeue(out _)) { }
            Time.ResetClock();
            Resources.ClearCache();
            PlayerPrefs.Flush();
            PlayerPrefs.Unload();
            Application.loadedLevelName = "";
        }

        static void Call(MonoBehaviour[] snap, string method)
        {
            foreach (var b in snap)
                if (b.live && b.started && !b.destroyed) MonoBehaviour.CallLifecycle(b, method);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.at > Time.timeD + 1e-5) continue;
                if (i.rate > 0f) i.at += i.rate; else invokes.Remove(i);
                var m = MonoBehaviour.FindMethod(i.owner.GetType(), i.method, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else MonoBehaviour.SafeInvoke(m, i.owner, null);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
                if (c.Ready(endOfFrame)) c.Advance();
            coroutines.RemoveAll(c => c.done);
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 16; guard++)
            {
                var due = pendingDestroy.Where(p => p.Value <= Time.time + 1e-5f).ToList();
                if (due.Count == 0) return;
                pendingDestroy.RemoveAll(p => p.Value <= Time.time + 1e-5f);
                foreach (var p in due) Object.DestroyImmediate(p.Key);
            }
        }
    }

    public static partial class Placeholders
    {
        // Gives every null serialized field of Unity-object type a blank stand-in, as a prefab with blank art would.
        public static void Fill(object component)
        {
            if (component == null) return;
            var owner = (component as Component)?.gameObject;
            for (var t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), true)) continue;
                    // The stand-ins' own components (NGUI, ...) keep their defaults; only the game's scripts come from prefabs.
                    if (f.DeclaringType.Assembly == typeof(Placeholders).Assembly) continue;
                    var ft = f.FieldType;
                    if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        if (f.GetValue(component) == null) f.SetValue(component, Array.CreateInstance(ft.GetElementType(), 0));
                        continue;
                    }
                    if (!typeof(Object).IsAssignableFrom(ft) || !Object.IsNull(f.GetValue(component) as Object)) continue;
                    var v = Make(ft, f.Name, owner);
                    if (v != null) f.SetValue(component, v);
                }
            }
        }

        internal static Object Make(Type ft, string name, GameObject owner)
        {
            if (ft.IsAbstract) return null;
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                var go = new GameObject(name);
                if (owner != null) go.transform.SetParent(owner.transform, false);
                return ft == typeof(GameObject) ? go : (Object)go.AddComponent(ft);
            }
            var o = Object.CreateBlank(ft);
            if (o != null) o.name = name;
            return o;
        }
    }
}
