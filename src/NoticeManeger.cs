/*
 * Builds a paged notice view from the notice list held by ReadNoticeXML, with two notices per
 * page. Start clears the grid, creates one page object per pair, loads each page's two pictures
 * from the persistent data folder, and adds buttons according to each notice's type. The left and
 * right buttons then move the snapped panel to the new page and refresh the page label and arrow
 * visibility. Awake and OnDestroy are a pair: the first marks the notice as opened and subscribes
 * to the buttons, and the second reverses both and raises the dialog-closed notification.
 */
using System;
using System.IO;
using UnityEngine;

public class NoticeManeger : MonoBehaviour
{
    //每页公告的prefab
    public GameObject noticePrefab;

    //公告页数索引
    public UILabel label_Page;

    //翻页功能按钮
    public SVButtonCallDelegate leftNavigateButton;
    public SVButtonCallDelegate rightNavigateButton;

    public GameObject scrollablePagesHitZone;

    public UIGrid noticeGrid;

    //注册公告上的按钮
    public GameObject NoticeListBtnDialog;
    public GameObject NoticeListBtnJHM;
    //注册文本框
    public GameObject NoticeListLab;

    //公告界面页数索引
    int _pageIndex = 0;
    /// <summary>
    /// Set to the page shown before each left or right move.
    /// </summary>
    int _PrePageIndex = 0;
    //公告的prefab列表
    GameObject[] NoticeCellList;
    SVSnappedPanel _snapped;
    UITexture _texture1;
    UITexture _texture2;
    Transform _BtnLabParent;




    void Awake()
    {
        //记录点击过公告了
        TapOpenNotice.instance._isOpened = true;

        // These handlers are removed again in OnDestroy.
        leftNavigateButton.Clicked += OnLeftClicked;
        rightNavigateButton.Clicked += OnRightClicked;
    }

    void Start()
    {
        // addNoticeGrid must run before updatePage, because updatePage reads NoticeCellList.Length
        // and the list is null until the grid is built.
        _pageIndex = 0;
        _snapped = scrollablePagesHitZone.GetComponent<SVSnappedPanel>();
        addNoticeGrid();
        updatePage();
    }

    void OnDestroy()
    {
        TapOpenNotice.instance._isOpened = false;
        leftNavigateButton.Clicked -= this.OnLeftClicked;
        rightNavigateButton.Clicked -= this.OnRightClicked;
        SVGameNotifications.RaiseIAPDialogClosed();
    }

    void OnLeftClicked(SVButtonCallDelegate del)
    {
        if (!isFirstPage())
        {
            _PrePageIndex = _pageIndex;
            // The pre-decrement passes the new index to SetPage. The isFirstPage guard keeps the
            // result at 0 or above.
            SetPage(--_pageIndex);
        }
    }

    void OnRightClicked(SVButtonCallDelegate del)
    {
        if (!isLastPage())
        {
            _PrePageIndex = _pageIndex;
            SetPage(++_pageIndex);
        }
    }

    //设定页面
    private void SetPage(int index)
    {
        // The panel only moves when both the snapped panel and the page list exist. Either way,
        // _pageIndex has already been changed by the caller.
        if (_snapped != null && NoticeCellList != null)
        {
            _snapped.SelectedItem = NoticeCellList[index].transform;
            updatePage();
        }
    }

    void updatePage()
    {
        // For example, _pageIndex 0 with three pages shows "1/3".
        label_Page.text = (_pageIndex + 1).ToString() + "/" + NoticeCellList.Length.ToString();
        NGUITools.SetActive(leftNavigateButton.gameObject, !isFirstPage());
        NGUITools.SetActive(rightNavigateButton.gameObject, !isLastPage());
    }

    //buttons enable state updates
    bool isFirstPage()
    {
        return _pageIndex <= 0;
    }

    //buttons enable state updates
    bool isLastPage()
    {
        // With zero pages, Length - 1 is -1, so index 0 counts as the last page and both arrows
        // are hidden.
        return _pageIndex >= NoticeCellList.Length - 1;
    }


