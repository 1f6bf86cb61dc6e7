// Stand-in for NGUI: UIRoot (this game's version), the UI root with its screen height and the cloud cover ("yun") and tutorial backdrop.
using System;
using System.Collections;
using UnityEngine;

public class UIRoot : MonoBehaviour, IPrefabParts
{
    public static UIRoot instance;
    public static event Action YunDispearCallback;

    public bool automatic = true;     // the UI height follows the screen
    public int manualHeight = 720;
    public GameObject yun;            // cloud cover shown during scene changes
    public GameObject ftueBg;         // dark backdrop of the tutorial
    public UILabel label;             // tutorial caption

    public int activeHeight { get { return automatic ? Mathf.Max(Screen.height, 2) : manualHeight; } }
    public float pixelSizeAdjustment { get { return (float)activeHeight / Mathf.Max(Screen.height, 1); } }

    void Awake() { instance = this; }

    // The scene's root holds its cloud cover and tutorial backdrop (both hidden until shown) and the tutorial caption.
    void IPrefabParts.MakeParts()
    {
        if (yun == null) (yun = (GameObject)Placeholders.Make(typeof(GameObject), "yun", gameObject)).SetActive(false);
        if (ftueBg == null) (ftueBg = (GameObject)Placeholders.Make(typeof(GameObject), "ftueBg", gameObject)).SetActive(false);
        if (label == null) label = (UILabel)Placeholders.Make(typeof(UILabel), "label", gameObject);
    }
    void OnDestroy() { if (instance == this) instance = null; }

    // Covers the screen with clouds, then calls back after `time` seconds.
    public static void yunShow(bool visit = false, Action callback = null, float time = 1f)
    {
        if (instance != null && instance.yun != null)
        {
            instance.yun.SetActive(true);
            Animation anim = instance.yun.GetComponent<Animation>();
            if (anim != null) anim.Play("yun-animation0");
        }
        After(time, callback);
    }

    // Clears the clouds away after `delay` seconds, then calls back and raises YunDispearCallback.
    public static void yunDispear(bool visit, float delay, Action callback = null)
    {
        if (instance != null && instance.yun != null && instance.yun.activeSelf)
        {
            Animation anim = instance.yun.GetComponent<Animation>();
            if (anim != null) anim.Play("yun-animation1");
        }
        After(delay, () =>
        {
            if (instance != null && instance.yun != null) instance.yun.SetActive(false);
            if (callback != null) callback();
            if (YunDispearCallback != null) YunDispearCallback();
        });
    }

    public static void SetFtueBg(bool show)
    {
        if (instance != null && instance.ftueBg != null) instance.ftueBg.SetActive(show);
    }

    // Runs the action after some seconds on the root, or at once when there is no active root.
    static void After(float seconds, Action action)
    {
        if (action == null) return;
        if (instance == null || !instance.gameObject.activeInHierarchy) { action(); return; }
        instance.StartCoroutine(Wait(seconds, action));
    }

    static IEnumerator Wait(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
