/*
 * Offers to turn a farm animal into another category for a charge. Setup asks getTransformAnimal
 * for the target category, which also sets payId and cost, then writes the prices and shows both
 * animals' sprites and names. OnConfirm installs success and failure callbacks before starting the
 * charge. On success, the same animal object gets the new category, is set up again, and a
 * TinyFarmMoodSuccess dialog opens with cancelBuy false. Setup must run before OnConfirm, because
 * payId and the target come from it.
 */
using UnityEngine;

public class TinyFarmTransform : MonoBehaviour {
    public UISprite fromAnimalSprite;
    public UISprite toAnimalSprite;
    public UILabel fromAnimalLabel;
    public UILabel toAnimalLabel;

    public UILabel oldCostLabel;
    public UILabel oldCostLabel2;
    public UILabel newCostLabel;
    public GameObject TeJiaPanel;

    public UILabel messageLabel;
    /// <summary>
    /// payId and cost are public, but getTransformAnimal overwrites them for every category except
    /// id 44. Values set in the Inspector therefore last only until Setup.
    /// </summary>
    public int payId;
    public int cost;
    public UILabel costLabel;
    TinyFarmAnimalObject tinyFarmAnimalObject;
    TinyFarmAnimalsCategory toTinyFarmAnimalCategory;
    public SVDialog successDialog;

    // Use this for initialization
    void Start () {
	
	}

    /// <summary>
    /// Id 44 is checked first; it closes the dialog and yields null. Otherwise the target is chosen
    /// by id % 3. Remainder 2 maps to category 42 with payId 23 and cost 25, remainder 1 maps to id
    /// + 1 with 22 and 12, and remainder 0 maps to id + 1 with 21 and 6. For example, id 7 gives 7
    /// % 3 = 1, so the target is category 8 at cost 12.
    /// </summary>
    TinyFarmAnimalsCategory getTransformAnimal(TinyFarmAnimalObject obj)
    {
        if (obj.category.id == 44)
        {
            SVUIManager.Instance.CloseDialog(gameObject);
            return null;
        }
        if (obj.category.id % 3 == 2)
        {
            payId = 23;
            cost = 25;
            return TinyFarmManager.GetTinyFarmAnimalsCategoryByID(42);
        }
        if (obj.category.id % 3 == 1)
        {
            payId = 22;
            cost = 12;
            return TinyFarmManager.GetTinyFarmAnimalsCategoryByID(obj.category.id + 1);
        }
        payId = 21;
        cost = 6;
        return TinyFarmManager.GetTinyFarmAnimalsCategoryByID(obj.category.id + 1);
    }

    void UpdateMessage()
    {
        costLabel.text = cost.ToString() + "元";
        messageLabel.text = string.Format("点击立即购买即花费{0}元购买", cost);
        // Both old-price labels show cost plus 10, so a cost of 12 shows 22 beside the current 12.
        oldCostLabel.text = (cost + 10).ToString();
        oldCostLabel2.text = (cost + 10).ToString();
        newCostLabel.text = cost.ToString();
    }

