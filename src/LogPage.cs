/*
 * Reports this page's id to LogPageManager while enabled, so the manager can track the topmost
 * page and count how often each page is shown.
 */
using UnityEngine;

public class LogPage : MonoBehaviour
{
    public void OnEnable()
    {
        // Ids of zero or below are never reported.
        if (pageId <= 0)
        {
            return;
        }
        LogPageManager.Instance.Add(pageId);
    }

    public void OnDisable()
    {
        if (pageId <= 0)
        {
            return;
        }
        // In the editor, removal is skipped when no manager is returned.
        bool managerMissing = Application.isEditor && LogPageManager.Instance == null;
        if (!managerMissing)
        {
            LogPageManager.Instance.Remove(pageId);
        }
    }

    public int pageId = 0;

    public string CN_Name = string.Empty;
}
