// Stand-in for UnityEngine's Android bridge: a Java call goes, by the Java class's name, to the stand-in class put on the
// device for it (AndroidJavaObject.Install); a class that the device does not have answers the default value.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        // The Java classes on this device: class name -> the stand-in type whose public static members answer for it.
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();

        // Puts these Java classes on the device in place of those there before (null: none).
        public static void Install(IDictionary<string, Type> javaClasses)
        {
            classes.Clear();
            if (javaClasses != null) foreach (var c in javaClasses) classes[c.Key] = c.Value;
        }

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        // A Java object that a call handed back: the stand-in object behind it.
        AndroidJavaObject(object target) { this.target = target; className = target.GetType().FullName; }
        internal string className;
        readonly object target;

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return As<T>(Invoke(methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Invoke(methodName, args)); }
        public T Get<T>(string fieldName) { return As<T>(Read(fieldName)); }
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) { return As<T>(Read(fieldName)); }
        public void SetStatic<T>(string fieldName, T val) { }
        public void Dispose() { }

        // The type that answers for this object: its stand-in object's, or the registered class's statics.
        Type Type()
        {
            if (target != null) return target.GetType();
            Type t;
            return classes.TryGetValue(className, out t) ? t : null;
        }

        BindingFlags Flags { get { return BindingFlags.Public | BindingFlags.IgnoreCase | (target != null ? BindingFlags.Instance : BindingFlags.Static); } }

        object Invoke(string name, object[] args)
        {
            var type = Type();
            if (type == null) return null;
            args = args ?? new object[] { null };
            foreach (var m in type.GetMethods(Flags).Where(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                var ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                var values = new object[args.Length];
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                {
                    var a = args[i];
                    if (a == null || ps[i].ParameterType.IsInstanceOfType(a)) values[i] = a;
                    else if (a is IConvertible && typeof(IConvertible).IsAssignableFrom(ps[i].ParameterType)) values[i] = Convert.ChangeType(a, ps[i].ParameterType);
                    else fits = false;
                }
                if (fits) return m.Invoke(target, values);
            }
            throw new Exception("java.lang.NoSuchMethodError: " + className + "." + name + " with " + args.Length + " arguments");
        }

        object Read(string name)
        {
            var type = Type();
            if (type == null) return null;
            var f = type.GetField(name, Flags);
            if (f != null) return f.GetValue(target);
            var p = type.GetProperty(name, Flags);
            if (p != null) return p.GetValue(target);
            throw new Exception("java.lang.NoSuchFieldError: " + className + "." + name);
        }

        static T As<T>(object value)
        {
            if (value == null) return default(T);
            if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
            return (T)value;
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
