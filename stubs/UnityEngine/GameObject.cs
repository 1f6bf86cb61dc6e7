// Stand-in for UnityEngine: GameObject (components, active state, lifecycle walks, messages, Find).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static int building;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        // A placeholder: made for a prefab's part or a blank prefab (or a copy of one). It holds the components and
        // children that the game asks of it (Placeholders.Provide); while blank (no game script beyond the one it was made
        // for and the shells that many prefabs hold), the game script that others ask of it first.
        internal bool placeholder, blank;
        internal GameObject prefab;   // the placeholder this one was copied from
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            all.Add(this);
            foreach (var t in types) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy { get { return !destroyed && activeSelfFlag && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was == now || building > 0) return;
            if (now) Activate(this); else Deactivate(this);
        }

        // Awake/OnEnable for every behaviour that has just become active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) mb.Wake();
                else if (c is Animation a && a.playAutomatically && a.clip != null) a.Play();
            }
            foreach (var child in go.tr.children.ToArray())
                if (child.gameObject.activeSelfFlag && go.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) { mb.Sleep(); mb.StopAllCoroutines(); }
            foreach (var child in go.tr.children.ToArray())
                if (child.gameObject.activeSelfFlag) Deactivate(child.gameObject);
        }

        internal static void DestroyTree(GameObject go, bool detach)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            // An object's OnDestroy runs before its children go: it still finds them.
            foreach (var c in go.components.ToArray()) go.RemoveComponent(c);
            foreach (var child in go.tr.children.ToArray()) DestroyTree(child.gameObject, false);
            if (detach && go.tr.parentT != null) go.tr.parentT.children.Remove(go.tr);
            all.Remove(go);
            go.destroyed = true;
        }

        internal void RemoveComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                mb.Sleep();
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                if (mb.awoken) MonoBehaviour.CallLifecycle(mb, "OnDestroy");
                EngineLoop.behaviours.Remove(mb);
            }
            if (!(c is Transform)) components.Remove(c);
            c.destroyed = true;
        }

        // ---- components ----
        public Component AddComponent(Type type) { return AddComponent(type, null); }
        // prepare runs on the new component before it wakes (a prefab's fields are filled before Awake).
        internal Component AddComponent(Type type, Action<Component> prepare)
        {
            if (destroyed) return null;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type.Name + " to " + name);
                return null;
            }
            if (type == typeof(Transform)) return tr;
            if (building == 0)
                foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                        if (rt != null && Owned(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour && type.Assembly != typeof(GameObject).Assembly && !Placeholders.IsShell(type)) blank = false;
            prepare?.Invoke(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.behaviours.Add(mb);
                if (building == 0 && activeInHierarchy) mb.Wake();
            }
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return Owned(type) ?? (placeholder ? Placeholders.Provide(this, type) : null); }
        internal Component Owned(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in tr.children.ToArray())
                foreach (var g in child.gameObject.SelfAndDescendants(includeInactive)) yield return g;
        }
        internal IEnumerable<GameObject> SelfAndAncestors()
        {
            for (var t = tr; t != null; t = t.parentT) yield return t.gameObject;
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var g in SelfAndDescendants(includeInactive)) { var c = g.Owned(type); if (c != null) return c; }
            return null;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component GetComponentInParent(Type type)
        {
            foreach (var g in SelfAndAncestors()) { var c = g.Owned(type); if (c != null) return c; }
            return null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return SelfAndAncestors().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            foreach (var g in SelfAndDescendants(false).ToArray()) got |= g.Deliver(methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            foreach (var g in SelfAndAncestors().ToArray()) got |= g.Deliver(methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        bool Deliver(string methodName, object value)
        {
            bool got = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var m = MonoBehaviour.FindMethod(c.GetType(), methodName, true);
                if (m == null) continue;
                got = true;
                var ps = m.GetParameters();
                MonoBehaviour.SafeInvoke(m, c, ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            }
            return got;
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool rootOnly = name.StartsWith("/");
            var parts = name.Trim('/').Split(new[] { '/' }, 2);
            foreach (var g in all.ToArray())
            {
                if (g.destroyed || g.name != parts[0] || !g.activeInHierarchy || (rootOnly && g.tr.parentT != null)) continue;
                if (parts.Length == 1) return g;
                var t = g.tr.Lookup(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
        }

        // ---- shortcuts of old Unity ----
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
    }
}
