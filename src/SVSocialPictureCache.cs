// Friends' pictures by URL: one handle per URL that loads the picture once and keeps it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SVSocialPictureCache : MonoBehaviour
{
    private static SVSocialPictureCache _host;

    private static SVSocialPictureCache Host
    {
        get
        {
            if (_host == null)
            {
                _host = new GameObject("SVSocialPictureCache").AddComponent<SVSocialPictureCache>();
            }
            return _host;
        }
    }

    public class Handle
    {
        private static readonly Dictionary<string, Handle> _handles = new Dictionary<string, Handle>();

        // How many widgets show a cached picture now.
        public static int TextureRefCount;

        public string Url { get; private set; }
        public Texture2D Texture { get; private set; }
        public bool Loading { get; private set; }

        private readonly List<Action> _waiting = new List<Action>();

        public static Handle GetHandle(string url)
        {
            url = url ?? string.Empty;
            Handle handle;
            if (!_handles.TryGetValue(url, out handle))
            {
                handle = new Handle { Url = url };
                _handles[url] = handle;
            }
            return handle;
        }

        // Loads the picture (once); the callback runs when it is there or could not be had.
        public void LoadTexture(Action onDone)
        {
            if (Texture != null || string.IsNullOrEmpty(Url))
            {
                if (onDone != null) onDone();
                return;
            }
            if (onDone != null)
            {
                _waiting.Add(onDone);
            }
            if (!Loading)
            {
                Loading = true;
                Host.StartCoroutine(Load());
            }
        }

        private IEnumerator Load()
        {
            WWW www = new WWW(Url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture = www.texture;
            }
            Loading = false;
            Action[] waiting = _waiting.ToArray();
            _waiting.Clear();
            foreach (Action a in waiting)
            {
                a();
            }
        }
    }
}
