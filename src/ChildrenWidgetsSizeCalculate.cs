/*
 * Reports the size, lower-left corner and center of the bounds that enclose this object's child
 * widgets, measured relative to its own transform. The bounds are recomputed through NGUIMath on
 * every property read.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChildrenWidgetsSizeCalculate : MonoBehaviour
{
	private int frameCount;

	private Bounds _bounds = default(Bounds);

	public Vector3 Size
	{
		get
		{
			return bounds.size;
		}
	}

	public Vector3 LBOffset
	{
		get
		{
			return bounds.min;
		}
	}

	public Vector3 Center
	{
		get
		{
			return bounds.center;
		}
	}

	private Bounds bounds
	{
		get
		{
			if (frameCount != Time.frameCount)
			{
				frameCount = Time.frameCount;
			}
			_bounds = NGUIMath.CalculateRelativeWidgetBounds(base.transform, base.transform);
			return _bounds;
		}
	}
}
