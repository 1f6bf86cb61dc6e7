using CYRINO.Dravalin.GuildsV2;
using UnityEngine;

// The alliance dialog: one panel at a time (create, edit, ...), for the player's current alliance.
public class AllianceV2ManagerDialog : MonoBehaviour
{
    public enum PanelType
    {
        Search,
        MoreInfo,
        Create,
        Edit,
    }

    public AllianceV2CreatePanel CreatePanel;
    public AllianceV2EditPanel EditPanel;

    public PanelType InitiallyDisplayedPanel = PanelType.Search;
    public AllianceInfo InitiallyDisplayedAlliance;

    public AllianceInfo Alliance
    {
        get { return AllianceManager.CurrentAlliance; }
    }

    void Awake()
    {
        foreach (AllianceV2BasePanel panel in GetComponentsInChildren<AllianceV2BasePanel>(true))
        {
            panel.Manager = this;
        }
        if (CreatePanel != null)
        {
            CreatePanel.CreatedAlliance += () => ShowPanel(PanelType.Edit);
        }
        if (EditPanel != null)
        {
            EditPanel.BackButtonClicked += () => ShowPanel(PanelType.Search);
        }
    }

    void Start()
    {
        ShowPanel(InitiallyDisplayedPanel);
    }

    public void ShowPanel(PanelType type)
    {
        // Only the create and edit panels are there: any other shows the player's own alliance, or its creation.
        if (type != PanelType.Create)
        {
            type = Alliance == null ? PanelType.Create : PanelType.Edit;
        }
        if (CreatePanel != null)
        {
            CreatePanel.gameObject.SetActive(type == PanelType.Create);
        }
        if (EditPanel != null)
        {
            EditPanel.gameObject.SetActive(type == PanelType.Edit);
        }
    }

    // When the service cannot be reached, shows the error and closes the dialog; true when it did.
    public bool HandleFatalError(CallbackArgs result)
    {
        if (result == null || result.Result != Result.ServerUnavailable)
        {
            return false;
        }
        AllianceManager.ShowErrorResultDialog(result.ResponseCodeAsEnum, null);
        SVUIManager.Instance.CloseDialog(gameObject);
        return true;
    }
}
