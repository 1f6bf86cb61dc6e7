/*
 * Stacks children that carry ChildrenWidgetsSizeCalculate upward from BaseOffset every LateUpdate,
 * in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NGUIWidgetsVerticalLayout : MonoBehaviour
{
    public Vector3 BaseOffset;
    public float VerticalSpace = 20f;

    void LateUpdate()
    {
        var count = transform.childCount;
        var currentOffset = BaseOffset;
        // Walks the children last to first, so the last child sits lowest; each child moves the
        // offset up by its height plus VerticalSpace.
        for (int i = count - 1; i >= 0; i--)
        {
            var child = transform.GetChild(i);
            var size = child.GetComponent<ChildrenWidgetsSizeCalculate>();
            if (size == null)
            {
                continue;
            }

            child.transform.localPosition = currentOffset - size.LBOffset;
            currentOffset += Vector3.up*size.Size.y;
            currentOffset += Vector3.up*VerticalSpace;
        }
    }
}
