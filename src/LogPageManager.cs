/*
 * Tracks which logged pages are open. It keeps an ordered list of open ids, whose last entry is
 * the top page, and a per-id count of how often each id was shown. On Android outside the Google
 * build, every change of top page is forwarded to a Java payment class after a short delay. When
 * the app pauses, the counts are sent as one JSON log through a Java log class and then cleared.
 * All list and count work runs under a lock on the pages list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LogPageManager : MonoBehaviour
{
    private void Awake()
    {
        _instance = this;
    }

    private int curTopPage
    {
        get
        {
            return _curTopPage;
        }
        set
        {
            _curTopPage = value;
            // Setting the field always happens; the Java call is scheduled only on Android when
            // isGoogle is false.
            if (Application.platform == RuntimePlatform.Android)
            {
                if (!GoogleSymble.isGoogle)
                {
                    if (this.mPayCls == null)
                    {
                        this.mPayCls = new AndroidJavaClass("com.dorteza.PaymentSdkV2.PaymentJoy");
                    }
                    // Invoke looks the method up by name, so renaming SetMapId silently stops the
                    // call; the delayed call sends whatever top page is current when it runs.
                    base.Invoke("SetMapId", 0.1f);
                }
            }
        }
    }

    private void SetMapId()
    {
        if (this.mPayCls != null)
        {
            this.mPayCls.CallStatic("setMapid", new object[]
            {
                _curTopPage
            });
        }
    }

    public int TopPageId
    {
        get
        {
            return curTopPage;
        }
    }

    public static LogPageManager Instance
    {
        get
        {
            // Uses the Awake-assigned instance, then any scene instance, and otherwise creates a
            // new GameObject, so the getter never returns null.
            if (_instance == null)
            {
                _instance = (UnityEngine.Object.FindObjectOfType(typeof(LogPageManager)) as LogPageManager);
                if (_instance == null)
                {
                    GameObject gameObject = new GameObject("LogPageManager");
                    _instance = gameObject.AddComponent<LogPageManager>();
                }
            }
            return _instance;
        }
    }

    public void Add(int pageId)
    {
        lock (this.pages)
        {
            // Every Add raises the show count, e.g. adding page 5 twice records 5 → 2.
            if (!this.caching.ContainsKey(pageId))
            {
                this.caching[pageId] = 0;
            }
            this.caching[pageId]++;
            // Duplicates are kept, so a page that is open twice needs two Removes.
            this.pages.Add(pageId);
            this.curTopPage = pageId;
        }
    }

    public void Remove(int pageId)
    {
        lock (this.pages)
        {
            // List.Remove drops only the first occurrence; the top becomes the last remaining id,
            // or 0 when none are left.
            this.pages.Remove(pageId);
            if (this.pages.Count > 0)
            {
                this.curTopPage = this.pages[this.pages.Count - 1];
            }
            else
            {
                this.curTopPage = 0;
            }
        }
    }

    public void Flush()
    {
        this.SendPageShownLog();
    }

    private void SendPageShownLog()
    {
        // With no network the counts are kept for a later flush.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        lock (this.pages)
        {
            if (this.mLogCls == null && Application.platform == RuntimePlatform.Android)
            {
                this.mLogCls = new AndroidJavaClass("com.dorteza.gamecenter.sdk.offline.api.LogAPI");
            }
            int logId = 10;
            if (this.caching == null || this.caching.Count == 0)
            {
                return;
            }
            Dictionary<string, object> logData = new Dictionary<string, object>();
            Dictionary<int, int>.KeyCollection.Enumerator enumerator = this.caching.Keys.GetEnumerator();
            string text = string.Empty;
            while (enumerator.MoveNext())
            {
                // Builds "id_count," pairs, e.g. {5: 2, 9: 1} becomes "5_2,9_1," and the trailing
                // comma is cut on the next line.
                text = text + enumerator.Current + "_" + this.caching[enumerator.Current] + ",";
            }
            text = text.Substring(0, text.Length - 1);
            logData["logid"] = logId;
            logData["data"] = text;
            // The JSON carries logid 10 and the pair string under "data".
            string data = MiniJSON.Json.Serialize(logData);
            if (this.mLogCls != null)
            {
                this.mLogCls.CallStatic("sendPageLogT", new object[]
                {
                    10,
                    data,
                    string.Empty
                });
            }
            // Cleared even when no Java class exists, as on non-Android platforms, so those counts
            // are dropped.
            this.caching.Clear();
        }
    }

    public void OnApplicationPause(bool pause)
    {
        // Flushes only when the app is paused, and not in the Google build.
        if (!GoogleSymble.isGoogle && pause)
        {
            this.Flush();
        }
    }

    private static LogPageManager _instance;

    private AndroidJavaClass mPayCls;

    private AndroidJavaClass mLogCls;

    /// <summary>
    /// Starts at -1, so the first Add always changes the top page.
    /// </summary>
    private int _curTopPage = -1;

    private List<int> pages = new List<int>();

    private Dictionary<int, int> caching = new Dictionary<int, int>();
}
