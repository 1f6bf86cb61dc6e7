// A page dot under a paged panel: lit while its page is the snapped one; a tap snaps to its page.
using UnityEngine;

public class SVPageMark : MonoBehaviour
{
    public GameObject TargetPage;
    public SVSnappedPanel SnappedPanel;
    public GameObject SelectedMark;

    void OnEnable()
    {
        SVEngineNotifications.PanelSnapped += OnPanelSnapped;
    }

    void OnDisable()
    {
        SVEngineNotifications.PanelSnapped -= OnPanelSnapped;
    }

    private void OnPanelSnapped(GameObject panel, GameObject page)
    {
        if (SelectedMark != null)
        {
            SelectedMark.SetActive(page == TargetPage);
        }
    }

    void OnClick()
    {
        if (SnappedPanel != null && TargetPage != null)
        {
            SnappedPanel.SelectedItem = TargetPage.transform;
        }
    }
}
