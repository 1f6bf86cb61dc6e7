/*
 * A placed decoration that the player long-presses to enter placement mode, drags to snap onto the
 * nearest container of its kind, and then confirms, cancels or sends back to storage. Populate
 * sets the config and container ids. Update times the press and, after HoldSeconds, spawns a
 * DecoratePlacement panel whose buttons call back into OnCheck, OnCancel and OnBackStorage. In
 * placement mode, OnDrag raycasts the UI layer and Move reparents the item to the closest
 * container. Market notifications cancel this placement when another item enters placement, and
 * hide or disable the item in editor mode.
 */
using UnityEngine;

public class DecorateItem : MonoBehaviour 
{
	[HideInInspector]
	public MarketDecorateConf decorateConf;

	public UISprite icon;

	// 当前的容器id
	int curContainerID = 0;
	// 起始容器id
	int m_StartContainerID = 0;
	// 上一次的容器id
	int m_PrevContainerID = 0;

	BoxCollider boxCollider;

	/// <summary>
	/// Filled by initBoxCollider from the normal collider size and restored by
	/// SetBoxColliderSize(false) when placement ends.
	/// </summary>
	Vector3 boxColliderSize_old = Vector3.zero;
	/// <summary>
	/// Enlarged collider size and centre applied by SetBoxColliderSize(true) for the whole of
	/// placement mode.
	/// </summary>
	Vector3 boxColliderSize_new = new Vector3(400, 400, 1);

	Vector3 boxColliderCenter_old = Vector3.zero;
	Vector3 boxColliderCenter_new = new Vector3(0, 0, -10);

	public GameObject placementPrefab;
	public GameObject placementContainer;

	DecoratePlacement m_CurPlacement;
	MarketDragBg marketDragBg;
	UIForwardEvents uiForwardEvents;

	bool isMoveBg = false;

	void Start()
	{
		// All three subscriptions are removed again in OnDestroy.
		MarketNotifications.EnterPlacement += EnterPlacementCallback;
		MarketNotifications.DecorateEditorMode += EditorModeCallback;
		MarketNotifications.EditorMove += EditorMoveCallback;
		// Press, click and drag are forwarded to the MarketDecorationSetting object. The target is
		// cleared during placement and restored on check or cancel.
		if (uiForwardEvents == null)
		{
			uiForwardEvents = gameObject.AddComponent<UIForwardEvents>();
			uiForwardEvents.target = MarketDecorationSetting.Instance.gameObject;
			uiForwardEvents.onPress = true;
			uiForwardEvents.onClick = true;
			uiForwardEvents.onDrag = true;
		}
	}

	void EnterPlacementCallback(bool isEnter, DecorateItem item)
	{
		// Another item entering placement cancels this item's pending placement. Raises naming
		// this item are ignored.
		if (item != this && m_CurPlacement != null)
		{
			OnCancel();
		}
	}

	void OnDestroy()
	{
		MarketNotifications.DecorateEditorMode -= EditorModeCallback;
		MarketNotifications.EditorMove -= EditorMoveCallback;
		MarketNotifications.EnterPlacement -= EnterPlacementCallback;
	}

	void EditorModeCallback(bool editorMode)
	{
		// Editor mode disables the collider so the item cannot be pressed. Leaving editor mode
		// reactivates the object, undoing any hiding done by EditorMoveCallback.
		if (boxCollider != null)
			boxCollider.enabled = (editorMode) ? false : true;

		if (!editorMode)
			gameObject.SetActive(true);
	}

