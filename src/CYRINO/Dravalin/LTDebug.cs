using UnityEngine;

namespace CYRINO.Dravalin
{
    // Diagnostics meant for the remote log service; with no such service here they go to the console log.
    public static class LTDebug
    {
        public static void SplunkLog(string message, string category, string detail)
        {
            Debug.LogWarning(Format(message, category, detail));
        }

        // The sampled variant logs every call here: there is no remote quota to protect.
        public static void SplunkLogSampled(string message, string category, string detail)
        {
            Debug.LogWarning(Format(message, category, detail));
        }

        private static string Format(string message, string category, string detail)
        {
            string text = "[Splunk] " + message;
            if (!string.IsNullOrEmpty(category))
            {
                text += " | " + category;
            }
            if (!string.IsNullOrEmpty(detail))
            {
                text += " | " + detail;
            }
            return text;
        }
    }
}
