/*
 * Lists the player's idle cars for a chosen park so one of them can be parked there. Awake
 * publishes the static Instance and disperses the HUD. SetUp stores the park and triggers a server
 * refresh, whose response keeps the SelfCars that are not in use, sorts them by CarLevelComparer
 * and spawns one MarketCarIdleItem per car. Close removes the dialog and resets the HUD tween only
 * when asked to.
 */
using System.Collections.Generic;
using UnityEngine;
using AlnoLor;

public class MarketCarsIdlePanel : MonoBehaviour
{
    public static MarketCarsIdlePanel Instance;

    private Park parkData;

    public GameObject Grid;
    public GameObject CarItem;

    public GameObject scrollHitZone;
    public GameObject emptyTips;


    void Awake()
    {
        Instance = this;

        MarketHudTween.RaiseTween(HUDTweenType.disperse);

    }

    // Use this for initialization
    void Start()
    {

    }


    public void SetUp(Park park)
    {
        if (park!=null)
        {
            this.parkData = park;
            updateStorageCarIdle();
        }
    }
    private void init()
    {
        updateStorageCarIdle();
    }

    public void updateStorageCarIdle()
    {
        gridChildClear();
        FmRequest.SendWithReconnect(657746u, 657746, (p) =>
        {
            var carList = ParkSystemManager.Instance.SelfCars;
            List<Car> idleCars = new List<Car>();
            // The empty tip is toggled only inside this branch, when the car list exists and has
            // entries.
            if (carList != null && carList.Count > 0)
            {
                for (int i = 0; i < carList.Count; i++)
                {
                    if (!carList[i].isUse)
                    {
                        idleCars.Add(carList[i]);
                    }
                }

                if (idleCars != null && idleCars.Count > 0)
                {
                    emptyTips.SetActive(false);

                    idleCars.Sort(new CarLevelComparer());

                    for (int j = 0; j < idleCars.Count; j++)
                    {
                        // Each row receives this panel so its park action can close the list.
                        GameObject BagItemGo = NGUITools.AddChild(Grid, CarItem);
                        var item = BagItemGo.GetComponent<MarketCarIdleItem>();
                        item.SetUp(this, idleCars[j], parkData);
                    }

                    gridReposition();

                    draggablePanelReset();
                }
                else
                {
                    emptyTips.SetActive(true);  
                }
            }
        }, null, string.Empty);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount stays fixed while the loop walks
    /// over the old rows.
    /// </summary>
    private void gridChildClear()
    {
        if (Grid.transform.childCount > 0)
        {
            for (int i = 0; i < Grid.transform.childCount; i++)
                Destroy(Grid.transform.GetChild(i).gameObject);
        }
    }
    private void gridReposition()
    {
        // Layout waits one frame so the new rows are in place, and the scroll reset in
        // draggablePanelReset waits two so it follows the reposition.
        CoroutineHelper.StartYieldWaitFramesCallback(1f, () =>
        {
            Grid.GetComponent<UIGrid>().Reposition();
        });
    }

    private void draggablePanelReset()
    {
        CoroutineHelper.StartYieldWaitFramesCallback(2f, () =>
        {
            UIDraggablePanel dragPanel = Grid.transform.parent.GetComponent<UIDraggablePanel>();
            if (dragPanel != null && dragPanel.enabled)
            {
                dragPanel.ResetPosition();
            }
        });
    }

    private void OnClose()
    {
        Close(false);
    }

    public void Close(bool tweenRest)
    {
        SVUIManager.Instance.CloseDialog(gameObject);

        if (tweenRest)
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
    }
}
