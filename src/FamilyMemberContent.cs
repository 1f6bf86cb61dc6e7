/*
 * Builds and sorts the family member list. Start subscribes SetUpMember to the family manager's
 * member callback and then sends a FAMILY_INFO request. Each callback clears the grid and creates
 * one FamilyMemberItem row per member. The header click handlers set sortType, update the arrow
 * indicators through SetUpOrDown, then call Reposition, which orders the grid's children with
 * SortByOrdinal and lays them out in cells. sortOrder is shared state: the arrows show its current
 * value, Reposition sorts with it and then flips it, so repeated clicks alternate direction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FamilyMemberContent : MonoBehaviour
{
    /// <summary>
    /// Parent of every member row. Its cellWidth, cellHeight, maxPerLine and arrangement drive the
    /// layout math in Reposition.
    /// </summary>
    public UIGrid grid;
    /// <summary>
    /// Object that each row's UIForwardEvents forwards its input events to.
    /// </summary>
    public GameObject hitzone;
    public FamilyMemberItem memberItemPrefab;
    public UIPanel dragpanel;
    
    /// <summary>
    /// Assigned in Start. FamilyMemberItem and FamilyMemberOperation read it to convert world
    /// points into this transform's local space, so they assume this component has already started.
    /// </summary>
    public static FamilyMemberContent instance;

    #region sort order
    public enum SortOrder
    {
        INCREASE,
        DECREASE,
    };
    public enum SortType
    {
        LEVEL,
        JOB,
        PROSPERITY,
        LOGINLASTTIME,
    };
    /// <summary>
    /// Flipped at the end of every Reposition, so the value held here is the one the next sort will
    /// use; it starts as DECREASE.
    /// </summary>
    public SortOrder sortOrder = SortOrder.DECREASE;
    public SortType sortType = SortType.JOB;
    #endregion

	// Use this for initialization
	void Start ()
    {
        // Subscribed before the request is sent. OnDestroy removes the handler again so the
        // manager stops calling into a destroyed panel.
        LTComm.Singleton<RalmeBex.FamilyInfoMgr>.Instance.openFamilMemberCallback += SetUpMember;
        RalmeBex.FamilyHelper.SendWithoutCallback(NetProtocols.FAMILY_INFO);

        instance = this;
	}
    
	private void SetUpMember(List<RalmeBex.FamilyMember> collection)
    {
		// Each response replaces the whole list instead of merging into the rows already shown.
		Clear();
        
		foreach (RalmeBex.FamilyMember info in collection)
        {
			FamilyMemberItem item = NGUITools.AddChild(grid.gameObject, memberItemPrefab.gameObject).GetComponent<FamilyMemberItem>();
			Vector3 pos = item.transform.localPosition;
			// Rows get local z of -10. Reposition keeps each child's existing z, so this depth
			// survives later sorts.
			pos.z = -10;
			item.transform.localPosition = pos;
			item.GetComponent<UIForwardEvents>().target = hitzone;
			item.SetUp(info);
		}

		// This uses the grid's own ordering; the custom sort in Reposition runs only from the
		// header click handlers.
		grid.Reposition();
	}
    
    private void Clear()
    {
		// The true argument includes inactive rows, so hidden rows are destroyed too. Because
		// index 0 is removed on each pass, every row is destroyed exactly once.
		FamilyMemberItem[] list = grid.transform.GetComponentsInChildren<FamilyMemberItem>(true);
		List<FamilyMemberItem> children = new List<FamilyMemberItem>(list);
        while(children.Count > 0)
        {
			FamilyMemberItem child = children[0];
			children.Remove(child);
			NGUITools.Destroy(child.gameObject);
		}

		children = null;
	}

    void OnEnable()
    {
        RalmeBex.FamilyMainPanel.curPage = "家族成员界面";    
    }

    void OnDestroy()
    {
        LTComm.Singleton<RalmeBex.FamilyInfoMgr>.Instance.openFamilMemberCallback -= SetUpMember;
    }

    /// <summary>
    /// Lays out rows the way the grid does, but in the order chosen by SortByOrdinal. Example with
    /// maxPerLine 3 and Horizontal arrangement: children 0 to 4 get (x,y) of
    /// (0,0),(1,0),(2,0),(0,1),(1,1), so child 3 lands at (0, -cellHeight). With maxPerLine 0 the
    /// wrap never happens and all rows stay on one line.
    /// </summary>
    public void Reposition()
    {
        Transform myTrans = grid.transform;

        int x = 0;
        int y = 0;

        List<Transform> children = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            children.Add(t);
        }

        // Sort the list by the selected column.
        children.Sort(SortByOrdinal);

        // Loop through the children and position them
        for (int i = 0, imax = children.Count; i < imax; ++i)
        {
            Transform t = children[i];
            // The existing z is kept so the depth set in SetUpMember is preserved.
            float depth = t.localPosition.z;
            // Vertical arrangement swaps the roles: x then counts rows downward and y counts
            // columns across.
            t.localPosition = (grid.arrangement == UIGrid.Arrangement.Horizontal) ?
                new Vector3(grid.cellWidth * x, -grid.cellHeight * y, depth) :
                new Vector3(grid.cellWidth * y, -grid.cellHeight * x, depth);

            if (++x >= grid.maxPerLine && grid.maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }

        // Scrollbars are refreshed because the content extents change once rows move.
        UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (panel != null) panel.UpdateScrollbars(true);
        
        // The flip happens after sorting, so the next header click sorts in the opposite
        // direction.
        sortOrder = sortOrder == SortOrder.DECREASE ? SortOrder.INCREASE : SortOrder.DECREASE;
    }

    /// <summary>
    /// Compares two rows by the field that sortType selects. With DECREASE it returns x compared to
    /// y, so List.Sort puts smaller values first; INCREASE swaps the operands and puts larger
    /// values first. Every child of the grid is expected to carry a FamilyMemberItem whose role is
    /// set.
    /// </summary>
    private int SortByOrdinal(Transform x, Transform y)
    {
        FamilyMemberItem dragX = x.GetComponent<FamilyMemberItem>();
        FamilyMemberItem dragY = y.GetComponent<FamilyMemberItem>();

        switch(sortType)
        {
            case SortType.JOB:
                if (sortOrder == SortOrder.DECREASE)
                {
                    return dragX.role.job.CompareTo(dragY.role.job);
                }
                else
                {
                    return dragY.role.job.CompareTo(dragX.role.job);
                }
            case SortType.LEVEL:
                if(sortOrder == SortOrder.DECREASE)
                {
                    return dragX.role.level.CompareTo(dragY.role.level);
                }
                else
                {
                    return dragY.role.level.CompareTo(dragX.role.level);
                }
            case SortType.PROSPERITY:
                if(sortOrder == SortOrder.DECREASE)
                {
                    return dragX.role.prosperity.CompareTo(dragY.role.prosperity);
                }
                else
                {
                    return dragY.role.prosperity.CompareTo(dragX.role.prosperity);
                }
            case SortType.LOGINLASTTIME:
                if(sortOrder == SortOrder.DECREASE)
                {
                    return dragX.role.timeLastLogin.CompareTo(dragY.role.timeLastLogin);
                }
                else
                {
                    return dragY.role.timeLastLogin.CompareTo(dragX.role.timeLastLogin);
                }
            default:
                return 0;
        }
    }

    /// <summary>
    /// All four header handlers follow one order: set the column, show the arrows for the current
    /// sortOrder, then sort, which flips sortOrder for the next click.
    /// </summary>
    private void OnClickLevel(GameObject go)
    {
        sortType = SortType.LEVEL;
        SetUpOrDown(go);
        Reposition();
    }
	private void OnClickJob(GameObject go)
    {
		sortType = SortType.JOB;
		SetUpOrDown(go);
		Reposition();
	}
    private void OnClickProsperty(GameObject go)
    {
        sortType = SortType.PROSPERITY;
        SetUpOrDown(go);
		Reposition();
    }
    private void OnClickLoginTime(GameObject go)
    {
        sortType = SortType.LOGINLASTTIME;
        SetUpOrDown(go);
		Reposition();
    }

    private void SetUpOrDown(GameObject go)
    {
        // The scroll view is reset to its start before the rows move.
        dragpanel.GetComponent<UIDraggablePanel>().ResetPosition();
        FamilyMemberSort sort = go.GetComponent<FamilyMemberSort>();
        // The arrows reflect sortOrder before Reposition flips it, so they match the direction
        // used by this sort.
        sort.up.SetActive(sortOrder == SortOrder.INCREASE);
        sort.down.SetActive(sortOrder == SortOrder.DECREASE);
        HideOther(go);
    }

    private void HideOther(GameObject go)
    {
        // Searches the parent's subtree, so the header buttons must sit under the same parent as
        // this panel. Without the true argument only active headers are found.
        FamilyMemberSort[] sortlist = transform.parent.GetComponentsInChildren<FamilyMemberSort>();
        foreach(FamilyMemberSort sort in sortlist)
        {
            if(sort.gameObject != go)
            {
                sort.up.SetActive(false);
                sort.down.SetActive(false);
            }
        }
    }
}
