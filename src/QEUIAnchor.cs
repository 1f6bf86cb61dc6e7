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
		if (this.mAnim != null && this.mAnim.enabled && this.mAnim.isPlaying)
		{
			return;
		}
		bool flag = false;
		if (this.panelContainer != null)
		{
			if (this.panelContainer.clipping == UIDrawCall.Clipping.None)
			{
				float num = (!(this.mRoot != null)) ? 0.5f : ((float)this.mRoot.activeHeight / (float)Screen.height * 0.5f);
				this.mRect.xMin = (float)(-(float)Screen.width) * num;
				this.mRect.yMin = (float)(-(float)Screen.height) * num;
				this.mRect.xMax = -this.mRect.xMin;
				this.mRect.yMax = -this.mRect.yMin;
			}
			else
			{
				Vector4 clipRange = this.panelContainer.clipRange;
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
			Vector3 vector = this.widgetContainer.relativeSize;
			Vector3 vector2 = this.widgetContainer.pivotOffset;
			vector2.y -= 1f;
			vector2.x = (float)( vector2.x * this.widgetContainer.relativeSize.x * localScale.x);
			vector2.y = (float)( vector2.y * this.widgetContainer.relativeSize.y * localScale.y);
			this.mRect.x = localPosition.x + vector2.x;
			this.mRect.y = localPosition.y + vector2.y;
			this.mRect.width = vector.x * localScale.x;
			this.mRect.height = vector.y * localScale.y;
		}
		else
		{
			if (!(this.uiCamera != null))
			{
				return;
			}
			flag = true;
			this.mRect = this.uiCamera.pixelRect;
		}
		float num2 = (this.mRect.xMin + this.mRect.xMax) * 0.5f;
		float num3 = (this.mRect.yMin + this.mRect.yMax) * 0.5f;
		Vector3 vector3 = new Vector3(num2, num3, 0f);
		if (this.side != Side.Center)
		{
			if (this.side == Side.Right || this.side == Side.TopRight || this.side == Side.BottomRight)
			{
				vector3.x = this.mRect.xMax;
			}
			else if (this.side == Side.Top || this.side == Side.Center || this.side == Side.Bottom)
			{
				vector3.x = num2;
			}
			else
			{
				vector3.x = this.mRect.xMin;
			}
			if (this.side == Side.Top || this.side == Side.TopRight || this.side == Side.TopLeft)
			{
				vector3.y = this.mRect.yMax;
			}
			else if (this.side == Side.Left || this.side == Side.Center || this.side == Side.Right)
			{
				vector3.y = num3;
			}
			else
			{
				vector3.y = this.mRect.yMin;
			}
		}
		float width = this.mRect.width;
		float height = this.mRect.height;
		vector3.x += this.absoluteOffset.x;
		vector3.y += this.absoluteOffset.y;
		if (flag)
		{
			if (this.uiCamera.orthographic)
			{
				vector3.x = Mathf.Round(vector3.x);
				vector3.y = Mathf.Round(vector3.y);
				if (this.halfPixelOffset && this.mNeedsHalfPixelOffset)
				{
					vector3.x -= 0.5f;
					vector3.y += 0.5f;
				}
			}
			vector3.z = this.uiCamera.WorldToScreenPoint(this.mTrans.position).z;
			vector3 = this.uiCamera.ScreenToWorldPoint(vector3);
		}
		else
		{
			vector3.x = Mathf.Round(vector3.x);
			vector3.y = Mathf.Round(vector3.y);
			if (this.panelContainer != null)
			{
				vector3 = this.panelContainer.cachedTransform.TransformPoint(vector3);
			}
			else if (this.widgetContainer != null)
			{
				Transform parent2 = this.widgetContainer.cachedTransform.parent;
				if (parent2 != null)
				{
					vector3 = parent2.TransformPoint(vector3);
				}
			}
			vector3.z = this.mTrans.position.z;
		}
		if (this.mTrans.position != vector3)
		{
			this.mTrans.position = vector3;
		}
	}
}
