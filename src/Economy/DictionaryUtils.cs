using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Economy
{
    // Typed reads from the Economy's JSON dictionaries (store-front callbacks, server answers, stored records).
    public static class DictionaryUtils
    {
        public static string GetString(Dictionary<string, object> dict, string key)
        {
            return OptString(dict, key, null);
        }

        public static string OptString(Dictionary<string, object> dict, string key, string fallback)
        {
            object value;
            if (dict == null || !dict.TryGetValue(key, out value) || value == null)
            {
                return fallback;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static bool GetBool(Dictionary<string, object> dict, string key)
        {
            object value = Get(dict, key);
            return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public static int GetInt(Dictionary<string, object> dict, string key)
        {
            object value = Get(dict, key);
            return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static long GetLong(Dictionary<string, object> dict, string key)
        {
            object value = Get(dict, key);
            return value == null ? 0L : Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        public static decimal GetDecimal(Dictionary<string, object> dict, string key)
        {
            object value = Get(dict, key);
            return value == null ? 0m : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        // An ISO 8601 text or a Unix time in milliseconds.
        public static DateTime GetDateTime(Dictionary<string, object> dict, string key)
        {
            object value = Get(dict, key);
            if (value == null)
            {
                return DateTime.MinValue;
            }
            if (value is string)
            {
                return DateUtils.DateFromISO8601((string)value);
            }
            return DateUtils.ConvertFromUnixTimestampMillis(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        public static Dictionary<string, object> GetDictionary(Dictionary<string, object> dict, string key)
        {
            return Get(dict, key) as Dictionary<string, object>;
        }

        public static List<object> GetList(Dictionary<string, object> dict, string key)
        {
            object value = Get(dict, key);
            if (value is List<object>)
            {
                return (List<object>)value;
            }
            if (!(value is IEnumerable) || value is string)
            {
                return null;
            }
            var list = new List<object>();
            foreach (object item in (IEnumerable)value)
            {
                list.Add(item);
            }
            return list;
        }

        public static string Print(Dictionary<string, object> dict)
        {
            var sb = new StringBuilder();
            Append(sb, dict);
            return sb.ToString();
        }

        private static object Get(Dictionary<string, object> dict, string key)
        {
            object value;
            return dict != null && dict.TryGetValue(key, out value) ? value : null;
        }

        private static void Append(StringBuilder sb, object value)
        {
            var dict = value as IDictionary;
            if (dict != null)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry pair in dict)
                {
                    sb.Append(first ? "" : ", ").Append(pair.Key).Append('=');
                    Append(sb, pair.Value);
                    first = false;
                }
                sb.Append('}');
            }
            else if (value is IEnumerable && !(value is string))
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    sb.Append(first ? "" : ", ");
                    Append(sb, item);
                    first = false;
                }
                sb.Append(']');
            }
            else
            {
                sb.Append(value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }
}
