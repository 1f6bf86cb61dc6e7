using UnityEngine;

// The community dialog (trade stalls, chat) with its tabs; the one open is CommunityDialog.Instance.
public class CommunityDialog : MonoBehaviour
{
    public static CommunityDialog Instance;

    public GameSettingsTab TradeSellTab;
    public GameSettingsTab[] Tabs = new GameSettingsTab[0];

    private GameSettingsTab defaultTab;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        GameSettingsTab first = defaultTab ?? TradeSellTab;
        if (first != null)
        {
            first.Select();
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void SetDefaultTab(GameSettingsTab tab)
    {
        defaultTab = tab;
    }

    public void OpenTab(int index)
    {
        if (index >= 0 && index < Tabs.Length && Tabs[index] != null)
        {
            Tabs[index].Select();
        }
    }
}