    public void Setup(TinyFarmAnimals animal)
    {
        tinyFarmAnimalObject = animal.tinyFarmAnimalObject;
        toTinyFarmAnimalCategory = getTransformAnimal(tinyFarmAnimalObject);
        // A null target means getTransformAnimal has already closed the dialog, so nothing is
        // filled in.
        if (toTinyFarmAnimalCategory == null)
        {
            return;
        }
        UpdateMessage();

        // Categories whose id % 3 is not 0 and whose category is not 16 take their atlas from a
        // bundle. All others load it with Resources.Load from the atlas path.
        if (tinyFarmAnimalObject.category.id % 3 != 0 && tinyFarmAnimalObject.category.category != 16)
        {
            Bundle tinyFarmAnimalsBundle = BundleDataManager.getBundleById(tinyFarmAnimalObject.category.atlas);
            var atalsArr = tinyFarmAnimalObject.category.atlas.Split('/');
            var atlasName = atalsArr[atalsArr.Length - 1];
            bool isExist = false;
            foreach (var atlas in SVUIManager.Instance.Atlases)
            {
                if (atlasName.Equals(atlas.name))
                {
                    isExist = true;
                    break;
                }
            }
            // If no loaded atlas is named after the path's last segment, the bundle is loaded and
            // the sprite is set only when the load callback runs, which may be after Setup
            // returns.
            if (!isExist)
            {
                System.Action<GameObject> callback = delegate(GameObject go)
                {
                    UIAtlas atlas = go.GetComponent<UIAtlas>();
                    // The loaded atlas is added to SVUIManager's list only once, so later lookups
                    // by name find it there.
                    if (!SVUIManager.Instance.Atlases.Contains(atlas))
                    {
                        SVUIManager.Instance.Atlases.Add(atlas);
                    }
                    fromAnimalSprite.atlas = atlas;
                    fromAnimalSprite.spriteName = "zxxz01";
                    fromAnimalSprite.MakePixelPerfect();
                    UISpriteAnimation animation = fromAnimalSprite.GetComponent<UISpriteAnimation>();
                    animation.namePrefix = "zxxz";
                    animation.framesPerSecond = 5;
                };
                try
                {
                    StartLoader.Instance.LoadAssetFromLocal(tinyFarmAnimalsBundle.assetname,
                        tinyFarmAnimalsBundle.androidbundle,
                        (float process) => { loadprocess(process); },
                        callback, (string errorStr) => { OnLoadassetError(errorStr); });

                }
                catch (System.Exception ex)
                {
                    // An exception thrown while starting the load is only logged, and the sprite
                    // keeps its previous atlas.
                    Debug.Log(ex.Message);
                }
            }
            else
            {
                fromAnimalSprite.atlas = SVUIManager.Instance.GetAtlasForSpriteName("zxxz01", atlasName);
                fromAnimalSprite.spriteName = "zxxz01";
                fromAnimalSprite.MakePixelPerfect();
                UISpriteAnimation animation = fromAnimalSprite.GetComponent<UISpriteAnimation>();
                animation.namePrefix = "zxxz";
                animation.framesPerSecond = 5;
            }
        }
        else
        {
            fromAnimalSprite.atlas = Resources.Load<UIAtlas>(tinyFarmAnimalObject.category.atlas);
            fromAnimalSprite.spriteName = "zxxz01";
            fromAnimalSprite.MakePixelPerfect();
            UISpriteAnimation animation = fromAnimalSprite.GetComponent<UISpriteAnimation>();
            animation.namePrefix = "zxxz";
            animation.framesPerSecond = 5;
        }

        // The target sprite follows the same atlas rules as the source sprite above.
        if (toTinyFarmAnimalCategory.id % 3 != 0 && toTinyFarmAnimalCategory.category != 16)
        {
            Bundle tinyFarmAnimalsBundle = BundleDataManager.getBundleById(toTinyFarmAnimalCategory.atlas);
            var atalsArr = toTinyFarmAnimalCategory.atlas.Split('/');
            var atlasName = atalsArr[atalsArr.Length - 1];
            bool isExist = false;
            foreach (var atlas in SVUIManager.Instance.Atlases)
            {
                if (atlasName.Equals(atlas.name))
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                System.Action<GameObject> callback = delegate (GameObject go)
                {
                    UIAtlas atlas = go.GetComponent<UIAtlas>();
                    if (!SVUIManager.Instance.Atlases.Contains(atlas))
                    {
                        SVUIManager.Instance.Atlases.Add(atlas);
                    }
                    toAnimalSprite.atlas = atlas;
                    toAnimalSprite.spriteName = "zxxz01";
                    toAnimalSprite.MakePixelPerfect();
                    UISpriteAnimation animation = toAnimalSprite.GetComponent<UISpriteAnimation>();
                    animation.namePrefix = "zxxz";
                    animation.framesPerSecond = 5;
                };
                try
                {
                    StartLoader.Instance.LoadAssetFromLocal(tinyFarmAnimalsBundle.assetname,
                        tinyFarmAnimalsBundle.androidbundle,
                        (float process) => { loadprocess(process); },
                        callback, (string errorStr) => { OnLoadassetError(errorStr); });

                }
                catch (System.Exception ex)
                {
                    Debug.Log(ex.Message);
                }
            }
            else
            {
                toAnimalSprite.atlas = SVUIManager.Instance.GetAtlasForSpriteName("zxxz01", atlasName);
                toAnimalSprite.spriteName = "zxxz01";
                toAnimalSprite.MakePixelPerfect();
                UISpriteAnimation animation = toAnimalSprite.GetComponent<UISpriteAnimation>();
                animation.namePrefix = "zxxz";
                animation.framesPerSecond = 5;
            }
        }
        else
        {
            toAnimalSprite.atlas = Resources.Load<UIAtlas>(toTinyFarmAnimalCategory.atlas);
            toAnimalSprite.spriteName = "zxxz01";
            toAnimalSprite.MakePixelPerfect();
            UISpriteAnimation animation = toAnimalSprite.GetComponent<UISpriteAnimation>();
            animation.namePrefix = "zxxz";
            animation.framesPerSecond = 5;
        }

        fromAnimalLabel.text = tinyFarmAnimalObject.category.name;
        toAnimalLabel.text = toTinyFarmAnimalCategory.name;
    }

    // Update is called once per frame
    void Update () {
	
	}
    void OnConfirm()
    {
        // The payment callbacks are static slots assigned before doCharge, so they replace
        // whatever was assigned there earlier.
        PaymentUnityManager.PaymentCallback = () =>
        {
            SVUIManager.Instance.CloseDialog(gameObject);
            // The category is replaced on the existing animal object, which is then used to find
            // and rebuild its scene animal.
            tinyFarmAnimalObject.category = toTinyFarmAnimalCategory;
            TinyFarmAnimals anim = TinyFarm.Instance.GetTinyFarmAnimalsByObj(tinyFarmAnimalObject);
            anim.Setup(TinyFarm.Instance, tinyFarmAnimalObject);
            TinyFarmMoodSuccess tinyFarmMoodSuccess = SVUIManager.Instance.OpenDialog(successDialog).GetComponent<TinyFarmMoodSuccess>();
            // Passing false stops the success dialog's close button from reopening this transform
            // dialog.
            tinyFarmMoodSuccess.Setup(anim, false);
        };
        PaymentUnityManager.FailCallback = () =>
        {
            SVUIManager.Instance.CloseDialog(gameObject);
        };

        // The page id comes from a LogPage component that must be on this GameObject.
        PaymentSDK.getInstance.doCharge(payId, GetComponent<LogPage>().pageId);

    }

    void OnCancel()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
    }
    void loadprocess(float process)
    {
    }
    void loadcompelete(GameObject go)
    {
    }
    void OnLoadassetError(string errorStr)
    {
    }

}
