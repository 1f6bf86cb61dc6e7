/*
 * Measures a set of labels and, when their combined size changes, resizes the background and moves
 * CenterGroup toward the side given by the widget's pivot. Start wraps each label in a LabelState.
 * LateUpdate re-measures only the labels whose text has changed and reuses the cached sizes for
 * the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class QSScaledBackground : MonoBehaviour
{
	/// <summary>
	/// Caches a label's last measured text and scaled size. The text starts empty, so a label whose
	/// text stays empty is never measured and counts as zero.
	/// </summary>
	private class LabelState
	{
		public UILabel label;

		public Vector2 size = new Vector2(0f, 0f);

		public string text = string.Empty;

		public LabelState(UILabel ll)
		{
			label = ll;
		}
	}

	public UILabel[] Labels;

	public bool ScaleHeight = false;

	public Vector2 Padding = new Vector2(10f, 10f);

	public Vector2 MinSize = new Vector2(10f, 10f);

	private Vector2 oldSize = new Vector2(0f, 0f);

	public GameObject CenterGroup;

	private List<LabelState> _labelStates;

	private void LateUpdate()
	{
		if (_labelStates.Count != 0)
		{
			Vector2 a = new Vector2(0f, 0f);
			foreach (LabelState labelState in _labelStates)
			{
				UILabel label = labelState.label;
				if (label.text != labelState.text)
				{
					Vector3 localScale = label.transform.localScale;
					Vector2 vector = label.font.CalculatePrintedSize(label.text, label.supportEncoding, label.symbolStyle);
					Vector2 relativeSize = label.relativeSize;
					// A line wider than the label's relativeSize takes the whole relativeSize as
					// its size, height included.
					Vector2 vector2 = vector.x <= relativeSize.x ? vector : relativeSize;
					vector2.x *= localScale.x;
					vector2.y *= localScale.y;
					labelState.text = label.text;
					labelState.size = vector2;
				}
				if (labelState.size.x > a.x)
				{
					a.x = labelState.size.x;
				}
				a.y += labelState.size.y;
			}
			// Width is the widest label and height is the sum of all heights, plus padding on both
			// sides. Widths 200 and 150 with heights 30 and 40 give (220, 90) with the default
			// padding.
			a.x += Padding.x * 2f;
			a.y += Padding.y * 2f;
            if (a.x < MinSize.x) a.x = MinSize.x;
            if (a.y < MinSize.y) a.y = MinSize.y;
            // ED-10596 ED-10486 Resize QuestPartial_Board_01, 800x400->800x280
            if (!ScaleHeight)
            {
                a.y = transform.localScale.y;
            }
			if (oldSize != a)
			{
				oldSize = a;
				transform.localScale = new Vector3(800, 280, 1);
				if (CenterGroup != null)
				{
					UIWidget widgetSizer = GetComponent<UIWidget>();
					if (widgetSizer != null)
					{
						// With scale x 800 and local x 100, offset is 300. Left pivots put
						// CenterGroup at x -300 and right pivots at 300; other pivots leave it
						// where it is.
						float offset = transform.localScale.x / 2 - transform.localPosition.x;
						Vector3 groupOldPos = CenterGroup.transform.localPosition;
                        switch (widgetSizer.pivot)
                        {
                            case UIWidget.Pivot.BottomLeft:
                            case UIWidget.Pivot.Left:
                            case UIWidget.Pivot.TopLeft:
                                CenterGroup.transform.localPosition = new Vector3(-offset, groupOldPos.y, groupOldPos.z);
                                break;
                            case UIWidget.Pivot.BottomRight:
                            case UIWidget.Pivot.Right:
                            case UIWidget.Pivot.TopRight:
                                CenterGroup.transform.localPosition = new Vector3(offset, groupOldPos.y, groupOldPos.z);
                                break;
                        }
					}
				}
			}
		}
	}

	private void Start()
	{
		_labelStates = new List<LabelState>(Labels.Length);
		UILabel[] labels = Labels;
		UILabel[] array = labels;
		foreach (UILabel label in array)
		{
			_labelStates.Add(new LabelState(label));
		}
	}
}
