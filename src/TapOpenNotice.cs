using UnityEngine;

// The HUD button of the game notice; knows whether the notice dialog is open and whether there is a notice not seen.
public class TapOpenNotice : MonoBehaviour
{
    public static TapOpenNotice instance;

    public SVDialog noticeDialogPrefab;
    public GameObject newNoticeTip;
    public bool _isOpened;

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

    public void SetNewNotice(bool hasNew)
    {
        if (newNoticeTip != null)
        {
            newNoticeTip.SetActive(hasNew);
        }
    }

    void OnClick()
    {
        if (_isOpened || noticeDialogPrefab == null || ReadNoticeXML.instance.NoticeCurrencyList.Count < 2)
        {
            return;
        }
        SetNewNotice(false);
        PlayerPrefs.SetInt(DownloadNoticePic.kSeenVersionKey, ReadNoticeXML.instance.version);
        SVUIManager.Instance.OpenDialog(noticeDialogPrefab);
    }
}
