using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

// Typed reads from parsed JSON dictionaries (save blobs, server answers): a missing or unconvertible value gives the default.
public static class DictionaryExtensions
{
    public static T GetOrDefault<T>(this Dictionary<string, object> dict, string key, T defaultValue)
    {
        object value;
        if (dict == null || key == null || !dict.TryGetValue(key, out value))
        {
            return defaultValue;
        }
        return ConvertValue(value, defaultValue);
    }

    public static TResult GetOrDefault<TKey, TValue, TResult>(this IDictionary<TKey, TValue> dict, TKey key, TResult defaultValue)
    {
        TValue value;
        if (dict == null || key == null || !dict.TryGetValue(key, out value))
        {
            return defaultValue;
        }
        return ConvertValue(value, defaultValue);
    }

    public static Dictionary<string, object> GetDictionary(this Dictionary<string, object> dict, string key)
    {
        object value;
        if (dict == null || key == null || !dict.TryGetValue(key, out value))
        {
            return null;
        }
        return value as Dictionary<string, object>;
    }

    // A list of objects (JSON array of objects); null when missing.
    public static List<Dictionary<string, object>> GetList(this Dictionary<string, object> dict, string key)
    {
        object value;
        if (dict == null || key == null || !dict.TryGetValue(key, out value) || !(value is IEnumerable) || value is string)
        {
            return null;
        }
        var typed = value as List<Dictionary<string, object>>;
        if (typed != null)
        {
            return typed;
        }
        var list = new List<Dictionary<string, object>>();
        foreach (object item in (IEnumerable)value)
        {
            list.Add(item as Dictionary<string, object>);
        }
        return list;
    }

    // A list of values converted to T; null when missing.
    public static List<T> GetList<T>(this Dictionary<string, object> dict, string key)
    {
        object value;
        if (dict == null || key == null || !dict.TryGetValue(key, out value) || !(value is IEnumerable) || value is string)
        {
            return null;
        }
        var typed = value as List<T>;
        if (typed != null)
        {
            return typed;
        }
        var list = new List<T>();
        foreach (object item in (IEnumerable)value)
        {
            list.Add(ConvertValue(item, default(T)));
        }
        return list;
    }

    private static T ConvertValue<T>(object value, T defaultValue)
    {
        if (value is T)
        {
            return (T)value;
        }
        if (value == null)
        {
            return defaultValue;
        }
        try
        {
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
            {
                return (T)(value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture)));
            }
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }
}