	void EditorMoveCallback(int containerID)
	{
		// Hides this item while the editor tool sits over its container with the same kind. For
		// example, editing a wall over container 3 hides the wall item in container 3, and moving
		// the tool to 4 shows it again.
		if (decorateConf.kind == MarketDecorationSetting.Instance.m_DecorateConf.kind && containerID == curContainerID)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// A null conf is ignored. Otherwise start, previous and current ids all reset to containerID,
	/// so a later cancel returns here.
	/// </summary>
	public void Populate(MarketDecorateConf conf, int containerID)
	{
		if (conf != null)
		{
			this.decorateConf = conf;
			curContainerID = containerID;
			m_PrevContainerID = containerID;
			m_StartContainerID = containerID;

			updateMsg();

			initBoxCollider();
		}
	}

	void updateMsg()
	{
		icon.spriteName = decorateConf.icon;
		// Wall and hanging kinds pick their scale from the container's direction: direction 1 uses
		// the plain config scale, any other direction calls GetVector with true. Floor and Baijian
		// use the plain scale, and other kinds keep their current scale.
		if (decorateConf.kind == (int)DecorateType.Wall || decorateConf.kind == (int)DecorateType.Guajian)
		{
			if (MarketDecorationSetting.Instance.GetDirByContainerID(curContainerID, (DecorateType)decorateConf.kind) == 1)
			{
				icon.transform.localScale = MarketDecorationSetting.Instance.GetVector(decorateConf.localScale);
			}
			else
			{
				icon.transform.localScale = MarketDecorationSetting.Instance.GetVector(decorateConf.localScale, true);
			}
		}
		else if (decorateConf.kind == (int)DecorateType.Floor || decorateConf.kind == (int)DecorateType.Baijian)
		{
			icon.transform.localScale = MarketDecorationSetting.Instance.GetVector(decorateConf.localScale);
		}

		// Applied after Move zeroes localPosition, so the config offset is always placed relative
		// to the new parent container.
		transform.localPosition = MarketDecorationSetting.Instance.GetVector(decorateConf.localPosition);
	}

	void OnDrag(Vector2 delta)
	{
		// Set on any drag, even outside placement mode. This makes Update skip the hold countdown
		// until the press is released.
		isMoveBg = true;
		if (!PlacementMode)
			return;

		if (decorateConf.kind == (int)DecorateType.Floor)
		{
			Move(MarketDecorationSetting.Instance.arrFloorContainer);
		}
		else if (decorateConf.kind == (int)DecorateType.Wall)
		{
			Move(MarketDecorationSetting.Instance.arrWallContainer);
		}
		else if (decorateConf.kind == (int)DecorateType.Guajian)
		{
			Move(MarketDecorationSetting.Instance.arrGuaContainer);
		}
		else if (decorateConf.kind == (int)DecorateType.Baijian)
		{
			Move(MarketDecorationSetting.Instance.arrBaiContainer);
		}
	}

	void Move(GameObject[] arrContainers)
	{
		Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
		RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, 1 << LayerMask.NameToLayer("UI"));
		foreach (var hit in hits)
		{
			// Only hits on these named area colliders count. The container itself is then chosen
			// by distance, not by which area was hit.
			if (hit.collider.name.Equals("Floor(Clone)") || hit.collider.name.Equals("Wall(Clone)") || hit.collider.name.Equals("Guajian(Clone)") || hit.collider.name.Equals("BaiJian(Clone)"))
			{
				System.Collections.Generic.List<float> list = new System.Collections.Generic.List<float>();

				// The hit point and every container position are both mapped into this item's
				// local space, so all distances are compared in one space.
				Vector3 vecZero = transform.worldToLocalMatrix.MultiplyPoint(hit.point);
				for (int i = 0; i < arrContainers.Length; i++)
				{
					Vector3 vecTarget = transform.worldToLocalMatrix.MultiplyPoint(arrContainers[i].transform.position);
					float distance = Vector3.Distance(vecZero, vecTarget);
					list.Add(distance);
				}

				// The returned value is used directly as an index into arrContainers.
				curContainerID = MarketDecorationSetting.Instance.GetListMinValue(list);
				// Reparenting runs only when the snapped container changes. The check button is
				// enabled only when this item is the sole child of the new container, that is, an
				// empty slot.
				if (curContainerID != m_PrevContainerID)
				{
					transform.parent = arrContainers[curContainerID].transform;
					transform.localPosition = Vector3.zero;
					m_PrevContainerID = curContainerID;
					m_CurPlacement.UpdateMsg(transform.parent.childCount == 1);
					updateMsg();
				}
			}
		}
	}                                                    


	bool isPress = false;
	float _timer = 0;
	/// <summary>
	/// Seconds of continuous press needed before placement mode starts.
	/// </summary>
	float HoldSeconds = 0.8f;
	bool PlacementMode = false;

	void OnPress(bool press)
	{
		isPress = press;
		if (!press)
		{
			isMoveBg = false;
		}
	}

