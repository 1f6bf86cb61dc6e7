using System;
using System.Collections.Generic;
using System.Text;

namespace CYRINO.Dravalin.ZLocalization
{
    // Text lookups by package and key in the loaded locale, with "{name}" placeholders filled from tokens.
    public static class ZLoc
    {
        public static ZLocManager instance
        {
            get { return ZLocManager.Instance; }
        }

        public static bool Exists(string package, string key)
        {
            return ZLocManager.Instance != null && ZLocManager.Instance.Exists(package, key);
        }

        public static string T(string package, string key)
        {
            return ZLocManager.Lookup(package, key, ZLocToken.NoCount);
        }

        public static string T(string package, string key, Dictionary<string, object> replacements)
        {
            if (replacements == null || replacements.Count == 0)
            {
                return T(package, key);
            }
            return Fill(ZLocManager.Lookup(package, key, CountOf(replacements)), replacements);
        }

        // args: name, value, name, value, ...
        public static string T2(string package, string key, params object[] args)
        {
            Dictionary<string, object> replacements = new Dictionary<string, object>();
            if (args != null)
            {
                for (int i = 0; i + 1 < args.Length; i += 2)
                {
                    if (args[i] != null)
                    {
                        replacements[args[i].ToString()] = args[i + 1];
                    }
                }
            }
            return T(package, key, replacements);
        }

        public static ILocalizerToken TK(string package, string key, string gender = "", int count = ZLocToken.NoCount)
        {
            return new ZLocToken(package, key, gender, count);
        }

        public static ILocalizerToken TN(string name, string gender)
        {
            return new ZLocToken(name, gender);
        }

        private static int CountOf(Dictionary<string, object> replacements)
        {
            object value;
            if (replacements.TryGetValue("count", out value) && value != null)
            {
                int count;
                if (value is IConvertible && int.TryParse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture).Replace(",", string.Empty), out count))
                {
                    return count;
                }
            }
            return ZLocToken.NoCount;
        }

        private static string Fill(string text, Dictionary<string, object> replacements)
        {
            StringBuilder sb = new StringBuilder(text);
            foreach (KeyValuePair<string, object> pair in replacements)
            {
                ILocalizerToken token = pair.Value as ILocalizerToken;
                string value = token != null ? token.Text : (pair.Value == null ? string.Empty : pair.Value.ToString());
                sb.Replace("{" + pair.Key + "}", value);
            }
            return sb.ToString();
        }
    }
}
