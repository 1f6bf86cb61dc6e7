// A tooltip: a copy of the tooltip prefab shown on a container with its text; one at a time, it goes after a while.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SVTooltip : MonoBehaviour
{
    private static readonly List<SVTooltip> _shown = new List<SVTooltip>();

    public float lifetime = 3f;

    public static SVTooltip AddTooltip(GameObject container, GameObject prefab, string text)
    {
        DismissAllTooltips();
        GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject("Tooltip");
        go.transform.parent = container.transform;
        go.transform.localPosition = prefab != null ? prefab.transform.localPosition : Vector3.zero;
        go.transform.localScale = prefab != null ? prefab.transform.localScale : Vector3.one;
        go.layer = container.layer;
        go.SetActive(true);
        UILabel label = go.GetComponentInChildren<UILabel>();
        if (label != null && !string.IsNullOrEmpty(text))
        {
            label.text = text;
        }
        SVTooltip tooltip = go.GetComponent<SVTooltip>();
        if (tooltip == null)
        {
            tooltip = go.AddComponent<SVTooltip>();
        }
        _shown.Add(tooltip);
        if (tooltip.lifetime > 0f)
        {
            tooltip.StartCoroutine(tooltip.HideLater());
        }
        return tooltip;
    }

    public static SVTooltip AddTooltip(GameObject container, SVTooltip prefab, string text)
    {
        return AddTooltip(container, prefab != null ? prefab.gameObject : null, text);
    }

    public static void DismissAllTooltips()
    {
        foreach (SVTooltip t in _shown.ToArray())
        {
            if (t != null)
            {
                t.Hide();
            }
        }
        _shown.Clear();
    }

    private IEnumerator HideLater()
    {
        yield return new WaitForSeconds(lifetime);
        Hide();
    }

    public void Hide()
    {
        _shown.Remove(this);
        if (this != null)
        {
            Destroy(gameObject);
        }
    }

    public void Destroy()
    {
        Hide();
    }

    void OnDestroy()
    {
        _shown.Remove(this);
    }
}
