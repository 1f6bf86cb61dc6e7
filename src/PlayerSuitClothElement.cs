/*
 * Shows one clothing option in a grid. Setup stores its config, and Start fills the name, number
 * and icon from it. Start also turns on the selected marker when the config id's text appears in
 * the current gender's suit string. A click passes the config to
 * LTCharactor.ChangePlayerSuitCloth.
 */
using UnityEngine;
using PlayerSuitClothHelper;

public class PlayerSuitClothElement : MonoBehaviour
{
    public UISprite icon;
    public GameObject selected;
    public UILabel nameLabel;
    public UILabel numberLabel;

    public PlyerSuitClothConf plyerSuitClothConf;
    public UIForwardEvents forwardEvents;
    public System.Action<PlayerSuitClothElement> suitClickCallback;

    void Start()
    {

        nameLabel.text = plyerSuitClothConf.desc;
        numberLabel.text = plyerSuitClothConf.id.ToString();
        icon.SetSprite(plyerSuitClothConf.iconName);

        string currentSuit = (LTCharactor.Instance.curGender == Gender.Female) ? PlayerSuitClothConfManager.CurrentFemaleSuit : PlayerSuitClothConfManager.CurrentMaleSuit;
        if (currentSuit.Contains(plyerSuitClothConf.id.ToString()))
        {
            selected.SetActive(true);
        }
        else
        {
            selected.SetActive(false);
        }
    }

    /// <summary>
    /// Must run before Start, which reads this config; ReloadSuit calls it right after creating the
    /// element.
    /// </summary>
    public void Setup(PlyerSuitClothConf conf)
    {
        plyerSuitClothConf = conf;
    }

    /// <summary>
    /// Only this marker is turned on here; the others are cleared when
    /// PlayerSuitClothElementOperation re-selects by id on a suit change.
    /// </summary>
    void OnClick()
    {
        LTCharactor.Instance.ChangePlayerSuitCloth(plyerSuitClothConf);
        selected.SetActive(true);
    }
}
