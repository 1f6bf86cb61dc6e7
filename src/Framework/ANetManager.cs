// Web GET helper: adds key/value pairs as the query and hands the finished WWW to the callback.
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace Framework
{
    public static class ANetManager
    {
        public static void HttpGet(string url, Action<WWW> callback, params object[] keyValues)
        {
            StringBuilder query = new StringBuilder(url);
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                query.Append(i == 0 && !url.Contains("?") ? '?' : '&');
                query.Append(WWW.EscapeURL(Convert.ToString(keyValues[i]))).Append('=').Append(WWW.EscapeURL(Convert.ToString(keyValues[i + 1])));
            }
            CoroutineHelper.Instance.StartCoroutine(Get(query.ToString(), callback));
        }

        private static IEnumerator Get(string url, Action<WWW> callback)
        {
            WWW www = new WWW(url);
            yield return www;
            if (callback != null)
            {
                callback(www);
            }
        }
    }
}
