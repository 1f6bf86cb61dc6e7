using UnityEngine;

// The system message page: its award cells; when the server confirms an award was taken, it is given and its cell goes.
public class SystemMsgContent : MonoBehaviour
{
    public static SystemMsgContent instance;

    public UIGrid grid;
    // The award the player asked to take (a SystemMsgCell id).
    public string AwardId;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void UpdateAward()
    {
        foreach (SystemMsgCell cell in GetComponentsInChildren<SystemMsgCell>(true))
        {
            if (cell.id != AwardId)
            {
                continue;
            }
            foreach (MsgAward award in cell.awards)
            {
                InventoryHelper.Currency.Add(award.awardType, award.count, "SystemMsgAward");
            }
            cell.transform.parent = null;
            Destroy(cell.gameObject);
        }
        AwardId = null;
        SVGameManager.RequestSaveUserBlob();
        SVEngineNotifications.RaiseAlertManagerUpdate();
        if (grid != null)
        {
            grid.Reposition();
        }
    }
}
