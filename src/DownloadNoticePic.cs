using System.IO;
using UnityEngine;

// Checks the game notice after the save reached the server: a notice list with a version not opened yet lights the
// notice button's tip, else the tip is off. Its pictures are the PNG files beside the list in persistentDataPath/Notice.
public class DownloadNoticePic : MonoBehaviour
{
    public static DownloadNoticePic instance;

    public const string kSeenVersionKey = "NoticeVersionSeen";     // the version of the notices last opened

    void Awake()
    {
        instance = this;
        Directory.CreateDirectory(ReadNoticeXML.NoticeDir);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void noticeVersionCheck()
    {
        ReadNoticeXML notices = ReadNoticeXML.instance;
        notices.Load();
        bool hasNew = notices.NoticeCurrencyList.Count > 0 && notices.version != PlayerPrefs.GetInt(kSeenVersionKey, -1);
        if (TapOpenNotice.instance != null)
        {
            TapOpenNotice.instance.SetNewNotice(hasNew);
        }
    }
}
