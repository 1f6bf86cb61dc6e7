/*
 * Turns a cumulative prise total into a level and the progress within that level. Each entry of
 * marketPriseLevels costs its prise on top of the entries before it. The tweenedAmount setter
 * walks the entries to find the last level reached and the first one not yet reached, then fills
 * the level label, the amount label and the slider.
 */
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

public class HudPriseDisplay : SVHudResourceDisplay
{
    public UITexture IconTexture;   // 当前级 图标
    public UILabel LevelLabel;       // 当前最高三级 文字
    public UISlider XpProgressBar;  // 总经验值显示

    public float NotchWidth;
    public GameObject NotchContainer; public GameObject NotchPrefab;

    int _lastLevel;
    int _xpToNextLevel;
    MarketPriseLevelConf nextProtoLevel;

    [SerializeField] private float progressSpeed = 0.05f;

    void Start()
    {
    }

    public override int tweenedAmount
    {
        get
        {
            return Amount;
        }
        set
        {
            Amount = value;

            MarketPriseLevelConf curLevelConf = null;
            nextProtoLevel = null;

            int totalNeedPrise = 0;

            // Example with costs 100, 200 and 300 and Amount 250: after the first entry the
            // running sum is 100, so level one is current. The second entry brings the sum to 300,
            // which is more than 250, so it becomes next and the loop stops.
            foreach (var item in MarketConfManager.instance.marketPriseLevels)
            {
                totalNeedPrise += item.prise;

                if (totalNeedPrise <= Amount)
                {
                    curLevelConf = item;
                }
                else
                {
                    nextProtoLevel = item;
                    break;
                }
            }

            // An amount below the first entry's prise reaches no level, so the labels and slider
            // are left unchanged.
            if (curLevelConf == null)
            {
                return;
            }

            // 等级文字
            if (LevelLabel != null)
            {
                LevelLabel.text = curLevelConf.level.ToString();
            }

            //当前最高等级的经验值
            int curLevelPrise = 0;

            // When every entry is reached and the last level number equals the entry count, Amount
            // is set to the full sum of all costs.
            if (curLevelConf.level == MarketConfManager.instance.marketPriseLevels.Count && nextProtoLevel == null)
            {
                curLevelPrise = curLevelConf.prise;
                Amount = totalNeedPrise;
            }
            else
            {
                // Progress inside the next level: 250 minus (300 minus 200) gives 150. That shows
                // as 150/200 and a slider of 0.75, and leaves 50 in _xpToNextLevel.
                curLevelPrise = Amount - (totalNeedPrise - nextProtoLevel.prise);
            }

            // 土地价格进度显示
            float progress = 0f;

            if (nextProtoLevel != null)
            {
                int _nexPertxPrice = 0;

                if (curLevelConf.level == MarketConfManager.instance.marketPriseLevels.Count && nextProtoLevel == null)
                {
                    _nexPertxPrice = curLevelConf.prise;
                }
                else
                {
                    _nexPertxPrice = nextProtoLevel.prise;
                }

                if (AmountLabel != null)
                {
                    AmountLabel.text = curLevelPrise + "/" + _nexPertxPrice;
                    AmountLabel.gameObject.SetActive(true);
                }

                progress = (float)curLevelPrise / _nexPertxPrice;
                _xpToNextLevel = _nexPertxPrice - curLevelPrise;
            }
            else
            {              //最后一级
                // At the last level, the label shows the market's mPrise minus Amount instead of a
                // fraction.
                if (AmountLabel != null)
                {
                    AmountLabel.text = (LTComm.Singleton<SuperMarketMgr>.Instance.mPrise - Amount).ToString();
                    progress = 1;
                }
            }

            XpProgressBar.sliderValue = progress;

        }
    }

}
