/*
 * Draggable editor preview for a decoration being placed, reachable through the static instance.
 * SetUp stores the config, starting container and callbacks, then lays out the icon and collider.
 * Dragging snaps the tool to the nearest container of its kind, writes that id into
 * MarketDecorationSetting.curDecorateContainerID and raises EditorMove, which hides matching
 * DecorateItems there. The tool also spawns a DecoratePayTips popup for each DecoratePayTips
 * notification.
 */
using UnityEngine;

public class MarketDecorateEditorTools : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no tool exists.
	/// </summary>
	public static MarketDecorateEditorTools instance;

	public GameObject root;
	public  UISprite icon;

	public System.Action actAll;
	public System.Action actSetting;
	public System.Action actClose;

	int m_PrevContainerID;

	MarketDecorateConf marketDecorateConf;
	BoxCollider m_BoxCollider;

	Vector3 boxColliderSizeOld = Vector3.zero;
	/// <summary>
	/// Collider size used only while the tool is pressed.
	/// </summary>
	Vector3 boxColliderSizeNew = new Vector3(400, 400, 0);

	public GameObject payTipsContainer;
	public GameObject payTipsPrefab;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		MarketNotifications.DecoratePayTips += DecoratePayCallback;
	}

	void DecoratePayCallback(string item, int count)
	{
		GameObject go = NGUITools.AddChild(payTipsContainer, payTipsPrefab);
		DecoratePayTips tips = go.GetComponent<DecoratePayTips>();
		if (tips != null)
			tips.SetUp(item, count);
	}

	void OnDestroy()
	{
		MarketNotifications.DecoratePayTips -= DecoratePayCallback;
		instance = null;
	}

	/// <summary>
	/// A null conf leaves everything unchanged, including the callbacks.
	/// </summary>
	public void SetUp(MarketDecorateConf conf, int ContainerID, System.Action AllCallback = null, System.Action SettingCallback = null, System.Action CloseCallback = null)
	{
		if (conf != null)
		{
			marketDecorateConf = conf;
			m_PrevContainerID = ContainerID;

			actAll = AllCallback;
			actSetting = SettingCallback;
			actClose = CloseCallback;

			if (m_BoxCollider == null)
			{
				m_BoxCollider = this.gameObject.GetComponent<BoxCollider>();
			}

			// UpdateMsg must run before initBoxCollider, which reads the icon scale and root
			// position it sets.
			UpdateMsg();

			initBoxCollider();
		}
	}

	public void UpdateMsg()
	{
		this.icon.spriteName = marketDecorateConf.icon;

		if (marketDecorateConf.kind == (int)DecorateType.Wall || marketDecorateConf.kind == (int)DecorateType.Guajian)
		{
			// Direction comes from the shared curDecorateContainerID, which Move updates before
			// calling this. Floor kinds keep their current icon scale.
			if (MarketDecorationSetting.Instance.GetDirByContainerID(MarketDecorationSetting.Instance.curDecorateContainerID, (DecorateType)marketDecorateConf.kind) == 1)
			{
				icon.transform.localScale = MarketDecorationSetting.Instance.GetVector(marketDecorateConf.localScale);
			}
			else
			{
				icon.transform.localScale = MarketDecorationSetting.Instance.GetVector(marketDecorateConf.localScale, true);
			}
		}
		else if (marketDecorateConf.kind == (int)DecorateType.Baijian)
		{
			icon.transform.localScale = MarketDecorationSetting.Instance.GetVector(marketDecorateConf.localScale);
		}

		root.transform.localPosition = MarketDecorationSetting.Instance.GetVector(marketDecorateConf.localPosition);
	}

	void OnAll()
	{
		if (actAll != null)
			actAll();
	}

	void OnSetting()
	{
		if (actSetting != null)
			actSetting();
	}

	public void OnClose()
	{
		// The flag stays true only while the close callback runs and Close is requested.
		SuperMarket.notRaiseReset = true;
		if (actClose != null)
			actClose();

		Close();
		SuperMarket.notRaiseReset = false;
	}

	public void Close()
	{
		Destroy(gameObject);
	}

	void OnDrag(Vector2 delta)
	{
		MoveCtrl();
	}

	/// <summary>
	/// Pressing enlarges the collider and releasing restores the size taken in initBoxCollider.
	/// </summary>
	void OnPress(bool isPress)
	{
		setBoxCollider(isPress);
	}

	void initBoxCollider()
	{
		m_BoxCollider.center = root.transform.localPosition;
		m_BoxCollider.size = icon.transform.localScale;

		boxColliderSizeOld = m_BoxCollider.size;
	}

	void setBoxCollider(bool isPress)
	{
		if (isPress)
		{
			m_BoxCollider.size = boxColliderSizeNew;
		}
		else
		{
			m_BoxCollider.size = boxColliderSizeOld;
		}
	}

	void MoveCtrl()
	{
		switch ((DecorateType)marketDecorateConf.kind)
		{
			case DecorateType.Floor:
				Move(MarketDecorationSetting.Instance.arrFloorContainer);
				break;
			case DecorateType.Wall:
				Move(MarketDecorationSetting.Instance.arrWallContainer);
				break;
			case DecorateType.Guajian:
				Move(MarketDecorationSetting.Instance.arrGuaContainer);
				break;
			case DecorateType.Baijian:
				Move(MarketDecorationSetting.Instance.arrBaiContainer);
				break;
			default:
				break;
		}
	}

	void Move(GameObject[] arrContainers)
	{
		Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
		RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, 1 << LayerMask.NameToLayer("UI"));
		foreach (var hit in hits)
		{
			// These collider names differ from the ones DecorateItem.Move accepts.
			if (hit.collider.name.Equals("EditorTools_Floor") || hit.collider.name.Equals("EditorTools_Wall") || hit.collider.name.Equals("EditorTools_Gua") || hit.collider.name.Equals("EditorTools_Bai"))
			{
				System.Collections.Generic.List<float> list = new System.Collections.Generic.List<float>();

				Vector3 vecZero = transform.worldToLocalMatrix.MultiplyPoint(hit.point);
				for (int i = 0; i < arrContainers.Length; i++)
				{
					Vector3 vecTarget = transform.worldToLocalMatrix.MultiplyPoint(arrContainers[i].transform.position);
					float distance = Vector3.Distance(vecZero, vecTarget);
					list.Add(distance);
				}

				int curContianerID = MarketDecorationSetting.Instance.GetListMinValue(list);
				if (curContianerID != m_PrevContainerID)
				{
					// The tool moves to the container's local position, pushed 400 back on z.
					transform.localPosition = arrContainers[curContianerID].transform.localPosition - new Vector3(0, 0, 400);

					// The shared id is written before RaiseEditorMove and UpdateMsg, both of which
					// depend on the new value.
					MarketDecorationSetting.Instance.curDecorateContainerID = curContianerID;

					m_PrevContainerID = curContianerID;

					MarketNotifications.RaiseEditorMove(curContianerID);

					UpdateMsg();
				}
			}
		}
	}
}