	void Update()
	{
		if (PlacementMode || isMoveBg)
			return;

		if (isPress)
		{
			_timer += Time.deltaTime;
			if (_timer >= HoldSeconds)
			{
				// With PlacementMode set, Update returns early until OnCheck or OnCancel clears
				// it.
				_timer = 0;
				PlacementMode = true;

				GameObject go = NGUITools.AddChild(placementContainer, placementPrefab);
				m_CurPlacement = go.GetComponent<DecoratePlacement>();
				if (m_CurPlacement != null)
				{
					m_CurPlacement.SetUp(this, OnCheck, OnCancel, OnBackStorage);
				}
				// Raising this makes every other item that is already placing cancel, through
				// EnterPlacementCallback.
				MarketNotifications.RaiseEnterPlacement(true, this);
				SetBoxColliderSize(true);

				uiForwardEvents.target = null;
			}
		}
		else
		{
			_timer = 0;
		}
	}

	void OnCheck()
	{
		SetBoxColliderSize(false);

		// The clear must run before m_StartContainerID is overwritten below, because it removes
		// the save at the old container.
		MarketDecorationSetting.Instance.ClearDecorateData((DecorateType)decorateConf.kind, m_StartContainerID);

		MarketDecorationSetting.Instance.SaveDecorateData(
				(DecorateType)decorateConf.kind,
				curContainerID,
				GetComponent<DecorateItem>().decorateConf.id);

		m_StartContainerID = curContainerID;
		m_PrevContainerID = curContainerID;
		PlacementMode = false;
		uiForwardEvents.target = MarketDecorationSetting.Instance.gameObject;
	}

	/// <summary>
	/// Reverts all ids to the last committed container and reparents the item there. It also
	/// destroys the panel immediately, so m_CurPlacement must be set whenever this is called.
	/// </summary>
	void OnCancel()
	{
		SetBoxColliderSize(false);

		curContainerID = m_StartContainerID;
		m_PrevContainerID = m_StartContainerID;
		PlacementMode = false;
		uiForwardEvents.target = MarketDecorationSetting.Instance.gameObject;
		DestroyImmediate(m_CurPlacement.gameObject);

		// The container array is chosen by kind. Unknown kinds leave the parent unchanged.
		switch ((DecorateType)decorateConf.kind)
		{
			case DecorateType.Floor:
				transform.parent = MarketDecorationSetting.Instance.arrFloorContainer[m_StartContainerID].transform;
				break;
			case DecorateType.Wall:
				transform.parent = MarketDecorationSetting.Instance.arrWallContainer[m_StartContainerID].transform;
				break;
			case DecorateType.Guajian:
				transform.parent = MarketDecorationSetting.Instance.arrGuaContainer[m_StartContainerID].transform;
				break;
			case DecorateType.Baijian:
				transform.parent = MarketDecorationSetting.Instance.arrBaiContainer[m_StartContainerID].transform;
				break;
			default:
				break;
		}
		updateMsg();
	}

	void OnBackStorage()
	{
		// Storage gets the last committed container, not the one currently hovered.
		LTComm.Singleton<SuperMarketMgr>.Instance.DecorateBackStorage(decorateConf, m_StartContainerID);

		DestroyImmediate(this.gameObject);
	}

	void initBoxCollider()
	{
		if (boxCollider == null)
		{
			boxCollider = this.gameObject.GetComponent<BoxCollider>();
		}

		// In visit mode, boxColliderSize_old stays at its zero default.
		if (MarketHud.isVisitMode)
		{
			boxCollider.enabled = false;
		}
		else
		{
			if (decorateConf.kind == (int)DecorateType.Guajian)
			{
				boxCollider.size = new Vector3(50f, 80f, 0);
			}
			else
			{
				// Sized from the icon scale, so updateMsg must run first, as Populate does.
				boxCollider.size = icon.transform.localScale;
			}
			boxColliderSize_old = boxCollider.size;
		}
	}

	void SetBoxColliderSize(bool placement)
	{
		if (placement)
		{
			boxCollider.size = boxColliderSize_new;
			boxCollider.center = boxColliderCenter_new;
		}
		else
		{
			boxCollider.size = boxColliderSize_old;
			boxCollider.center = boxColliderCenter_old;
		}
	}
}
