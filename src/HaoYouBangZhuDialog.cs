/*
 * Fills a singleton dialog with one row per friend entry, showing the items each friend took and
 * how many of each. It keeps running totals per key in the static stealNum, which is stored in
 * PlayerPrefs. Awake registers the instance and a close delegate that undoes the HUD tween Awake
 * raises. initWithData rebuilds the rows through that instance, so Awake must have run first.
 * saveSteal and loadSteal write stealNum as a flat comma list and read it back.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class HaoYouBangZhuDialog : MonoBehaviour
{
    public static HaoYouBangZhuDialog instance;

    public GameObject sun;
    public UITable itemTable;
    public GameObject HaoYouBangZhuTiaoPrefab;

    /// <summary>
    /// PlayerPrefs key for the serialized stealNum.
    /// </summary>
    private static string stealMsg = "stealMsg";
    /// <summary>
    /// Totals per full buildKey, added to by loadSteal and, when needSave is set, by initWithData.
    /// </summary>
    public static Dictionary<string, int> stealNum = new Dictionary<string, int>();
    /// <summary>
    /// Maps an item type to its sprite; types missing here appear neither in rows nor in tooltips.
    /// </summary>
    public static Dictionary<string, string> millStageIcons = new Dictionary<string, string>();

    public static List<object> stealInfoList = null;

    void Awake()
    {
        instance = this;
        var dialog = this.GetComponent<SVDialog>();
        if (dialog != null)
        {
            dialog.CloseDelegate = OnClose;
        }
        HUDTween.RaiseTween(HUDTweenType.disperse);
    }

    void OnClose()
    {
        HUDTween.RaiseReset(HUDTweenType.disperse);
    }

    void Start()
    {
    }

    void Update()
    {

    }

    /// <summary>
    /// Writes positive counts as key,count pairs, each part followed by a comma, so {a_1: 3, b_2:
    /// 0} becomes "a_1,3,". If no count is positive, stealInfoList is cleared and the stored string
    /// is left as it was; PlayerPrefs.Save runs in both cases.
    /// </summary>
    public static void saveSteal()
    {
        Dictionary<string, int>.Enumerator dics = stealNum.GetEnumerator();

        StringBuilder stb = new StringBuilder();

        while (dics.MoveNext())
        {
            if (dics.Current.Value > 0)
            {
                stb.Append(dics.Current.Key).Append(",").Append(dics.Current.Value
                    + string.Empty).Append(",");
            }
        }

        string strValue = stb.ToString();

        if (strValue == string.Empty)
        {
            stealInfoList = null;
        }
        else
        {
            PlayerPrefs.SetString(stealMsg, strValue);
        }

        PlayerPrefs.Save();
    }

    public static void loadSteal()
    {
        string value = PlayerPrefs.GetString(stealMsg);
        if (value != null)
        {
            if (value != string.Empty)
            {
                string[] values = value.Split(',');

                // The trailing comma leaves an empty last element, so the loop stops one short:
                // "a_1,3," splits into three parts and yields one pair. Counts are added to those
                // already in stealNum, so loading twice doubles them.
                for (int i = 0; i < values.Length - 1; i = i + 2)
                {
                    string dic = values[i];
                    int n = int.Parse(values[i + 1]);
                    if (stealNum.ContainsKey(dic))
                    {
                        stealNum[dic] = stealNum[dic] + n;
                    }
                    else
                    {
                        stealNum.Add(dic, n);
                    }
                }
            }
        }
    }

    public static void initWithData(List<object> list, bool needSave)
    {
        // Detaching each child first makes childCount drop at once, because Unity's Destroy only
        // takes effect after the frame; the loop needs that to end.
        while (instance.itemTable.transform.childCount > 0)
        {
            Transform child = instance.itemTable.transform.GetChild(0);
            child.parent = null;
            NGUITools.Destroy(child.gameObject);
        }
        
        foreach (Dictionary<string, object> lt in list)
        {
            GameObject preTiao = NGUITools.AddChild(instance.itemTable.gameObject, instance.HaoYouBangZhuTiaoPrefab);
            // Row totals keyed by the type part of each buildKey; the row keeps this dictionary
            // for its tooltip.
            Dictionary<string, int> tianum = new Dictionary<string, int>();
            HaoYouBangZhuTiao tiao = preTiao.GetComponent<HaoYouBangZhuTiao>();
            tiao.name.text = LTUtil.GetOrDefault(lt, "name", "null");
            tiao.id = LTUtil.GetOrDefault(lt, "id", "0");
            tiao.stealNum = tianum;
            tiao.friendInfo = new FriendInfo(lt);

            IconManager.Instance.PopulateFriendHead(tiao.friendInfo, tiao.touXiang, tiao.customTouXiang);

            // A positive vip level hides the muKuang frame objects and shows vipRight with the
            // level; otherwise the vip objects are hidden instead.
            if (tiao.friendInfo.vip > 0)
            {
                tiao.muKuang.SetActive(false);
                tiao.muKuangBG.SetActive(false);
                tiao.vipRight.SetActive(true);
                tiao.vipNum.text = tiao.friendInfo.vip + string.Empty;
            }
            else
            {
                tiao.vip.SetActive(false);
                tiao.vipBG.SetActive(false);
                tiao.vipRight.SetActive(false);
            }

            var stealers = LTUtil.GetList<Dictionary<string, object>>(lt, "stealers");
            for (int i = 0; i < stealers.Count; i++)
            {
                string type = LTUtil.GetOrDefault(stealers[i], "buildKey", string.Empty);
                int num = LTUtil.GetOrDefault(stealers[i], "num", 0);
                // The type is the first '|' segment up to its last '_', so "mill_3|7" gives
                // "mill", and that segment must contain '_'. Row totals merge keys by this type,
                // while stealNum keeps the full key.
                string[] types = type.Split('|');
                int index = types[0].LastIndexOf('_');
                string realType = types[0].Substring(0, index);
                if (tianum.ContainsKey(realType))
                {
                    tianum[realType] = tianum[realType] + num;
                }
                else
                {
                    tianum.Add(realType, num);
                }

                if (needSave)
                {
                    if (stealNum.ContainsKey(type))
                    {
                        stealNum[type] = stealNum[type] + num;
                    }
                    else
                    {
                        stealNum.Add(type, num);
                    }

                }
            }

            // More than four types don't fit the four slots, so the more button is shown for the
            // rest.
            if (tianum.Count > 4)
            {
                tiao.btnMore.SetActive(true);
                tiao.moreFont.SetActive(true);
            }
            else
            {
                tiao.btnMore.SetActive(false);
                tiao.moreFont.SetActive(false);
            }

            UILabel[] nums = new UILabel[] { tiao.num1, tiao.num2, tiao.num3, tiao.num4 };
            GameObject[] wupings = new GameObject[] { tiao.wuping1, tiao.wuping2, tiao.wuping3, tiao.wuping4 };

            // One enumerator is shared by all four slots, so each slot takes the next type that
            // has an icon in millStageIcons and skips types that have none. Once the enumerator
            // runs out, the counts in the remaining slots are hidden.
            Dictionary<string, int>.Enumerator dic1 = tianum.GetEnumerator();

            for (int i = 0; i < 4; i++)
            {
                bool shown = false;
                while (dic1.MoveNext())
                {
                    string type;
                    HaoYouBangZhuDialog.millStageIcons.TryGetValue(dic1.Current.Key, out type);
                    if (type != null)
                    {
                        nums[i].text = "-" + dic1.Current.Value;
                        UIAtlas mAtlas = SVUIManager.Instance.GetAtlasForSpriteName(type);
                        UISprite s = wupings[i].GetComponent<UISprite>();

                        s.atlas = mAtlas;
                        s.spriteName = type;
                        shown = true;
                        break;
                    }
                }
                if (!shown)
                {
                    nums[i].gameObject.SetActive(false);
                }
            }
        }

        // Lays the table out again after all rows are added.
        instance.itemTable.repositionNow = true;
        instance.itemTable.Reposition();
        instance.sun.SetActive(false);
    }
}
