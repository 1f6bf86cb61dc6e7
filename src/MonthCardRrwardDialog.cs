/*
 * Builds the monthly reward calendar the first time the dialog is enabled. With server time and
 * the network module on, it first sends a heartbeat request and builds after the reply. Init
 * clones a row template for each week from the manager's start date to its end date and creates
 * seven day cells per row. It then repositions the grids and, at frame end, scrolls so today's row
 * is visible.
 */
using UnityEngine;
using System;
using System.Collections;
using LTComm;
using AlnoLor;

public class MonthCardRrwardDialog : MonoBehaviour {

    /// <summary>
    /// Set in Awake; cells read it for their drag zone and their clock choice.
    /// </summary>
    public static MonthCardRrwardDialog instance;

	public GameObject MonthCardRewardCellPrefab;

    public GameObject GridListLinePrefab;

    public GameObject DragHitZone;

	/// <summary>
	/// Ensures the calendar is built only on the first enable; later enables keep the existing
	/// cells.
	/// </summary>
	private bool isInit = false;

    [HideInInspector]
    public bool localTime = true;

    public void OnEnable()
    {
        if (isInit == false)
        {
            if (localTime)
            {
                Init();
            }
            else
            {
                if (GameCenter.NeedOpenNetModule)
                {
                    // Init runs in the request callback, so the grid is built only after the
                    // heartbeat answers.
                    AlnoLor.FmRequest.SendWithReconnect(CmdType.Cmd_HeartBeat, EnumFmErrorTempType.Common_Request_Loading_Template, delegate(int i) {
                        Init();
                    },
                        null);
                }
                else
                {
                    Init();
                }
            }
        }
    }

    DateTime curTime
    {
        get
        {
            if (localTime == false)
            {
                return SVTime.getServerTime();
            }
            return SVTime.getLocalTime();
        }
    }

    void Awake()
    {
        instance = this;
    }

	void Init()
	{
		isInit = true;

        var showStartDate = MonthCardRewardManager.getShowStartDate(curTime);
        var showEndDate = MonthCardRewardManager.getShowEndDate(curTime);

        // line ends as the index of the row holding today and maxLine as the index of the last
        // row; both start at -1.
        int line = -1;
        int maxLine = -1;

        DateTime day = showStartDate;
        // Each pass adds a full row of seven days, so the end date is included and the last row
        // may run past it; 35 days from start to end make five rows.
        while (day.Date <= showEndDate.Date)
        {
            maxLine++;

            var item =  GameObject.Instantiate(GridListLinePrefab) as GameObject;
            item.SetActive(true);
            item.transform.parent = GridListLinePrefab.transform.parent;

            item.transform.localPosition = Vector3.back * 10;
            item.transform.localScale = Vector3.one;

            // Uses the first UIGrid under the row, including inactive ones, as the cell parent.
            var grid = item.transform.GetComponentsInChildren<UIGrid>(true)[0];

            for (int i = 0; i < 7; ++i)
            {
                if (day.Date == curTime.Date)
                {
                    line = maxLine;
                }

                createOneItem(day, grid);
                day = day.AddDays(1);
            }

            grid.GetComponent<UIGrid>().Reposition();
        }

        // Repositions the outer grid after all rows exist so that they stack in order.
        GridListLinePrefab.transform.parent.GetComponent<UIGrid>().Reposition();

        // Waits for frame end so layout has settled. With five rows (maxLine 4) and today in row
        // 2, the vertical drag amount is 2/4 = 0.5. Nothing happens if the template is gone or
        // there is only one row.
        CoroutineHelper.StartYieldWaitFrameEndCallback(()=>{

            if(GridListLinePrefab == null)
            {
                return ;
            }
            var draggablePaenl = GridListLinePrefab.transform.parent.parent.GetComponent<UIDraggablePanel>();

            if (maxLine > 0)
            {
                draggablePaenl.SetDragAmount(0, (float)line / maxLine, false);
            }

        });
	}

    IEnumerator WaitFrameEndCall(System.Action call)
    {
        yield return new WaitForEndOfFrame();
        call();
    }

    void createOneItem(DateTime date, UIGrid cellParent)
	{
        // Parents a new cell under the row's grid, and the cell then fills itself for the date.
        var item = GameObject.Instantiate(MonthCardRewardCellPrefab) as GameObject;

        item.transform.parent = cellParent.transform;

        item.transform.localPosition = Vector3.back * 10;
        item.transform.localScale = Vector3.one;

        item.GetComponent<MonthCardRewardItemCell>().setUp(date);
    }

	public void OnCloseButtonClicked()
	{
        SVUIManager.Instance.CloseDialog(gameObject);
    }
}
