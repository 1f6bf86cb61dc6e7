/*
 * Moves this object each frame to a point on a reference rectangle and converts that point to
 * world space. The rectangle comes from the first source that is set, in this order: an unclipped
 * panel's screen area, a clipped panel's clip region, a widget's bounds, or the UI camera's pixel
 * rect. Start finds the UIRoot and camera and then calls Update once, so the object is placed
 * before the first frame.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/QEAnchor"), ExecuteInEditMode]
public class QEUIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center
	}

	private bool mNeedsHalfPixelOffset;

	public Camera uiCamera;

	public Side side = Side.Center;

	public bool halfPixelOffset = true;

	public Vector2 relativeOffset = Vector2.zero;

	public Vector2 absoluteOffset = Vector2.zero;

	public UIWidget widgetContainer;

	public UIPanel panelContainer;

	private Transform mTrans;

	private Animation mAnim;

	private Rect mRect;

	private UIRoot mRoot;

	private void Awake()
	{
		this.mTrans = base.transform;
		this.mAnim = base.GetComponent<Animation>();
		this.mRect = default(Rect);
	}

	private void Start()
	{
		this.mRoot = NGUITools.FindInParents<UIRoot>(base.gameObject);
		this.mNeedsHalfPixelOffset = (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WindowsEditor);
		if (this.mNeedsHalfPixelOffset)
		{
			this.mNeedsHalfPixelOffset = (SystemInfo.graphicsShaderLevel < 40);
		}
		if (this.uiCamera == null)
		{
			this.uiCamera = NGUITools.FindCameraForLayer(base.gameObject.layer);
		}
		this.Update();
	}

	private void Update()
	{
		// While an enabled Animation is playing, it owns the position, so the anchor doesn't fight
		// it.
		if (this.mAnim != null && this.mAnim.enabled && this.mAnim.isPlaying)
		{
			return;
		}
		bool useCamera = false;
		if (this.panelContainer != null)
		{
			if (this.panelContainer.clipping == UIDrawCall.Clipping.None)
			{
				// An unclipped panel spans the whole screen in UIRoot units. With a 1024x768
				// screen and activeHeight 720, halfScale is 720/768*0.5 = 0.46875, giving a rect
				// from (-480,-360) to (480,360). Without a root the scale is 0.5.
				float halfScale = (!(this.mRoot != null)) ? 0.5f : ((float)this.mRoot.activeHeight / (float)Screen.height * 0.5f);
				this.mRect.xMin = (float)(-(float)Screen.width) * halfScale;
				this.mRect.yMin = (float)(-(float)Screen.height) * halfScale;
				this.mRect.xMax = -this.mRect.xMin;
				this.mRect.yMax = -this.mRect.yMin;
			}
			else
			{
				Vector4 clipRange = this.panelContainer.clipRange;
				// clipRange holds the centre in x,y and the size in z,w, so the corner is the
				// centre minus half the size.
				this.mRect.x = clipRange.x - clipRange.z * 0.5f;
				this.mRect.y = clipRange.y - clipRange.w * 0.5f;
				this.mRect.width = clipRange.z;
				this.mRect.height = clipRange.w;
			}
		}
		else if (this.widgetContainer != null)
		{
			Transform parent = this.widgetContainer.cachedTransform;
			Vector3 localScale = parent.localScale;
			Vector3 localPosition = parent.localPosition;
			Vector3 size = this.widgetContainer.relativeSize;
			Vector3 offset = this.widgetContainer.pivotOffset;
			// Lowering y by one makes the rect hang below the pivot. pivotOffset (0,0), size
			// 100x50, scale 1 and position (10,20) give a rect at x 10, y -30, so its top edge
			// sits at the widget's y.
			offset.y -= 1f;
			offset.x = (float)( offset.x * this.widgetContainer.relativeSize.x * localScale.x);
			offset.y = (float)( offset.y * this.widgetContainer.relativeSize.y * localScale.y);
			this.mRect.x = localPosition.x + offset.x;
			this.mRect.y = localPosition.y + offset.y;
			this.mRect.width = size.x * localScale.x;
			this.mRect.height = size.y * localScale.y;
		}
		else
		{
			if (!(this.uiCamera != null))
			{
				return;
			}
			useCamera = true;
			this.mRect = this.uiCamera.pixelRect;
		}
		float centerX = (this.mRect.xMin + this.mRect.xMax) * 0.5f;
		float centerY = (this.mRect.yMin + this.mRect.yMax) * 0.5f;
		Vector3 anchorPoint = new Vector3(centerX, centerY, 0f);
		// Center keeps the midpoint set above; Top and Bottom keep the centre x, and Left and
		// Right keep the centre y.
		if (this.side != Side.Center)
		{
			if (this.side == Side.Right || this.side == Side.TopRight || this.side == Side.BottomRight)
			{
				anchorPoint.x = this.mRect.xMax;
			}
			else if (this.side == Side.Top || this.side == Side.Center || this.side == Side.Bottom)
			{
				anchorPoint.x = centerX;
			}
			else
			{
				anchorPoint.x = this.mRect.xMin;
			}
			if (this.side == Side.Top || this.side == Side.TopRight || this.side == Side.TopLeft)
			{
				anchorPoint.y = this.mRect.yMax;
			}
			else if (this.side == Side.Left || this.side == Side.Center || this.side == Side.Right)
			{
				anchorPoint.y = centerY;
			}
			else
			{
				anchorPoint.y = this.mRect.yMin;
			}
		}
		float width = this.mRect.width;
		float height = this.mRect.height;
		anchorPoint.x += this.absoluteOffset.x;
		anchorPoint.y += this.absoluteOffset.y;
		if (useCamera)
		{
			if (this.uiCamera.orthographic)
			{
				anchorPoint.x = Mathf.Round(anchorPoint.x);
				anchorPoint.y = Mathf.Round(anchorPoint.y);
				if (this.halfPixelOffset && this.mNeedsHalfPixelOffset)
				{
					anchorPoint.x -= 0.5f;
					anchorPoint.y += 0.5f;
				}
			}
			// The object's current depth from the camera is reused as z, so the screen-to-world
			// conversion keeps it at its present distance.
			anchorPoint.z = this.uiCamera.WorldToScreenPoint(this.mTrans.position).z;
			anchorPoint = this.uiCamera.ScreenToWorldPoint(anchorPoint);
		}
		else
		{
			// Panel and widget rects are in the container's local units, so the point is rounded
			// there and then moved into world space. A widget without a parent leaves the point as
			// it is.
			anchorPoint.x = Mathf.Round(anchorPoint.x);
			anchorPoint.y = Mathf.Round(anchorPoint.y);
			if (this.panelContainer != null)
			{
				anchorPoint = this.panelContainer.cachedTransform.TransformPoint(anchorPoint);
			}
			else if (this.widgetContainer != null)
			{
				Transform containerParent = this.widgetContainer.cachedTransform.parent;
				if (containerParent != null)
				{
					anchorPoint = containerParent.TransformPoint(anchorPoint);
				}
			}
			anchorPoint.z = this.mTrans.position.z;
		}
		// The transform is written only when the point has moved.
		if (this.mTrans.position != anchorPoint)
		{
			this.mTrans.position = anchorPoint;
		}
	}
}
