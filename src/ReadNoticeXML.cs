using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The game notice list: persistentDataPath/Notice/notice.xml when a newer one was downloaded, else the shipped
// Resources "Notice" text, as <Notices version=".."><Notice id picName type desc PosBtnX PosBtnY PosLabX PosLabY/></Notices>.
public class ReadNoticeXML
{
    private static ReadNoticeXML _instance;

    public static ReadNoticeXML instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ReadNoticeXML();
                _instance.Load();
            }
            return _instance;
        }
    }

    public static string NoticeDir
    {
        get { return Path.Combine(Application.persistentDataPath, "Notice"); }
    }

    public List<NoticeCurrency> NoticeCurrencyList = new List<NoticeCurrency>();
    public int version;

    public void Load()
    {
        string file = Path.Combine(NoticeDir, "notice.xml");
        string text = null;
        if (File.Exists(file))
        {
            text = File.ReadAllText(file);
        }
        else
        {
            TextAsset asset = Resources.Load<TextAsset>("Notice");
            text = asset == null ? null : asset.text;
        }
        NoticeCurrencyList.Clear();
        version = 0;
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        XMLNode root = new XMLParser().Parse(text);
        int.TryParse(root.GetValue("Notices>0>@version"), out version);
        XMLNodeList list = root.GetNodeList("Notices>0>Notice");
        if (list == null)
        {
            return;
        }
        foreach (object o in list)
        {
            NoticeCurrencyList.Add(NoticeCurrency.Load((XMLNode)o));
        }
        NoticeCurrencyList.Sort((a, b) => a.id.CompareTo(b.id));
    }
}
