/*
 * Each frame, moves the grid so its centre sits on toPoint. It subtracts half the grid size,
 * scaled by the grid's x scale, from toPoint's local position.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class UIGridKeepCenter : MonoBehaviour {

    UIGrid grid;

    public Transform toPoint;

    public bool KeepSingleLine = true;

	public void Awake () {
        grid = GetComponent<UIGrid>();
    }

	void Update () {
        Vector2 size = grid.getSize() * 0.5f *grid.transform.localScale.x;
        // With KeepSingleLine, only the arrangement axis is offset. For example, a horizontal grid
        // of size (400,100) at scale 1 shifts by (200,0).
        if (KeepSingleLine)
        {
            if (grid.arrangement == UIGrid.Arrangement.Horizontal)
            {
                size.y = 0;
            }
            else
            {
                size.x = 0; 
            }
        }
        transform.localPosition = toPoint.localPosition - (Vector3)size;

    }
}
