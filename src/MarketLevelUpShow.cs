/*
 * Fills a popup in one of two modes. LevelUp shows the level content; ShouQuan shows only the
 * given description. Any other type leaves the popup unchanged.
 */
using LTComm;
using UnityEngine;




public class MarketLevelUpShow : MonoBehaviour
{
    public UISprite levelIcon;
    public UILabel labelLevel;
    public UILabel levelNum;
    public GameObject[] arrLevel;
    public GameObject levelUpContent;
    public GameObject ShouQuanContent;
    public UILabel labelShouquan;

    public void SetUp(TrucksEffectType type, string desc = "")
    {
        switch (type)
        {
            case TrucksEffectType.LevelUp:
            {
                levelUpContent.SetActive(true);
                ShouQuanContent.SetActive(false);
                // mPrise is first turned into a prise level, and that level picks the config that
                // supplies the icon, text and small level.
                int tt = SuperMarketMgr.Instance.mPrise;
                int t1 = MarketConfManager.instance.GetPriseLevel(tt);
                MarketPriseLevelConf config = MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel(t1);
                if (config != null)
                {
                    levelIcon.spriteName = config.icon;
                    labelLevel.text = config.levelDesc;
                    levelNum.text = config.smallLevel.ToString();
                    for (int i = 0; i < arrLevel.Length; i++)
                    {
                        arrLevel[i].GetComponent<UISprite>().spriteName = config.icon;
                        // Only the first smallLevel slots are shown. With smallLevel 3 and five
                        // slots, slots 0 to 2 show and slots 3 to 4 hide.
                        arrLevel[i].SetActive(i < config.smallLevel ? true : false);
                    }
                }
                break;
            }
            case TrucksEffectType.ShouQuan:
            {
                levelUpContent.SetActive(false);
                ShouQuanContent.SetActive(true);
                labelShouquan.text = desc;
                break;
            }
        }
    }

    public void LevelUpShowOver()
    {
        // Invoke looks the method up by name, so renaming DelayLevelUpShowOver would break the
        // delayed hide.
        Invoke("DelayLevelUpShowOver", 0.3f);
    }

    void DelayLevelUpShowOver()
    {
        gameObject.SetActive(false);
    }
}
