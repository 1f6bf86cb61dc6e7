// Stand-in for NGUI: NGUITools, helpers to add children and widgets, switch objects on and off, set layers and play UI sounds.
using UnityEngine;

public static class NGUITools
{
    static AudioSource mSource;

    // UI sound volume, kept in the player prefs.
    public static float soundVolume { get { return PlayerPrefs.GetFloat("Sound", 1f); } }

    public static AudioSource PlaySound(AudioClip clip)
    {
        if (clip == null || soundVolume <= 0.01f) return null;
        if (mSource == null)
        {
            GameObject go = new GameObject("NGUI Sound");
            Object.DontDestroyOnLoad(go);
            mSource = go.AddComponent<AudioSource>();
        }
        mSource.clip = clip;
        mSource.volume = soundVolume;
        mSource.Play();
        return mSource;
    }

    // A new empty object under the parent, on its layer.
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        return go;
    }

    // A copy of the prefab under the parent, reset to the parent's origin and put on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = AddChildT(parent, prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // A copy of the prefab under the parent, keeping the prefab's own local placement and layer.
    public static GameObject AddChildT(GameObject parent, GameObject prefab)
    {
        if (prefab == null) return null;
        return parent != null ? Object.Instantiate(prefab, parent.transform) : Object.Instantiate(prefab);
    }

    // A new widget of type T on a child of go, drawn above the widgets already there.
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = 0;
        if (go != null)
            foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth + 1);
        GameObject child = AddChild(go);
        child.name = typeof(T).Name;
        T widget = child.AddComponent<T>();
        widget.depth = depth;
        return widget;
    }

    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        UISprite sprite = AddWidget<UISprite>(go);
        sprite.name = "Sprite";
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    // The first camera that renders the layer.
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            if ((cam.cullingMask & mask) != 0) return cam;
        return null;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }

    // Destroys the object; a game object leaves its parent at once so layouts no longer count it.
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.SetParent(null, false);
        Object.Destroy(obj);
    }

    public static void DestroyImmediate(Object obj)
    {
        if (obj != null) Object.DestroyImmediate(obj);
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) t.GetChild(i).gameObject.SetActive(state);
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }
}
