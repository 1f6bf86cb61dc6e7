using UnityEngine;

namespace Economy
{
    // Log of the economy SDK: debug and info lines only while enabled, warnings and errors always.
    public static class EconomyLog
    {
        public static bool Enabled = true;

        public static void d(string tag, string message)
        {
            if (Enabled)
            {
                Debug.Log("[" + tag + "] " + message);
            }
        }

        public static void i(string tag, string message)
        {
            if (Enabled)
            {
                Debug.Log("[" + tag + "] " + message);
            }
        }

        public static void w(string tag, string message)
        {
            Debug.LogWarning("[" + tag + "] " + message);
        }

        public static void e(string tag, string message)
        {
            Debug.LogError("[" + tag + "] " + message);
        }
    }
}
