// Makes the guitar picks over world objects, keeps the ones on the board and turns their tapping on and off.
using System.Collections.Generic;
using UnityEngine;

public class SVGuitarPickManager : MonoBehaviour
{
    private static SVGuitarPickManager _instance;

    public static SVGuitarPickManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("SVGuitarPickManager").AddComponent<SVGuitarPickManager>();
            }
            return _instance;
        }
    }

    private readonly List<SVGuitarPick> _picks = new List<SVGuitarPick>();
    private bool _clickable = true;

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

    // A pick with the icon over the target, yOffset UI units above it.
    public SVGuitarPick SpawnPick(Transform target, float yOffset, string iconName)
    {
        GameObject parent = SVUIManager.Instance.CurrentHud != null ? SVUIManager.Instance.CurrentHud.gameObject : SVUIManager.Instance.gameObject;
        GameObject go = new GameObject("GuitarPick_" + iconName);
        go.transform.parent = parent.transform;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        SVUIFollowTarget follow = go.AddComponent<SVUIFollowTarget>();
        follow.Target = target;
        follow.UIOffset = yOffset;
        SVGuitarPick pick = go.AddComponent<SVGuitarPick>();
        pick.Build(iconName);
        go.GetComponent<Collider>().enabled = _clickable;
        _picks.Add(pick);
        return pick;
    }

    // A pick counting down to endTime (unix seconds) over the target.
    public SVGuitarPick SpawnPick(int totalSeconds, long endTime, Transform target, float yOffset)
    {
        SVGuitarPick pick = SpawnPick(target, yOffset, string.Empty);
        pick.StartCountdown(totalSeconds, endTime);
        return pick;
    }

    public void Remove(SVGuitarPick pick)
    {
        _picks.Remove(pick);
        if (pick != null)
        {
            Destroy(pick.gameObject);
        }
    }

    public IEnumerable<GameObject> getPicksOnBoard()
    {
        _picks.RemoveAll(p => p == null);
        List<GameObject> result = new List<GameObject>();
        foreach (SVGuitarPick pick in _picks)
        {
            result.Add(pick.gameObject);
        }
        return result;
    }

    public void enablePickClicking()
    {
        SetClickable(true);
    }

    public void disablePickClicking()
    {
        SetClickable(false);
    }

    private void SetClickable(bool clickable)
    {
        _clickable = clickable;
        foreach (GameObject pick in getPicksOnBoard())
        {
            foreach (Collider col in pick.GetComponentsInChildren<Collider>(true))
            {
                col.enabled = clickable;
            }
        }
    }
}
