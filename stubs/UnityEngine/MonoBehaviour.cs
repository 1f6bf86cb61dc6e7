// Stand-in for UnityEngine: MonoBehaviour (lifecycle by reflection, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public bool useGUILayout { get; set; } = true;
        public static void print(object message) { Debug.Log(message); }

        // ---- lifecycle ----
        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                CallLifecycle(this, "Awake");
            }
            if (destroyed || !enabledFlag || !go.activeInHierarchy || live) return;
            live = true;
            CallLifecycle(this, "OnEnable");
        }

        internal void Sleep()
        {
            if (!live) return;
            live = false;
            CallLifecycle(this, "OnDisable");
        }

        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly Type[] engineTypes = { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(object) };

        // A method of that name declared on the script's own classes: no parameter, or one when oneArg.
        internal static MethodInfo FindMethod(Type type, string name, bool oneArg)
        {
            var key = (type, name, oneArg);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && Array.IndexOf(engineTypes, t) < 0 && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= (oneArg ? 1 : 0))
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            methods[key] = found;
            return found;
        }

        internal static object CallLifecycle(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, false);
            return m == null ? null : SafeInvoke(m, mb, null);
        }

        internal static object SafeInvoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (destroyed || go == null || !go.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(c);
            c.Advance();
            return c;
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = FindMethod(GetType(), methodName, true);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = SafeInvoke(m, this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
            if (e == null) return null;
            var c = StartCoroutine(e);
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(IEnumerator routine) { StopWhere(c => c.root == routine); }
        public void StopCoroutine(Coroutine routine) { StopWhere(c => c == routine); }
        public void StopCoroutine(string methodName) { StopWhere(c => c.methodName == methodName); }
        public void StopAllCoroutines() { StopWhere(c => true); }
        void StopWhere(Func<Coroutine, bool> match)
        {
            foreach (var c in EngineLoop.coroutines.ToArray())
                if (c.owner == (object)this && !c.done && match(c)) c.Finish();
        }

        // ---- Invoke ----
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float rate = -1f;
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (destroyed) return;
            EngineLoop.invokes.Add(new Invocation { owner = this, method = methodName, at = Time.timeD + time, rate = repeatRate });
        }
        public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => i.owner == (object)this); }
        public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }
        public bool IsInvoking() { return EngineLoop.invokes.Any(i => i.owner == (object)this); }
        public bool IsInvoking(string methodName) { return EngineLoop.invokes.Any(i => i.owner == (object)this && i.method == methodName); }
    }
}
