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
            AndroidJavaObject.Install(null);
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
        const int Depth = 3;   // how many levels of a prefab's scripts below a filled one have their own parts filled
        static readonly Dictionary<(Type, string), Type[]> heldScripts = new Dictionary<(Type, string), Type[]>();
        static readonly Dictionary<(Type, string), Func<int>> heldCounts = new Dictionary<(Type, string), Func<int>>();

        // What a prefab holds that no code asks of it: the scripts on the part of a field (declared by owner) ...
        public static void Hold(Type owner, string field, params Type[] scripts) { heldScripts[(owner, field)] = scripts; }
        // ... and as many parts in an array field as the data that indexes it has entries.
        public static void Hold(Type owner, string field, Func<int> count) { heldCounts[(owner, field)] = count; }

        // Gives every null serialized field of Unity-object type a blank stand-in, as a prefab with blank art would.
        public static void Fill(object component) { Fill(component, 0); }

        static void Fill(object component, int depth)
        {
            if (component == null) return;
            var owner = (component as Component)?.gameObject;
            // The scripts that hold this one (on its object and up its parents): a field of their type is a link back to
            // an owner, which the game sets when it runs, not a part of its own.
            var owners = owner == null ? new Type[0] : owner.SelfAndAncestors().SelectMany(g => g.components).Select(c => c.GetType()).ToArray();
            Fill(component, owner, owners, depth);
        }

        // The fields of a script or of a serializable class that it holds (whose parts belong to the script's object).
        static void Fill(object target, GameObject owner, Type[] owners, int depth)
        {
            for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), true)) continue;
                    // The stand-ins' own components (NGUI, ...) keep their defaults; only the game's scripts come from prefabs.
                    if (f.DeclaringType.Assembly == typeof(Placeholders).Assembly) continue;
                    var ft = f.FieldType;
                    // Arrays and lists come empty, as Unity deserializes them, or with as many parts as the data indexes.
                    if (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        if (f.GetValue(target) != null || !Object.Serializable(ft)) continue;
                        var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                        int n = typeof(Object).IsAssignableFrom(et) && heldCounts.TryGetValue((t, f.Name), out var count) ? count() : 0;
                        var list = (IList)(ft.IsArray ? Array.CreateInstance(et, n) : Activator.CreateInstance(ft));
                        for (int i = 0; i < n; i++)
                        {
                            var part = Make(et, f.Name + i, owner, depth, null);
                            if (ft.IsArray) list[i] = part; else list.Add(part);
                        }
                        f.SetValue(target, list);
                        continue;
                    }
                    // A serializable class of the game's is never null in a prefab: it is made with its own parts.
                    if (ft.IsClass && !ft.IsAbstract && ft.Assembly == t.Assembly && !typeof(Object).IsAssignableFrom(ft) && Object.Serializable(ft))
                    {
                        if (f.GetValue(target) != null || depth > Depth || ft.GetConstructor(Type.EmptyTypes) == null) continue;
                        var data = Activator.CreateInstance(ft);
                        Fill(data, owner, owners, depth + 1);
                        f.SetValue(target, data);
                        continue;
                    }
                    if (!typeof(Object).IsAssignableFrom(ft) || !Object.IsNull(f.GetValue(target) as Object)) continue;
                    if (Array.Exists(owners, o => ft.IsAssignableFrom(o) && IsScript(o))) continue;
                    heldScripts.TryGetValue((t, f.Name), out var scripts);
                    var v = Make(ft, f.Name, owner, depth, scripts);
                    if (v != null) f.SetValue(target, v);
                }
            }
        }

        internal static Object Make(Type ft, string name, GameObject owner, int depth = 0, Type[] scripts = null)
        {
            if (ft.IsAbstract) return null;
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                var go = new GameObject(name);
                if (owner != null) go.transform.SetParent(owner.transform, false);
                var c = ft == typeof(GameObject) ? null : Add(go, ft, depth + 1);
                go.blank = true;   // the script of the field's type does not count
                foreach (var s in scripts ?? Type.EmptyTypes) Add(go, s, depth + 1);
                return c ?? (Object)go;
            }
            var o = Object.CreateBlank(ft);
            if (o != null) o.name = name;
            return o;
        }

        // A game script of the game's own code (not a stand-in's component).
        static bool IsScript(Type t) { return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(Placeholders).Assembly; }

        static bool AskedBySibling(GameObject go)
        {
            foreach (var frame in new System.Diagnostics.StackTrace(false).GetFrames())
            {
                var t = frame.GetMethod()?.DeclaringType;
                if (t == null || t.Assembly == typeof(Placeholders).Assembly) continue;
                while (t.DeclaringType != null) t = t.DeclaringType;   // a script's lambdas and coroutines
                return go.components.Exists(c => t.IsInstanceOfType(c));
            }
            return false;
        }

        // A game script added to an object with its parts filled (a few levels down) before it wakes.
        static Component Add(GameObject go, Type type, int depth)
        {
            return go.AddComponent(type, c => { if (IsScript(type) && depth <= Depth) Fill(c, depth); });
        }

        // A blank object asked for a game script that it lacks holds it, as the prefab did: it is added, filled, to the
        // object and to the blank prefab it was copied from (so that the next copy has it from the start).
        // A script that asks its own object for another one probes for a part the prefab may lack: it gets none.
        internal static Component Provide(GameObject go, Type type)
        {
            if (type.IsAbstract || !IsScript(type) || go.destroyed || AskedBySibling(go)) return null;
            if (go.prefab != null && go.prefab.blank && !go.prefab.destroyed) Provide(go.prefab, type);
            return Add(go, type, 0);
        }
    }
}
