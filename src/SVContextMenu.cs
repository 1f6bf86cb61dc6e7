// A pop-up menu of icon-and-text items laid out in a grid, shown next to an anchor; it closes after a choice.
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

public class SVContextMenu : MonoBehaviour
{
    public enum AnchorPosition
    {
        CenterUnder,
        CenterAbove,
        RightOf,
        LeftOf
    }

    public UIGrid Grid;
    public float spacing = 60f;

    public SVContextMenuItem AddItem(string iconName, string locKey, float iconScale = 1f)
    {
        GameObject parent = Grid != null ? Grid.gameObject : gameObject;
        GameObject go = new GameObject(locKey);
        go.transform.parent = parent.transform;
        go.transform.localScale = Vector3.one;
        go.AddComponent<BoxCollider>();
        SVContextMenuItem item = go.AddComponent<SVContextMenuItem>();
        item.Menu = this;
        item.Icon = NGUITools.AddSprite(go, SVUIManager.Instance.GetAtlasForSpriteName(iconName), iconName);
        item.Icon.transform.localScale *= iconScale;
        item.Label = NGUITools.AddWidget<UILabel>(go);
        item.Label.text = ZLoc.T("Dialogs", locKey);
        if (Grid != null)
        {
            Grid.Reposition();
        }
        return item;
    }

    // Places the menu by the anchor and shows it.
    public void Show(Transform anchor, AnchorPosition position)
    {
        Vector3 offset = Vector3.zero;
        switch (position)
        {
            case AnchorPosition.CenterUnder: offset = new Vector3(0f, -spacing, 0f); break;
            case AnchorPosition.CenterAbove: offset = new Vector3(0f, spacing, 0f); break;
            case AnchorPosition.RightOf: offset = new Vector3(spacing, 0f, 0f); break;
            case AnchorPosition.LeftOf: offset = new Vector3(-spacing, 0f, 0f); break;
        }
        if (anchor != null)
        {
            transform.position = anchor.position;
            transform.localPosition += offset;
        }
        if (Grid != null)
        {
            Grid.Reposition();
        }
        gameObject.SetActive(true);
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
