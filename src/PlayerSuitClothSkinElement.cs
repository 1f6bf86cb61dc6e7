/*
 * Shows one color or skin option. Setup stores its config, and Start fills the labels and icon and
 * marks it selected when the id's text appears in the current gender's suit string. A click passes
 * the config to LTCharactor.ChangePlayerSuitCloth.
 */
using UnityEngine;
using PlayerSuitClothHelper;

public class PlayerSuitClothSkinElement : MonoBehaviour
{
    public UISprite icon;
    public GameObject selected;
    public UILabel nameLabel;
    public UILabel numberLabel;

    public PlyerSuitClothConf plyerSuitClothSkinConf;
    public UIForwardEvents forwardEvents;
    public System.Action<PlayerSuitClothSkinElement> skinClickCallback;

    void Start()
    {

        nameLabel.text = plyerSuitClothSkinConf.desc;
        numberLabel.text = plyerSuitClothSkinConf.id.ToString();
        icon.SetSprite(plyerSuitClothSkinConf.iconName);

        string currentSuit = (LTCharactor.Instance.curGender == Gender.Female) ? PlayerSuitClothConfManager.CurrentFemaleSuit : PlayerSuitClothConfManager.CurrentMaleSuit;
        if (currentSuit.Contains(plyerSuitClothSkinConf.id.ToString()))
        {
            selected.SetActive(true);
        }
        else
        {
            selected.SetActive(false);
        }
    }

    /// <summary>
    /// Only this marker is turned on; the other skin entries are cleared when the panel re-selects
    /// by id on a suit change.
    /// </summary>
    void OnClick()
    {
        LTCharactor.Instance.ChangePlayerSuitCloth(plyerSuitClothSkinConf);
        selected.SetActive(true);

    }

    /// <summary>
    /// Must run before Start, which reads this config.
    /// </summary>
    internal void Setup(PlyerSuitClothConf conf)
    {
        plyerSuitClothSkinConf = conf;
    }
}
