// Small UI helpers: icons, grids, children, layers, visibility, reward doobers from the UI.
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public static class UIHelper
{
    // Shows the icon on the sprite (or on the first sprite under the object), with the atlas that holds it.
    public static void SetIcon(string iconName, UISprite sprite)
    {
        if (sprite == null)
        {
            return;
        }
        sprite.atlas = SVUIManager.Instance.GetAtlasForSpriteName(iconName);
        sprite.spriteName = iconName;
    }

    public static void SetIcon(string iconName, GameObject container)
    {
        if (container == null)
        {
            return;
        }
        UISprite sprite = container.GetComponentInChildren<UISprite>();
        if (sprite == null)
        {
            sprite = NGUITools.AddSprite(container, SVUIManager.Instance.GetAtlasForSpriteName(iconName), iconName);
        }
        SetIcon(iconName, sprite);
    }

    // Repositions the grid now and once more next frame (after its children have set themselves up).
    public static void ForceRepositionGrid(GameObject owner, UIGrid grid)
    {
        if (grid == null)
        {
            return;
        }
        grid.Reposition();
        if (grid.gameObject.activeInHierarchy)
        {
            grid.StartCoroutine(RepositionNextFrame(grid));
        }
    }

    private static IEnumerator RepositionNextFrame(UIGrid grid)
    {
        yield return null;
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    // The dialog ignores taps outside it.
    public static void DisableTapOutside(GameObject dialogObject)
    {
        SVDialog dialog = dialogObject.GetComponent<SVDialog>();
        if (dialog == null)
        {
            return;
        }
        dialog.DismissOnFocusOutside = false;
        if (dialog.dialogScrim != null)
        {
            SVDismissDialogOnTap tap = dialog.dialogScrim.GetComponent<SVDismissDialogOnTap>();
            if (tap != null)
            {
                tap.enabled = false;
            }
        }
    }

    public static void SetWidgetsVisible(GameObject root, bool visible)
    {
        foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>(true))
        {
            w.enabled = visible;
        }
    }

    public static void RemoveAllChildren(this GameObject parent)
    {
        if (parent == null)
        {
            return;
        }
        Transform t = parent.transform;
        while (t.childCount > 0)
        {
            GameObject child = t.GetChild(0).gameObject;
            child.transform.parent = null;
            Object.Destroy(child);
        }
    }

    // The child named by the number (layout anchors are named 1, 2, 3...), else the child at that place.
    public static GameObject GetChildByNumber(this GameObject parent, int number)
    {
        if (parent == null)
        {
            return null;
        }
        Transform named = parent.transform.Find(number.ToString());
        if (named != null)
        {
            return named.gameObject;
        }
        return number >= 0 && number < parent.transform.childCount ? parent.transform.GetChild(number).gameObject : null;
    }

    public static void MoveToLayer(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        for (int i = 0; i < root.childCount; i++)
        {
            MoveToLayer(root.GetChild(i), layer);
        }
    }

    // Removes the layout placeholders a prefab carries (objects named "Placeholder...").
    public static void DestroyPlaceholders(GameObject root)
    {
        foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
        {
            if (t != root.transform && t.name.ToLower().Contains("placeholder"))
            {
                Object.Destroy(t.gameObject);
            }
        }
    }

    // Puts the item's UI visual under the anchor and plays the animation.
    public static GameObject AttachVisual(GameObject anchor, string itemId, string animationName)
    {
        ProtoRuin ruin = SVProtoDatabase.GetDataByTypeAndId<ProtoRuin>(itemId);
        string path = ruin != null && !string.IsNullOrEmpty(ruin.visualUI) ? ruin.visualUI : itemId;
        GameObject prefab = SVAssetManager.Load<GameObject>(path);
        if (prefab == null)
        {
            return null;
        }
        GameObject visual = (GameObject)Object.Instantiate(prefab);
        visual.transform.parent = anchor.transform;
        visual.transform.localPosition = prefab.transform.localPosition;
        visual.transform.localRotation = prefab.transform.localRotation;
        visual.transform.localScale = prefab.transform.localScale;
        MoveToLayer(visual.transform, anchor.layer);
        Animation anim = visual.GetComponentInChildren<Animation>();
        if (anim != null && !string.IsNullOrEmpty(animationName))
        {
            anim.Play(animationName);
        }
        return visual;
    }

    // Tints every widget under the object.
    public static void ColorTweenHierarchy(GameObject root, Color color)
    {
        foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>(true))
        {
            HOTween.To(w, 0.2f, new TweenParms().Prop("color", color));
        }
    }

    // Every sprite showing one sprite name shows the other instead.
    public static void SwapSpriteNames(string from, string to)
    {
        foreach (UISprite sprite in Object.FindObjectsOfType<UISprite>())
        {
            if (sprite.spriteName == from)
            {
                sprite.spriteName = to;
            }
        }
    }

    // A world position as a position on the HUD.
    public static Vector3 WorldToUIPoint(Vector3 worldPosition)
    {
        Camera worldCam = Camera.main;
        Camera hudCam = SVUIManager.Instance.HudCamera;
        if (worldCam == null || worldCam == hudCam)
        {
            return worldPosition;
        }
        Vector3 viewport = worldCam.WorldToViewportPoint(worldPosition);
        viewport.z = 0f;
        return hudCam.ViewportToWorldPoint(viewport);
    }

    // A doober of the reward from a point on the UI.
    public static GameObject DooberReward(string item, int amount, Vector3 uiPosition, bool grantImmediately = false)
    {
        GameObject go = SVUIManager.Instance.CreateDooberForResource(item, amount, uiPosition, 0f, 0, grantImmediately);
        SVDoober doober = go.GetComponent<SVDoober>();
        doober.DisperseOnMap = false;
        doober.GetComponent<SVUIFollowTarget>().enabled = false;
        return go;
    }
}
