// Stand-in for UnityEngine.Resources and TextAsset: text files from Resources.RootPath, blank placeholders for everything else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }

        public byte[] bytes { get { return data; } }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public sealed partial class Resources
    {
        public static string RootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv" };
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static GameObject holder;

        internal static void ClearCache() { cache.Clear(); holder = null; }

        // The file for a resource path: path + a text extension, or the exact path (names compared without case as Unity).
        internal static string FindFile(string path)
        {
            var full = Path.Combine(RootPath, path.Replace('\\', '/'));
            foreach (var ext in textExtensions) if (File.Exists(full + ext)) return full + ext;
            if (File.Exists(full)) return full;
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var want = Path.GetFileName(full);
            foreach (var f in Directory.GetFiles(dir))
            {
                var n = Path.GetFileName(f);
                if (string.Equals(n, want, StringComparison.OrdinalIgnoreCase)) return f;
                if (string.Equals(Path.GetFileNameWithoutExtension(f), want, StringComparison.OrdinalIgnoreCase)
                    && textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())) return f;
            }
            return null;
        }

        // The path of the file shipped for a field of a type (<Type>/<field>), if any.
        static readonly Dictionary<Type, bool> shipsFor = new Dictionary<Type, bool>();
        internal static string Shipped(Type type, string field)
        {
            if (!shipsFor.TryGetValue(type, out var any)) shipsFor[type] = any = Directory.Exists(Path.Combine(RootPath, type.Name));
            return any && FindFile(type.Name + "/" + field) != null ? type.Name + "/" + field : null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (cache.TryGetValue((path, type), out var hit) && hit) return hit;
            var name = path.Substring(path.LastIndexOf('/') + 1);
            Object o;
            string file = type == typeof(Object) || type == typeof(TextAsset) ? FindFile(path) : null;
            if (file != null) o = new TextAsset(File.ReadAllBytes(file));
            else if (type == typeof(TextAsset)) return null;
            else if (type == typeof(Object) || type == typeof(GameObject)) o = Named(Template(name), path);
            else if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var go = Template(name);
                var c = go.AddComponent(type);
                Placeholders.Fill(c);
                go.blank = true;   // the script it was loaded as does not count
                Named(go, path);
                o = c;
            }
            else o = Object.CreateBlank(type);
            if (o == null) return null;
            o.name = name;
            cache[(path, type)] = o;
            return o;
        }

        // A prefab stand-in: a GameObject kept under an inactive holder, so it only comes alive when instantiated.
        internal static GameObject Template(string name)
        {
            if (!holder)
            {
                holder = new GameObject("[Resources]");
                holder.SetActive(false);
                holder.keepOnLoad = true;
            }
            var go = new GameObject(name) { blank = true, placeholder = true };
            go.transform.SetParent(holder.transform, false);
            return go;
        }

        // A prefab named as a game script holds that script (as do those that the start's table names).
        static Dictionary<string, Type> scripts;
        static GameObject Named(GameObject go, string path)
        {
            foreach (var held in Placeholders.HeldAt(path)) Placeholders.Fill(go.AddComponent(held));
            if (scripts == null)
            {
                var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Resources).Assembly && !a.IsDynamic)
                    .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType);
                scripts = all.GroupBy(t => t.Name).Where(g => g.Count() == 1).ToDictionary(g => g.Key, g => g.First());
            }
            if (scripts.TryGetValue(go.name, out var script) && go.Owned(script) == null) Placeholders.Fill(go.AddComponent(script));
            return go;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(RootPath, path);
            if ((type != typeof(Object) && type != typeof(TextAsset)) || !Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Where(f => textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), typeof(TextAsset))).ToArray();
        }

        public static void UnloadAsset(Object assetToUnload) { }
    }
}
