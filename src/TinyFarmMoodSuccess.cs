/*
 * Shows a result dialog for a farm animal. Setup fills a message with the category name, picks an
 * atlas for the animal sprite, lights a number of stars based on the category id and plays a
 * sound. Each of the three button handlers closes the dialog first. They then open the animal's
 * info group, start the manager's "Show" coroutine by name, or, on close, may open the transform
 * dialog. The cancelBuy flag stored by Setup controls that last step; TinyFarmTransform passes
 * false, so its own success dialog does not offer the transform again.
 */
using System;
using UnityEngine;

public class TinyFarmMoodSuccess : MonoBehaviour
{
    private TinyFarmAnimals TinyFarmAnimals;
    private TinyFarmAnimalsCategory tinyFarmAnimalsCategory;

    public GameObject[] starObject;
    public UILabel messageLabel;
    public UISprite animalSprite;

    public SVDialog tinyFarmTransformDialog;
    private bool cancelBuy;

    // Use this for initialization
    void Start()
    {

    }

    public void Setup(TinyFarmAnimals TinyFarmAnimals, bool cancelBuy = true)
    {
        this.TinyFarmAnimals = TinyFarmAnimals;
        tinyFarmAnimalsCategory = TinyFarmAnimals.tinyFarmAnimalObject.category;
        this.cancelBuy = cancelBuy;
        if (messageLabel != null)
        {
            messageLabel.text = string.Format("恭喜你获得了{0}！", tinyFarmAnimalsCategory.name);
        }
        if (animalSprite != null)
        {
            Bundle tinyFarmAnimalsBundle = BundleDataManager.getBundleById(tinyFarmAnimalsCategory.atlas);
            if (tinyFarmAnimalsBundle != null)
            {
                // Only the last path segment is compared with the names of loaded atlases, so an
                // atlas id "a/b/c" matches an atlas named "c". If nothing matches, the sprite
                // keeps its previous atlas.
                var atlasArr = tinyFarmAnimalsCategory.atlas.Split('/');
                var atlasName = atlasArr[atlasArr.Length - 1];
                foreach (var atlas in SVUIManager.Instance.Atlases)
                {
                    if (atlasName.Equals(atlas.name))
                    {
                        animalSprite.atlas = atlas;
                        break;
                    }
                }
            }
            else
            {
                UIAtlas atlasAdult = Resources.Load<UIAtlas>(tinyFarmAnimalsCategory.atlas);
                if (atlasAdult != null)
                {
                    animalSprite.atlas = atlasAdult;
                }
            }
            if (animalSprite.atlas != null)
            {
                animalSprite.spriteName = "zxxz01";
                animalSprite.MakePixelPerfect();
                UISpriteAnimation animation = animalSprite.GetComponent<UISpriteAnimation>();
                animation.namePrefix = "zxdj1_";
                animation.framesPerSecond = 5;
            }
        }
        for (int i = 0; i < starObject.Length; i++)
        {
            // Stars up to index id % 3 are shown. Id 7 gives 7 % 3 = 1, so stars 0 and 1 are
            // active and the rest are hidden.
            starObject[i].SetActive(i <= tinyFarmAnimalsCategory.id % 3);
        }

        TinyFarm.PlaySound("F2M_Level_Up_Fireworks", "Sounds/");
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnFeedButtonClick()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
        TinyFarm.Instance.ShowAnimalsInfoGroup(TinyFarmAnimals);
    }

    void OnShowButtonClick()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
        TinyFarmManager.Instance.StartCoroutine("Show", "我培养出了" + tinyFarmAnimalsCategory.name);
    }

    void OnCloseButtonClick()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
        if (!GameCenter.isClear && cancelBuy)
        {
            SVUIManager.Instance.OpenDialog(tinyFarmTransformDialog).GetComponent<TinyFarmTransform>().Setup(TinyFarmAnimals);
        }
    }

    void OnDestroy()
    {
    }
}