    //初始化公告grid，填充Grid
    void addNoticeGrid()
    {
        // Each child is detached before it is destroyed. This lowers childCount at once, so the
        // loop ends even when destruction is deferred.
        while (noticeGrid.transform.childCount > 0)
        {
            Transform child = noticeGrid.transform.GetChild(0);
            child.parent = null;
            NGUITools.Destroy(child.gameObject);
        }

        int count = ReadNoticeXML.instance.NoticeCurrencyList.Count;
        // This rounds count / 2 upward. For example, five notices give three pages, and the last
        // page holds one notice.
        int pageCount = (count + 1) / 2;

        //初始化公告prefab数组
        NoticeCellList = new GameObject[pageCount];

        for (int i = 0; i < pageCount; i++)
        {
            GameObject go = NGUITools.AddChild(noticeGrid.gameObject, noticePrefab);
            go.name = "Grid" + i;
            UnityEngine.Object.Destroy(go.GetComponent<UIPanel>());

            //添加纹理图案资源
            byte[] bytes1 = null;
            byte[] bytes2 = null;

            string pName1 = string.Empty;
            string pName2 = string.Empty;
            // Pictures are matched by notice id, not list position: page i shows ids 2i and 2i+1.
            // If no id matches, the name stays empty.
            foreach (NoticeCurrency nc in ReadNoticeXML.instance.NoticeCurrencyList)
            {
                if (nc.id == 2 * i)
                {
                    pName1 = nc.picName;
                }
                if (nc.id == 2 * i + 1)
                {
                    pName2 = nc.picName;
                }
            }
            // When a picture file is missing, its bytes stay null and that slot keeps a blank
            // 481×507 texture.
            FileInfo file1 = new FileInfo(Application.persistentDataPath + "//Notice//" + pName1 + ".png");
            FileInfo file2 = new FileInfo(Application.persistentDataPath + "//Notice//" + pName2 + ".png");
            if (file1.Exists)
            {
                bytes1 = File.ReadAllBytes(Application.persistentDataPath + "//Notice//" + pName1 + ".png");
            }
            if (file2.Exists)
            {
                bytes2 = File.ReadAllBytes(Application.persistentDataPath + "//Notice//" + pName2 + ".png");
            }
            Texture2D texture1 = new Texture2D(481, 507);
            if (bytes1 != null)
                texture1.LoadImage(bytes1);
            go.transform.Find("noticeGroup/Texture1").GetComponent<UITexture>().mainTexture = texture1;

            Texture2D texture2 = new Texture2D(481, 507);
            if (bytes2 != null)
                texture2.LoadImage(bytes2);
            go.transform.Find("noticeGroup/Texture2").GetComponent<UITexture>().mainTexture = texture2;

            //添加按钮
            for (int j = 2 * i; j <= 2 * i + 1 && j < count; j++)
            {
                switch (ReadNoticeXML.instance.NoticeCurrencyList[j].type)
                {
                    case "JHM":
                        //添加JHM按钮
                        {
                            GameObject obj = (GameObject)UnityEngine.Object.Instantiate(NoticeListBtnJHM);
                            obj.transform.parent = go.transform.Find("noticeGroup");
                            // The button and label positions come from the notice's own PosBtn and
                            // PosLab fields.
                            obj.transform.localPosition = new Vector3(ReadNoticeXML.instance.NoticeCurrencyList[j].PosBtnX, ReadNoticeXML.instance.NoticeCurrencyList[j].PosBtnY, -60);
                            obj.transform.eulerAngles = Vector3.zero;
                            obj.transform.localScale = Vector3.one;
                            // The button is named after its list index j.
                            obj.name = j.ToString();
                            //添加文本
                            GameObject objLab = (GameObject)UnityEngine.Object.Instantiate(NoticeListLab);
                            objLab.transform.parent = go.transform.Find("noticeGroup");
                            objLab.transform.localPosition = new Vector3(ReadNoticeXML.instance.NoticeCurrencyList[j].PosLabX, ReadNoticeXML.instance.NoticeCurrencyList[j].PosLabY, -60);
                            objLab.transform.eulerAngles = Vector3.zero;
                            objLab.transform.localScale = Vector3.one;
                            objLab.transform.GetComponent<UILabel>().text = ReadNoticeXML.instance.NoticeCurrencyList[j].desc;
                            break;
                        }
                    case "Dialog":
                        //添加Dialog按钮
                        {
                            GameObject obj = (GameObject)UnityEngine.Object.Instantiate(NoticeListBtnDialog);
                            obj.transform.parent = go.transform.Find("noticeGroup");
                            obj.transform.localPosition = new Vector3(ReadNoticeXML.instance.NoticeCurrencyList[j].PosBtnX, ReadNoticeXML.instance.NoticeCurrencyList[j].PosBtnY, -60);
                            obj.transform.eulerAngles = Vector3.zero;
                            obj.transform.localScale = Vector3.one;
                            obj.name = j.ToString();
                            break;
                        }
                    // "Normal" notices and any unknown type get no button.
                    case "Normal":

                        break;
                    default:
                        break;
                }
            }

            NoticeCellList[i] = go;
        }
        // Lays out the pages once they have all been added.
        noticeGrid.GetComponent<UIGrid>().Reposition();
    }


}
