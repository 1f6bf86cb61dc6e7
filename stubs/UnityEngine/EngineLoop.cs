// Stand-in for the Unity player loop: frames driven by the start program and tests, plus serialized-field placeholders.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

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

    // A stand-in's component whose prefab holds parts of its own (made when it is a placeholder's).
    internal interface IPrefabParts
    {
        void MakeParts();
    }

    public static partial class Placeholders
    {
        const int Depth = 3;   // how many levels of a prefab's scripts below a filled one have their own parts filled
        static readonly Dictionary<(Type, string), Type[]> heldScripts = new Dictionary<(Type, string), Type[]>();
        static readonly Dictionary<(Type, string), Func<int>> heldCounts = new Dictionary<(Type, string), Func<int>>();
        static readonly Dictionary<(Type, string), Action<Object, int>> heldEach = new Dictionary<(Type, string), Action<Object, int>>();

        // What a prefab holds that no code asks of it: the scripts on the part of a field (declared by owner), or of the
        // prefab at a Resources path ...
        public static void Hold(Type owner, string field, params Type[] scripts) { heldScripts[(owner, field)] = scripts; }
        public static void Hold(string path, params Type[] scripts) { heldScripts[(typeof(Resources), path)] = scripts; }
        internal static Type[] HeldAt(string path) { return heldScripts.TryGetValue((typeof(Resources), path), out var s) ? s : Type.EmptyTypes; }
        // ... and as many parts in an array field as the data that indexes it has entries.
        // (each sets what the prefab holds in the part of that index, before it wakes.)
        public static void Hold(Type owner, string field, Func<int> count, Action<Object, int> each = null)
        {
            heldCounts[(owner, field)] = count;
            if (each != null) heldEach[(owner, field)] = each;
        }

        // Game scripts that many prefabs hold beside their own script (a dialog's frame): holding one leaves a prefab blank.
        static readonly HashSet<Type> shells = new HashSet<Type>();
        public static void Shell(params Type[] scripts) { shells.UnionWith(scripts); }
        internal static bool IsShell(Type t) { return shells.Contains(t); }

        // Gives every null serialized field of Unity-object type a blank stand-in, as a prefab with blank art would.
        public static void Fill(object component)
        {
            Fill(component, 0);
            (component as IPrefabParts)?.MakeParts();
        }

        static void Fill(object component, int depth)
        {
            if (component == null) return;
            var owner = (component as Component)?.gameObject;
            // The scripts that hold this one (up its parents): a field of their type is a link back to an owner, which the
            // game sets when it runs, not a part of its own (but a field of a shell's type is a prefab: a dialog it opens).
            var owners = owner == null ? new Type[0] : owner.SelfAndAncestors().Skip(1).SelectMany(g => g.components).Select(c => c.GetType()).ToArray();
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
                    // A value that the prefab holds ships as Resources/<Type>/<field> (a data file, or the value in JSON).
                    if ((ft == typeof(TextAsset) || !typeof(Object).IsAssignableFrom(ft)) && Resources.Shipped(target.GetType(), f.Name) is string file)
                    {
                        f.SetValue(target, ft == typeof(TextAsset) ? Resources.Load<TextAsset>(file)
                            : System.Text.Json.JsonSerializer.Deserialize(Resources.Load<TextAsset>(file).text, ft, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
                        continue;
                    }
                    // A text field is blank ("") as Unity stores it.
                    if (ft == typeof(string))
                    {
                        if (f.GetValue(target) == null) f.SetValue(target, "");
                        continue;
                    }
                    // Arrays and lists come empty, as Unity deserializes them, or with as many parts as the data indexes.
                    if (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                        bool held = typeof(Object).IsAssignableFrom(et) && heldCounts.ContainsKey((t, f.Name));
                        if (f.GetValue(target) is IList had && (had.Count > 0 || !held) || !Object.Serializable(ft)) continue;
                        int n = held ? heldCounts[(t, f.Name)]() : 0;
                        var list = (IList)(ft.IsArray ? Array.CreateInstance(et, n) : Activator.CreateInstance(ft));
                        heldEach.TryGetValue((t, f.Name), out var each);
                        for (int i = 0; i < n; i++)
                        {
                            int index = i;
                            var part = Make(et, f.Name + i, owner, depth, null, each == null ? null : o => each(o, index));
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
                    if ((ft == typeof(GameObject) || IsScript(ft)) && SetByCode(f)) continue;
                    if (!shells.Contains(ft) && Array.Exists(owners, o => ft.IsAssignableFrom(o) && IsScript(o))) continue;
                    heldScripts.TryGetValue((t, f.Name), out var scripts);
                    var v = Make(ft, f.Name, owner, depth, scripts, null, CopiedByCode(f));
                    if (v != null) f.SetValue(target, v);
                }
            }
        }

        internal static Object Make(Type ft, string name, GameObject owner, int depth = 0, Type[] scripts = null, Action<Object> init = null, bool template = false)
        {
            if (ft.IsAbstract) return null;
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                // A part lies in its owner, in a place of its own (a copy of the owner has its own); a field of a shell's
                // type (a dialog's frame) holds another prefab, an asset that every copy of the owner shares. It comes
                // alive when it is whole; but a part that the game copies is a prefab, whose place stays inactive: only
                // its copies come alive.
                bool asset = shells.Contains(ft);
                var go = asset ? Resources.Template(name) : new GameObject(name) { placeholder = true };
                go.activeSelfFlag = false;
                if (owner != null && !asset)
                {
                    var place = Child(owner.transform, name);
                    place.gameObject.activeSelfFlag = !template;
                    go.transform.SetParent(place, false);
                }
                var c = ft == typeof(GameObject) ? null : Add(go, ft, depth + 1);
                go.blank = true;   // the script of the field's type does not count
                foreach (var s in scripts ?? Type.EmptyTypes) Add(go, s, depth + 1);
                init?.Invoke(c ?? (Object)go);
                go.SetActive(true);
                return c ?? (Object)go;
            }
            var o = Object.CreateBlank(ft);
            if (o != null) o.name = name;
            return o;
        }

        // An object or script field that the game's code sets holds what the game makes or finds when it runs (the shelf
        // a panel is opened for, the bubble shown now, a fallback made when empty): the prefab leaves it empty.
        static readonly Dictionary<Module, HashSet<int>> setFields = new Dictionary<Module, HashSet<int>>();
        static readonly Dictionary<Module, HashSet<int>> copiedFields = new Dictionary<Module, HashSet<int>>();
        static readonly Dictionary<Module, HashSet<int>> usedFields = new Dictionary<Module, HashSet<int>>();
        static bool SetByCode(FieldInfo f) { return Uses(f, setFields); }
        // An object or script field that its script only copies (Instantiate, NGUITools.AddChild), and the game uses no
        // other way, holds a prefab (one that the script also shows, hides or copies beside itself is a part of its own).
        static bool CopiedByCode(FieldInfo f) { return (f.FieldType == typeof(GameObject) || IsScript(f.FieldType)) && Uses(f, copiedFields) && !Uses(f, usedFields); }
        static bool Uses(FieldInfo f, Dictionary<Module, HashSet<int>> uses)
        {
            var module = f.Module;
            lock (setFields)
                if (!setFields.ContainsKey(module)) setFields[module] = StoredFields(module, copiedFields[module] = new HashSet<int>(), usedFields[module] = new HashSet<int>());
            return uses[module].Contains(f.MetadataToken);
        }

        static OpCode[] oneByte, twoByte;
        static readonly OpCode[] linkSources = { OpCodes.Call, OpCodes.Callvirt, OpCodes.Newobj, OpCodes.Ldarg_1, OpCodes.Ldarg_2, OpCodes.Ldarg_3, OpCodes.Ldarg_S, OpCodes.Ldarg };
        // The fields of the module that its methods store to (stfld in their IL); the object fields that a script copies (its
        // own field loaded, or its object, just before a copy call) and those loaded for anything else.
        static HashSet<int> StoredFields(Module module, HashSet<int> copied, HashSet<int> used)
        {
            if (oneByte == null)
            {
                oneByte = new OpCode[256];
                twoByte = new OpCode[256];
                foreach (var fi in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var op = (OpCode)fi.GetValue(null);
                    if (op.Size == 1) oneByte[op.Value & 0xff] = op; else twoByte[op.Value & 0xff] = op;
                }
            }
            var set = new HashSet<int>();
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            Type[] types;
            try { types = module.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var t in types)
                foreach (var m in t.GetMethods(all))   // constructors only give fields their initial values
                {
                    byte[] il;
                    try { il = m.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { continue; }
                    var last = OpCodes.Nop;
                    int loaded = 0;
                    bool own = false;
                    for (int i = 0; il != null && i < il.Length; )
                    {
                        var op = il[i] == 0xfe ? twoByte[il[i + 1]] : oneByte[il[i]];
                        i += op.Size;
                        int field = 0;
                        bool copy = false, ownField = false;
                        if (op == OpCodes.Ldfld || op == OpCodes.Call || op == OpCodes.Callvirt)
                        {
                            try
                            {
                                Type[] targs = t.IsGenericType ? t.GetGenericArguments() : null, margs = m.IsGenericMethod ? m.GetGenericArguments() : null;
                                if (op == OpCodes.Ldfld)
                                {
                                    var f = module.ResolveField(BitConverter.ToInt32(il, i), targs, margs);
                                    if (typeof(Object).IsAssignableFrom(f.FieldType) && f.Module == module) (field, ownField) = (f.MetadataToken, f.DeclaringType.IsAssignableFrom(Outer(t)));
                                }
                                else
                                {
                                    var callee = module.ResolveMethod(BitConverter.ToInt32(il, i), targs, margs);
                                    int n = callee.GetParameters().Length;
                                    copy = own && (callee.DeclaringType == typeof(Object) && callee.Name == "Instantiate" && n == 1
                                        || callee.DeclaringType == typeof(NGUITools) && callee.Name.StartsWith("AddChild") && n == 2);
                                    if (callee.Name == "get_gameObject") (field, ownField) = (loaded, own);
                                }
                            }
                            catch (Exception) { }
                        }
                        if (loaded != 0 && copy) copied.Add(loaded);
                        else if (loaded != 0 && field != loaded) used.Add(loaded);
                        (loaded, own) = (field, ownField);
                        if (op == OpCodes.Stfld && last != OpCodes.Ldnull)   // clearing a field is no link
                        {
                            try
                            {
                                var f = module.ResolveField(BitConverter.ToInt32(il, i), t.IsGenericType ? t.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null);
                                // Another class hands the script a link; the script itself keeps what a call made or found,
                                // or what it was handed (a part of its own put in another's place is no link).
                                bool handed = !f.DeclaringType.IsAssignableFrom(Outer(t)) || Array.IndexOf(linkSources, last) >= 0;
                                if (f.Module == module && handed) set.Add(f.MetadataToken);
                            }
                            catch (Exception) { }
                        }
                        i += op.OperandType == OperandType.InlineNone ? 0
                            : op.OperandType == OperandType.ShortInlineBrTarget || op.OperandType == OperandType.ShortInlineI || op.OperandType == OperandType.ShortInlineVar ? 1
                            : op.OperandType == OperandType.InlineVar ? 2
                            : op.OperandType == OperandType.InlineI8 || op.OperandType == OperandType.InlineR ? 8
                            : op.OperandType == OperandType.InlineSwitch ? 4 + 4 * BitConverter.ToInt32(il, i) : 4;
                        last = op;
                    }
                }
            return set;
        }

        // A game script of the game's own code (not a stand-in's component).
        static bool IsScript(Type t) { return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(Placeholders).Assembly; }

        // The game's code that asks (the frames from the first caller outside the engine's lookups), or null when the
        // engine itself looks (NGUI searching its parents, ...), which finds only what is there.
        static MethodBase[] Asker()
        {
            var frames = new System.Diagnostics.StackTrace(false).GetFrames().Select(f => f.GetMethod()).Where(m => m?.DeclaringType != null)
                .SkipWhile(m => m.DeclaringType == typeof(GameObject) || m.DeclaringType == typeof(Component) || m.DeclaringType == typeof(Transform) || m.DeclaringType == typeof(Placeholders))
                .ToArray();
            return frames.Length == 0 || frames[0].DeclaringType.Assembly == typeof(Placeholders).Assembly ? null : frames;
        }

        static Type Outer(Type t)
        {
            while (t.DeclaringType != null) t = t.DeclaringType;   // a script's lambdas and coroutines
            return t;
        }

        // A kind of component stands for its one concrete kind (a collider is a box collider); of several (a widget: a
        // label, a sprite, ...) a prefab holds none as such.
        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();
        static Type Concrete(Type t)
        {
            if (!concrete.TryGetValue(t, out var c))
            {
                var kinds = t.Assembly.GetTypes().Where(d => t.IsAssignableFrom(d) && !d.IsAbstract).ToArray();
                concrete[t] = c = kinds.Length == 1 ? t : kinds.Length == 2 && kinds.Contains(t) ? kinds.First(d => d != t) : null;
            }
            return c;
        }

        // A game script added to an object with its parts filled (a few levels down) before it wakes; a stand-in's
        // component with the parts that its prefab holds (a slider's foreground).
        static readonly HashSet<Type> adding = new HashSet<Type>();
        static Component Add(GameObject go, Type type, int depth)
        {
            bool outer = adding.Add(type);
            try
            {
                return go.AddComponent(type, c =>
                {
                    if (IsScript(type) && depth <= Depth) Fill(c, depth);
                    (c as IPrefabParts)?.MakeParts();
                });
            }
            finally { if (outer) adding.Remove(type); }
        }

        // The child of that path of a placeholder, asked for by the game: a prefab holds the children its scripts look up.
        internal static Transform ProvideChild(Transform t, string path)
        {
            if (Asker() == null) return null;
            foreach (var part in path.Split('/'))
                if (part.Length > 0) t = t.Lookup(part) ?? Child(t, part);
            return t;
        }

        static Transform Child(Transform parent, string name)
        {
            var go = new GameObject(name) { placeholder = true, blank = true };
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        // A placeholder asked by the game for a component that it lacks holds it, as the prefab did: it is added (a game
        // script filled) to the object and to the blank prefab it was copied from (an inactive one: a placeholder in a live
        // object is a live part), so that the next copy has it from the start. Of the game's scripts, a blank one holds the
        // first that others ask of it; a script asks its own object for the scripts it needs when it wakes or starts
        // (later it probes for one that the prefab may lack, and gets none).
        internal static Component Provide(GameObject go, Type type)
        {
            if (go.destroyed || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform)) return null;
            var asker = Asker();
            // (a script that is being added asks for one of its own kind: its own prefab, which it does not hold)
            if (asker == null || adding.Contains(type)) return null;
            if (!IsScript(type) && (type = Concrete(type)) == null) return null;
            Func<MethodBase, bool> ownScript = m => go.components.Exists(c => Outer(m.DeclaringType).IsInstanceOfType(c));
            if (IsScript(type) && (ownScript(asker[0]) ? !asker.Any(m => (m.Name == "Awake" || m.Name == "Start") && ownScript(m)) : !go.blank)) return null;
            var prefab = go.prefab;
            if (prefab != null && !prefab.destroyed && !prefab.activeInHierarchy && prefab.Owned(type) == null) Provide(prefab, type);
            return Add(go, type, 0);
        }
    }
}
