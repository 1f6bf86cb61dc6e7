// The red badge on a button: a count or a plain mark; with a Key it shows whether that alert is on.
using UnityEngine;

public class SVAlertBadge : MonoBehaviour
{
    public GameObject Badge;
    public UILabel CountLabel;
    // The alert id this badge follows (empty: set by its owner).
    public string Key;

    public int NumAlerts { get; private set; }

    void OnEnable()
    {
        SVEngineNotifications.AlertManagerUpdate += OnAlertManagerUpdate;
        OnAlertManagerUpdate();
    }

    void OnDisable()
    {
        SVEngineNotifications.AlertManagerUpdate -= OnAlertManagerUpdate;
    }

    private void OnAlertManagerUpdate()
    {
        if (!string.IsNullOrEmpty(Key))
        {
            UpdateToggleAlert(SVAlertManager.HasAlert(Key));
        }
    }

    public void UpdateNumAlerts(int count)
    {
        NumAlerts = Mathf.Max(0, count);
        if (CountLabel != null)
        {
            CountLabel.text = NumAlerts.ToString();
            CountLabel.gameObject.SetActive(NumAlerts > 0);
        }
        Show(NumAlerts > 0);
    }

    // A mark without a number.
    public void UpdateToggleAlert(bool on)
    {
        NumAlerts = on ? 1 : 0;
        if (CountLabel != null)
        {
            CountLabel.gameObject.SetActive(false);
        }
        Show(on);
    }

    private void Show(bool on)
    {
        if (Badge != null)
        {
            Badge.SetActive(on);
        }
        foreach (UIWidget w in GetComponents<UIWidget>())
        {
            w.enabled = on;
        }
    }
}
