/*
 * Fits a background widget to another widget, scaling it to the source's relativeSize times local
 * scale plus padding and moving it to the source position plus offset, once at Start or every
 * LateUpdate when ContinuousUpdate is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BackgroundFitWidget : MonoBehaviour 
{
	public UIWidget sourceWidget;
	public UIWidget fitTargetWidget;
	public Vector2 padding = Vector2.zero;
	public Vector3 offset;

	public bool ContinuousUpdate;

	public void Start ()
	{
		RefreshWidget ();
	}

	public void LateUpdate()
	{
		if (ContinuousUpdate) {
			RefreshWidget ();
		}
	}

	private void RefreshWidget ()
	{
		float fitWidth = sourceWidget.relativeSize.x * sourceWidget.transform.localScale.x;
		float fitHeight = sourceWidget.relativeSize.y * sourceWidget.transform.localScale.y;

		fitWidth += padding.x;
		fitHeight += padding.y;

		// Z scale is pinned to 1; e.g. relativeSize (1,1), scale (200,50) and padding (20,10) give
		// (220,60,1).
		fitTargetWidget.transform.localScale = new Vector3 (fitWidth, fitHeight, 1);
		fitTargetWidget.transform.localPosition = sourceWidget.transform.localPosition + offset;
	}
}
