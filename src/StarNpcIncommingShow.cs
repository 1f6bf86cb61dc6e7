/*
 * Fills a star NPC arrival popup: head icons, names, name icons (set but left hidden), a goods
 * item, and two localised description lines. Only the types child that matches targetType is then
 * shown. LevelUpShowOver hides the popup after 0.3 s.
 */
using UnityEngine;


public class StarNpcIncommingShow : MonoBehaviour
{
    public UILabel Description;
    public UILabel lblDescUnlockStar;
    public UILabel lblDescBuySuccess;
    public UISprite[] headIcon;
    public UILabel[] nameText;
    public UISprite[] nameIcon;

    public UISprite itemIcon;
    public UILabel itemText;
    public GameObject[] types;

    public void Setup(global::MarketStarNpcConf npcConfig, int targetType, MarketGoodConf good = null)
    {
        foreach (UISprite a in headIcon)
        {
            a.atlas = SVUIManager.Instance.GetAtlasForSpriteName(npcConfig.headIcon);
            a.SetSprite(npcConfig.headIcon);
        }

        foreach (UILabel t in nameText)
        {
            t.text = npcConfig.name;
        }

        foreach (UISprite sp in nameIcon)
        {
            // Null entries in nameIcon are tolerated; headIcon and nameText are not checked.
            if (sp != null)
            {
                sp.atlas = SVUIManager.Instance.GetAtlasForSpriteName(npcConfig.nameIcon);
                sp.SetSprite(npcConfig.nameIcon);
                sp.gameObject.SetActive(false);
            }
        }

        
        // With no good passed in, the star's preferred good is shown.
        if (good == null)
        {
            good = npcConfig.preferecesItemGood;
        }

        itemText.text = good.NameForCureentLanguage();
        itemIcon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(good.IconForCurrentLanguage());
        itemIcon.SetSprite(good.IconForCurrentLanguage());

        lblDescBuySuccess.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("StarBuySuccess"), npcConfig.name, good.NameForCureentLanguage());
        string name = npcConfig.name;
        // For Japanese and Korean, the "starIn" line is formatted with an empty name.
        if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese || GameCenter.Instance.GameLanguage == SystemLanguage.Korean)
        {
            name = string.Empty;
        }
        lblDescUnlockStar.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("starIn"), name);


        // A targetType outside the array's range leaves every type hidden.
        for (int i = 0; i < types.Length; ++i)
        {
            types[i].SetActive(i == targetType);
        }
    }

    public void LevelUpShowOver()
    {
        // Hiding waits 0.3 s through Invoke on the method name.
        Invoke("DelayLevelUpShowOver", 0.3f);
    }

    void DelayLevelUpShowOver()
    {
        gameObject.SetActive(false);
    }

    public void OnDisable()
    {
        gameObject.SetActive(false);
    }

}
