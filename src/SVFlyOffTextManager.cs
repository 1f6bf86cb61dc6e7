// Floating texts ("+10 coins") that rise from a point, fade and go.
using UnityEngine;
using Holoville.HOTween;

public class SVFlyOffTextManager : MonoBehaviour
{
    private static SVFlyOffTextManager _instance;

    public static SVFlyOffTextManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("SVFlyOffTextManager").AddComponent<SVFlyOffTextManager>();
            }
            return _instance;
        }
    }

    public float riseDistance = 0.3f;

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    // A text at the position (world space; on the UI when isUIPosition), rising for the duration.
    public UILabel SpawnText(string text, Vector3 position, float duration, Color color, bool isUIPosition, bool large = false, Camera camera = null, bool fall = false)
    {
        GameObject go = new GameObject("FlyOffText");
        go.transform.parent = SVUIManager.Instance.transform;
        go.transform.localScale = large ? Vector3.one * 1.5f : Vector3.one;
        Vector3 start = position;
        if (!isUIPosition)
        {
            Camera worldCam = camera != null ? camera : Camera.main;
            if (worldCam != null && worldCam != SVUIManager.Instance.HudCamera)
            {
                Vector3 viewport = worldCam.WorldToViewportPoint(position);
                viewport.z = 0f;
                start = SVUIManager.Instance.HudCamera.ViewportToWorldPoint(viewport);
            }
        }
        go.transform.position = start;
        UILabel label = go.AddComponent<UILabel>();
        label.text = text;
        label.color = color;
        Vector3 end = start + new Vector3(0f, fall ? -riseDistance : riseDistance, 0f);
        HOTween.To(go.transform, duration, new TweenParms().Prop("position", end).Ease(EaseType.EaseOutQuad));
        HOTween.To(label, duration, new TweenParms().Prop("alpha", 0f).OnComplete(() => { Destroy(go); }));
        return label;
    }
}
