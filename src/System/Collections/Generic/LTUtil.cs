using System.Globalization;

namespace System.Collections.Generic
{
    // Typed reads from the Dictionary<string, object> trees that the JSON parsers give.
    public static class LTUtil
    {
        private static readonly Random random = new Random();

        public static T GetOrDefault<T>(Dictionary<string, object> dict, string key, T defaultValue)
        {
            object value;
            if (dict == null || key == null || !dict.TryGetValue(key, out value))
            {
                return defaultValue;
            }
            return ConvertTo(value, defaultValue);
        }

        public static Dictionary<string, object> GetDictionary(Dictionary<string, object> dict, string key)
        {
            object value;
            if (dict == null || key == null || !dict.TryGetValue(key, out value))
            {
                return null;
            }
            return value as Dictionary<string, object>;
        }

        public static List<Dictionary<string, object>> GetList(Dictionary<string, object> dict, string key)
        {
            return GetList<Dictionary<string, object>>(dict, key);
        }

        // Missing key or a value that is no list gives an empty list; elements that do not convert are left out.
        public static List<T> GetList<T>(Dictionary<string, object> dict, string key)
        {
            List<T> result = new List<T>();
            object value;
            if (dict == null || key == null || !dict.TryGetValue(key, out value))
            {
                return result;
            }
            IList list = value as IList;
            if (list == null)
            {
                return result;
            }
            foreach (object element in list)
            {
                if (element is T)
                {
                    result.Add((T)element);
                }
                else if (element != null)
                {
                    T converted;
                    if (TryConvert(element, out converted))
                    {
                        result.Add(converted);
                    }
                }
            }
            return result;
        }

        // Random integer in [min, max).
        public static int GetRandom(int min, int max)
        {
            lock (random)
            {
                return random.Next(min, max);
            }
        }

        private static T ConvertTo<T>(object value, T defaultValue)
        {
            if (value is T)
            {
                return (T)value;
            }
            T converted;
            return TryConvert(value, out converted) ? converted : defaultValue;
        }

        private static bool TryConvert<T>(object value, out T result)
        {
            result = default(T);
            if (value == null)
            {
                return false;
            }
            try
            {
                Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type == typeof(string))
                {
                    result = (T)(object)Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                else if (type.IsEnum)
                {
                    result = (T)(value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture)));
                }
                else
                {
                    result = (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
