/*
 * Shows this object only while the current praise level lies between lowPriseLevel and
 * upPriseLevel, and lights child sprites one per level reached.
 */
using UnityEngine;


public class MarketPriseLevel : MonoBehaviour {

    [CNName("最低好评等级")]
    public int lowPriseLevel;
    [CNName("最高好评等级")]
    public int upPriseLevel;


	void Start () {
        MarketNotifications.MarketPraise += PriseChange;
        PriseChange(LTComm.Singleton<SuperMarketMgr>.Instance.mPrise);
	}

    void OnDestroy() {
        MarketNotifications.MarketPraise -= PriseChange;
    }

    public void PriseChange(int value) {

        int priseLevel = MarketConfManager.instance.GetPriseLevel(value);

        gameObject.SetActive(priseLevel >= lowPriseLevel && priseLevel <= upPriseLevel);

        UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>(true);
        for (int i = 0; i < sprites.Length; i++) {
            // Child i is shown once the level reaches lowPriseLevel + i. For example, with a low
            // of 3 and a level of 4, children 0 and 1 are shown.
            sprites[i].gameObject.SetActive(priseLevel >= i + lowPriseLevel);
        }
    }

}
