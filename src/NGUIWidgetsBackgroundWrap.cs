/*
 * Fits a background widget to a content item, in the editor as well: it centres the widget on the
 * content plus offset and scales it to the content size plus padding. This runs once at Start, or
 * every LateUpdate when ContinuousUpdate is on.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NGUIWidgetsBackgroundWrap : MonoBehaviour
{
    public ChildrenWidgetsSizeCalculate ContentItem;
    public UIWidget widgetToAdjust;
    public Vector2 padding;
    public Vector3 offset;
    public bool ContinuousUpdate;

    public void Start()
    {
        RefreshWidget();
    }

    public void LateUpdate()
    {
        if (ContinuousUpdate)
        {
            RefreshWidget();
        }
    }

    private void RefreshWidget()
    {
        widgetToAdjust.transform.localPosition = offset + ContentItem.transform.localPosition + ContentItem.Center;
        widgetToAdjust.transform.localScale = new Vector3(ContentItem.Size.x + padding.x, ContentItem.Size.y + padding.y, 1);
    }
}
