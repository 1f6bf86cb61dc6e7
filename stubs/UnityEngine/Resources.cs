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
            else if (type == typeof(Object) || type == typeof(GameObject)) o = Template(name);
            else if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var go = Template(name);
                o = go.GetComponent(type) ?? go.AddComponent(type);
                go.blank = true;   // the script it was loaded as does not count
            }
            else o = Object.CreateBlank(type);
            if (o == null) return null;
            o.name = name;
            cache[(path, type)] = o;
            return o;
        }

        // A prefab stand-in: a GameObject kept under an inactive holder, so it only comes alive when instantiated.
        static GameObject Template(string name)
        {
            if (!holder)
            {
                holder = new GameObject("[Resources]");
                holder.SetActive(false);
                holder.keepOnLoad = true;
            }
            var go = new GameObject(name) { blank = true };
            go.transform.SetParent(holder.transform, false);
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
