using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

// The game's static state as a fresh process has it: every static field of the game, the start and the SDK and server
// stand-ins is put back to the value it had before the first test ran (a collection it held gets its first contents
// back), so that each test boots the program anew. The engine's own state is reset by EngineLoop.Reset.
static class Statics
{
    sealed class Saved
    {
        public FieldInfo Field;
        public object Owner;
        public object Value;
        public object[] Contents;
        public List<Saved> Members;
    }

    static List<Saved> saved;

    public static void Reset()
    {
        if (saved == null)
        {
            saved = new List<Saved>();
            foreach (var f in Fields())
            {
                try { saved.Add(Save(f)); }
                catch (TargetInvocationException) { }   // a type whose initializer fails here (an editor tool's log file): the program never uses it
            }
            return;
        }
        Restore(saved);
    }

    static void Restore(List<Saved> fields)
    {
        foreach (var s in fields)
        {
            if (!s.Field.IsInitOnly && !ReferenceEquals(s.Field.GetValue(s.Owner), s.Value)) s.Field.SetValue(s.Owner, s.Value);
            if (s.Contents != null) Refill(s.Value, s.Contents);
            if (s.Members != null) Restore(s.Members);
        }
    }

    // (a read-only field's object of the game, such as a singleton, gets its own fields' first values back)
    static Saved Save(FieldInfo f, object owner = null)
    {
        object v = f.GetValue(owner);
        List<Saved> members = null;
        if (owner == null && f.IsInitOnly && v != null && !v.GetType().IsValueType && !(v is IEnumerable) && Assemblies.Contains(v.GetType().Assembly))
            members = v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(m => Save(m, v)).ToList();
        object[] contents = null;
        if (v is IDictionary d)
        {
            var entries = new List<object>();
            for (var i = d.GetEnumerator(); i.MoveNext(); ) entries.Add(i.Entry);
            contents = entries.ToArray();
        }
        else if (v is IEnumerable e && !(v is string) && !(v is Array) && v.GetType().GetMethod("Clear", Type.EmptyTypes) != null) contents = e.Cast<object>().ToArray();
        return new Saved { Field = f, Owner = owner, Value = v, Contents = contents, Members = members };
    }

    static void Refill(object collection, object[] contents)
    {
        var type = collection.GetType();
        type.GetMethod("Clear", Type.EmptyTypes).Invoke(collection, null);
        if (collection is IDictionary d)
        {
            foreach (DictionaryEntry entry in contents) d[entry.Key] = entry.Value;
            return;
        }
        var add = type.GetMethods().FirstOrDefault(m => (m.Name == "Add" || m.Name == "Enqueue" || m.Name == "Push") && m.GetParameters().Length == 1);
        foreach (var item in type.Name.StartsWith("Stack") ? contents.Reverse() : contents) add?.Invoke(collection, new[] { item });
    }

    static readonly Assembly[] Assemblies = { typeof(SVBootstrap).Assembly, typeof(FirstScene).Assembly, typeof(GameServer.LocalServer).Assembly };

    static IEnumerable<FieldInfo> Fields()
    {
        var types = new HashSet<Type>();
        foreach (var t in Assemblies.SelectMany(a => a.GetTypes()))
        {
            // The engine's own state, the server stand-in, the run's settings (the server's address) and the device's clock
            // are not the game's.
            if (t.Namespace == "UnityEngine" || t.Namespace == "GameServer" || t == typeof(GameServerAddress) || t == typeof(LTConstants) || t == typeof(UnbiasedTime)) continue;
            for (var b = t; b != null && b != typeof(object); b = b.BaseType)
                if (!b.ContainsGenericParameters) types.Add(b);
        }
        return types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.FieldType.IsPointer && !f.IsDefined(typeof(ThreadStaticAttribute)));
    }
}
