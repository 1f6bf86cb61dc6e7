using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYRINO.Dravalin.ZLocalization
{
    // Holds the text of the current locale, read from the shipped locale file:
    // "[Package]" lines open a package, "key=text" lines give its texts, "#" lines are comments;
    // "\n" in a text is a line break, "singular|plural" gives two forms chosen by a count.
    public class ZLocManager
    {
        public static ZLocManager Instance;

        // Locale code -> language name, in the order the language pickers show them.
        public static Dictionary<string, string> _languageLocaleTranslation = new Dictionary<string, string>
        {
            { "en_US", "English" },
            { "zh_CN", "简体中文" },
            { "zh_TW", "繁體中文" },
            { "ja_JP", "日本語" },
            { "de_DE", "Deutsch" },
            { "es_ES", "Español" },
            { "fr_FR", "Français" },
            { "it_IT", "Italiano" },
            { "pt_BR", "Português" },
            { "ru_RU", "Русский" },
        };

        private readonly Dictionary<string, Dictionary<string, string>> packages = new Dictionary<string, Dictionary<string, string>>();

        public string Locale { get; private set; }

        // PlayerPrefs key of the locale the player picked in the settings, kept for the next start.
        public const string PickedLocaleKey = "PickedLocale";

        // The locale the player picked, else the one of the device language.
        public static string DefaultLocale
        {
            get { return PlayerPrefs.GetString(PickedLocaleKey, LocaleOf(Application.systemLanguage)); }
        }

        // The language of a locale (the first one whose locale it is; English for English's).
        public static SystemLanguage LanguageOf(string locale)
        {
            if (locale != "en_US")
            {
                foreach (SystemLanguage language in Enum.GetValues(typeof(SystemLanguage)))
                {
                    if (LocaleOf(language) == locale)
                    {
                        return language;
                    }
                }
            }
            return SystemLanguage.English;
        }

        // The locale of a language; English when the game has no text for it.
        public static string LocaleOf(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified: return "zh_CN";
                case SystemLanguage.ChineseTraditional: return "zh_TW";
                case SystemLanguage.Japanese: return "ja_JP";
                case SystemLanguage.German: return "de_DE";
                case SystemLanguage.Spanish: return "es_ES";
                case SystemLanguage.French: return "fr_FR";
                case SystemLanguage.Italian: return "it_IT";
                case SystemLanguage.Norwegian: return "nb_NO";
                case SystemLanguage.Dutch: return "nl_NL";
                case SystemLanguage.Portuguese: return "pt_BR";
                case SystemLanguage.Turkish: return "tr_TR";
                case SystemLanguage.Danish: return "da_DK";
                case SystemLanguage.Swedish: return "sv_SE";
                case SystemLanguage.Russian: return "ru_RU";
                case SystemLanguage.Indonesian: return "id_ID";
                default: return "en_US";
            }
        }

        public ZLocManager(string locale, string text)
        {
            Locale = locale;
            Load(text);
            Debug.Log("ZLoc: localisation " + locale + " loaded, " + packages.Count + " packages");
        }

        private void Load(string text)
        {
            Dictionary<string, string> current = null;
            foreach (string rawLine in (text ?? string.Empty).Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#"))
                {
                    continue;
                }
                if (trimmed.StartsWith("[") && trimmed.EndsWith("]"))
                {
                    string name = trimmed.Substring(1, trimmed.Length - 2).Trim();
                    if (!packages.TryGetValue(name, out current))
                    {
                        current = new Dictionary<string, string>();
                        packages[name] = current;
                    }
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq <= 0 || current == null)
                {
                    continue;
                }
                current[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            }
        }

        public bool Exists(string package, string key)
        {
            return Raw(package, key) != null;
        }

        public string T(string package, string key)
        {
            return Lookup(package, key, ZLocToken.NoCount);
        }

        // The text for the count (plural form when count is given and not 1); the key itself when missing.
        public static string Lookup(string package, string key, int count)
        {
            string raw = Instance == null ? null : Instance.Raw(package, key);
            if (raw == null)
            {
                return key ?? string.Empty;
            }
            int bar = raw.IndexOf('|');
            if (bar < 0)
            {
                return raw;
            }
            bool plural = count != ZLocToken.NoCount && count != 1;
            return plural ? raw.Substring(bar + 1) : raw.Substring(0, bar);
        }

        private string Raw(string package, string key)
        {
            Dictionary<string, string> table;
            string value;
            if (package != null && key != null && packages.TryGetValue(package, out table) && table.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
