/*
 * Shows a mail button with an alert badge for the unread-mail count that GameCenter reports. Awake
 * clears the badge with a count of 0 and hides the whole button under two specific application
 * identifiers. Start subscribes to the count callback and requests the number, and OnDestroy
 * unsubscribes.
 */
using System;
using UnityEngine;

public class MailBoxBtnOnUI : MonoBehaviour
{
    public GameObject Alert;
    public UILabel AlertCountText;

    public void Awake()
    {
        OnMailCountChanged(0);
        gameObject.SetActive(!Application.identifier.Equals("com.lv.supermaket") && !Application.identifier.Equals("com.obbedor.simmarket"));
    }

    public void Start()
    {
        GameCenter.Instance.MailNeverReadAmountCallback += OnMailCountChanged;
        GameCenter.Instance.GetNeverReadMailNum();
    }

    public void OnDestroy()
    {
        GameCenter.Instance.MailNeverReadAmountCallback -= OnMailCountChanged;
    }

    void OnMailCountChanged(int count)
    {
        Alert.SetActive(count > 0);
        AlertCountText.text = count.ToString();
    }

    public void OnClick()
    {
        GameCenter.Instance.ShowEmailPage();
    }
}
