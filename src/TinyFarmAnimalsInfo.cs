/* 自己的领地动物管理界面
 * 宠物信息面板
 */
using System.Collections;
using UnityEngine;
using System.Linq;
using CYRINO.Dravalin.ZLocalization;
using System.Collections.Generic;
using RalmeBex;

/// <summary>
/// One animal's info panel. Setup fills the labels from tinyFarmAnimal's data, Update drives a
/// timer bar through GetTime, and the button handlers spend currency and call TinyFarmManager and
/// TinyFarm.
/// </summary>
public class TinyFarmAnimalsInfo : MonoBehaviour
{
    [HideInInspector]
    public TinyFarmAnimals tinyFarmAnimal;

    public UISprite animalSprite;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UISlider expProgressBar;
    public UILabel expProgressLabel;
    public UILabel coinLabel;
    public UILabel expLabel;
    public UILabel priceLabel;
    public UISlider ProgressBar;
    public UILabel ProgressLabel;
    public UILabel moodLabel;
    public UILabel fastGrowLabel;
    public UILabel fastGrowLabel2;
    public GameObject MoodButton;
    public GameObject MateButton;
    public GameObject[] starObject;

    /// <summary>
    /// _duration and _endTime are written only through GetTime inside GetSecondsLeft. Progress and
    /// ProgressStr read them.
    /// </summary>
    [HideInInspector]
    public int _duration;
    [HideInInspector]
    public long _endTime;
    /// <summary>
    /// While this is null, the fields keep their defaults of 0, so Progress reads 1 and
    /// GetSecondsLeft returns -1.
    /// </summary>
    public delegate void GetTimeDelegate(out int duration, out long endTime);
    public GetTimeDelegate GetTime;

    void Start()
    {
        // PlaySound reads tinyFarmAnimal, so Setup must have run before its first 10-second wait
        // ends.
        StartCoroutine("PlaySound");
        // Can narrow input to the mood button during a tutorial step.
        ValidatePick ();
    }
    public IEnumerator PlaySound()
    {
        // The first sound plays after 10 s, then one every 10 s for as long as the coroutine runs.
        yield return new WaitForSeconds(10f);
        while (true)
        {
            // The sound is skipped when the list is empty or when its first entry is empty; only
            // the first entry is tested.
            if(tinyFarmAnimal.tinyFarmAnimalObject.category.sound.Length>0 &&
                tinyFarmAnimal.tinyFarmAnimalObject.category.sound[0] != string.Empty)
            {
                string sound = tinyFarmAnimal.tinyFarmAnimalObject.category.sound[Random.Range(
                    0, tinyFarmAnimal.tinyFarmAnimalObject.category.sound.Length)];
                // The chosen name is appended to a fixed Resources folder, and a clip that fails
                // to load is skipped without playing anything.
                AudioClip sample = Resources.Load("Sounds/TinyFarmSound/"+sound) as AudioClip;
                if (sample != null)
                {
                    NGUITools.PlaySound(sample);
                }
            }
            yield return new WaitForSeconds(10f);
        }
    }

    void Update()
    {
        // why we-re querying for SecondsUntil instead of SecondsRemaining?
        // due to the fact that SecondsRemining was not very accurate.
        GetSecondsLeft();

        // GetSecondsLeft above refreshes _duration and _endTime each frame. After the end time
        // passes, Progress goes above 1, so the slider value is capped at 1.
        if (ProgressBar != null)
        {
            ProgressBar.sliderValue = Progress < 1 ? Progress : 1;
        }
        if (ProgressLabel != null)
        {
            ProgressLabel.text = ProgressStr;
        }
    }

    public void Setup(TinyFarmAnimals animals)
    {
        tinyFarmAnimal = animals;
        if (animalSprite != null)
        {
            //加载atlas
            Bundle bundle = BundleDataManager.getBundleById(tinyFarmAnimal.tinyFarmAnimalObject.category.atlas);
            if (bundle != null)
            {
                // The atlas id is a path, and its last segment must equal a loaded atlas's name;
                // for example, a/b/Cow matches an atlas named Cow. With no match, animalSprite
                // keeps its previous atlas.
                string[] path = tinyFarmAnimal.tinyFarmAnimalObject.category.atlas.Split('/');
                string name = path[path.Length - 1];
                foreach (UIAtlas atlas in SVUIManager.Instance.Atlases)
                {
                    if (name.Equals(atlas.name))
                    {
                        animalSprite.atlas = atlas;
                        break;
                    }
                }
            }
            else
            {
                // With no bundle, the same string is used as a Resources path.
                UIAtlas atlas = Resources.Load<UIAtlas>(tinyFarmAnimal.tinyFarmAnimalObject.category.atlas);
                if (atlas != null)
                {
                    animalSprite.atlas = atlas;
                }
            }
            // The fixed sprite name and animation prefix are applied only when some atlas is set,
            // and the preview animates at 5 frames per second.
            if (animalSprite.atlas != null)
            {
                animalSprite.spriteName = "zxxz01";
                animalSprite.MakePixelPerfect();

                UISpriteAnimation ani = animalSprite.GetComponent<UISpriteAnimation>();
                ani.namePrefix = "zxdj1_";
                ani.framesPerSecond = 5;
            }
        }
        if (nameLabel != null)
        {
            nameLabel.text = tinyFarmAnimal.tinyFarmAnimalObject.category.name;
        }
        if (levelLabel != null)
        {
            levelLabel.text = tinyFarmAnimal.tinyFarmAnimalObject.level + "岁";
        }
        if (priceLabel != null)
        {
            priceLabel.text = "出售:" + tinyFarmAnimal.tinyFarmAnimalObject.SaleCoin + "金币";
        }
        if (moodLabel != null)
        {
            moodLabel.text = tinyFarmAnimal.tinyFarmAnimalObject.moodNum + "/" + tinyFarmAnimal.tinyFarmAnimalObject.category.moodNeed;
        }
        if (coinLabel != null)
        {
            coinLabel.text = "+" + tinyFarmAnimal.tinyFarmAnimalObject.GrowCoin;
        }
        if (expLabel != null)
        {
            expLabel.text = "+" + tinyFarmAnimal.tinyFarmAnimalObject.GrowExp;
        }
        if (expProgressBar != null)
        {
            expProgressBar.sliderValue = tinyFarmAnimal.tinyFarmAnimalObject.expProgress;
        }
        if (expProgressLabel != null)
        {
            expProgressLabel.text = tinyFarmAnimal.tinyFarmAnimalObject.expString;
        }
        //爱心可以增加
        if ( MoodButton != null)
        {
            // Exactly one of the mood and mate buttons is shown: mood while the mood is not full,
            // mate once it is.
            MoodButton.SetActive(!tinyFarmAnimal.tinyFarmAnimalObject.isMoodFull());
        }
        //可以交配
        if ( MateButton != null)
        {
            MateButton.SetActive(tinyFarmAnimal.tinyFarmAnimalObject.isMoodFull());
        }
        for (int i = 0; i < starObject.Length; i++)
        {
            // The number of lit stars is id % 3 + 1; for example, id 7 gives 7 % 3 = 1, which
            // lights stars 0 and 1.
            starObject[i].SetActive(i <= tinyFarmAnimal.tinyFarmAnimalObject.category.id % 3);
        }
        if (fastGrowLabel != null)
        {
            fastGrowLabel.text = tinyFarmAnimal.tinyFarmAnimalObject.fastGrowCost.ToString();
        }
        if (fastGrowLabel2 != null)
        {
            fastGrowLabel2.text = tinyFarmAnimal.tinyFarmAnimalObject.fastGrowCost.ToString();
        }
    }

    void OnCloseClick()
    {
        // Several handlers call this after other work. The guard skips the close once the panel is
        // inactive.
        if(gameObject.activeSelf)
        {
            SVUIManager.Instance.CloseDialog(gameObject);
        }
    }

    public void OnFastGrowButtonClick()
    {
        // The cost is stored in the shared TinyFarmManager.fastGrowPrice before the check.
        // OnMood2ButtonClick's unbred-partner prompt displays that shared value.
        TinyFarmManager.fastGrowPrice = tinyFarmAnimal.tinyFarmAnimalObject.fastGrowCost;
        // On a shortfall, only the premium-currency notice is raised. The animal grows and the
        // panel closes only after a successful deduction.
        if (InventoryHelper.Currency.GetCount("key") >= TinyFarmManager.fastGrowPrice)
        {
            InventoryHelper.DeductRequirements(
                    new Dictionary<string, int>() { { "key", TinyFarmManager.fastGrowPrice } },
                    InventoryHelper.Currency,
                    "FastGrowAnimals");
        }
        else
        {
            SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo",
                    "FastGrowAnimals",
                    TinyFarmManager.fastGrowPrice);
            return;
        }
        tinyFarmAnimal.OnHungerGroupClick();
        OnCloseClick();
    }

    void OnSaleButtonClick()
    {
        //询问出售
        SVGenericDialog.Open(
            "出售",
            string.Format("确定要以{0}个金币出售{1}吗？",
                tinyFarmAnimal.tinyFarmAnimalObject.SaleCoin, tinyFarmAnimal.tinyFarmAnimalObject.category.name),
            "是",
            delegate
            {
                OnCloseClick();
                // The panel closes first, and SaleAnimals runs only when the sale progress bar
                // completes.
                tinyFarmAnimal.ShowProgressBar(TinyFarmProgressType.SALE, 
                    delegate 
                    {
                        if(TinyFarmManager.SaleAnimals(tinyFarmAnimal))
                        {
                        }
                    });
                
            }, 
            null);
    }

    void OnMoodButtonClick()
    {
        System.Action MoodAction = delegate
        {
            // The shared mood counter is spent before AddMoodNum is tried, whether or not
            // AddMoodNum returns true.
            TinyFarmManager.TinyFarmMoodNum--;
            //爱心100%
            if (tinyFarmAnimal.AddMoodNum())
            {
                tinyFarmAnimal.ShowProgressBar(TinyFarmProgressType.MOOD,
                                               delegate
                {
                    // This check runs after the bar finishes, and the animal enters mood state
                    // only when moodNum equals moodNeed exactly.
                    if (tinyFarmAnimal.tinyFarmAnimalObject.moodNum == tinyFarmAnimal.tinyFarmAnimalObject.category.moodNeed)
                    {
                        tinyFarmAnimal.SwitchState(TinyFarmAnimalsState.mood);
                    }
                    // Family task 11 is submitted once per finished bar, and only when it is among
                    // today's tasks and numPersubmit is above zero.
                    int idTask = 11;
                    if (FamilyDataManager.instance.GetTasksToday().ContainsKey(idTask))
                    {
                        FamilyTask mParameters = FamilyDataManager.instance.GetTaskById(idTask);
                        int num = mParameters.numPersubmit;
                        if (mParameters.numPersubmit > 0)
                        {
                            FamilyNetTip.Open();
                            FamilyHelper.SendWithoutCallback(NetProtocols.FAMILY_TASK_SUBMIT, "i", idTask);
                        }
                    }
                });
                OnCloseClick();
            }
            // The label is refreshed even when AddMoodNum returned false and no bar was shown.
            if (moodLabel != null)
            {
                moodLabel.text = tinyFarmAnimal.tinyFarmAnimalObject.moodNum + "/" + tinyFarmAnimal.tinyFarmAnimalObject.category.moodNeed;
            }
        };

        // With no counter left, buying one for 10 of the key currency increments the counter and
        // then runs MoodAction, which spends it at once, so the counter's net change is zero.
        if (TinyFarmManager.TinyFarmMoodNum > 0)
        {
            MoodAction();
        }
        else
        {
            //爱心不足，询问购买
            SVGenericDialog.Open(
                "提示",
                "爱心不足，是否花费10现金增加1个爱心?",
                "购买",
                delegate
                {
                    int price = 10;
                    //钱足够
                    if (InventoryHelper.Currency.GetCount("key") >= price )
                    {
                        //扣除
                        InventoryHelper.DeductRequirements(
                                new Dictionary<string, int>() { { "key", price } },
                                InventoryHelper.Currency,
                                "FastMateAnimals");
                    }
                    else
                    {
                        SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo",
                                "FastGrowAnimals",
                                price);
                        return;
                    }
                    TinyFarmManager.TinyFarmMoodNum++;
                    MoodAction();
                },
                null);
        }
    }

    void OnMood2ButtonClick()
    {
        // A young animal cannot breed, so the only offer is paid fast growth through
        // OnFastGrowButtonClick.
        if (tinyFarmAnimal.tinyFarmAnimalObject.isLittleAnimal)
        {
            //未成熟的宠物，需要询问快速成熟
            SVGenericDialog.Open(
                "提示",
                string.Format("你的小动物还没长大呢！是否花费{0}现金快速成长?", 
                    tinyFarmAnimal.tinyFarmAnimalObject.fastGrowCost),
                "购买",
                delegate
                {
                    OnFastGrowButtonClick();
                },
                null);

        }
        else
        {
            // The partner found here decides the path. A grown partner with full mood mates now,
            // and a grown partner without full mood gets a 20-cost offer. A young partner gets a
            // fast-growth offer, and with no partner a new animal of a buyable category is
            // offered.
            TinyFarmAnimalObject obj = TinyFarmManager.GetCanMateAnimalByCategory(tinyFarmAnimal.tinyFarmAnimalObject);     
            if (obj != null && obj.isMoodFull() && !obj.isLittleAnimal)
            {
                //宠物上限判断
                if(TinyFarmManager.GetAnimalsNum() >= TinyFarmManager.animalsMaxNum)
                {
                    // At the animal cap, paying only raises animalsMaxNum by one. Mating does not
                    // start in this click.
                    SVGenericDialog.Open(
                "提示",
                string.Format("宠物已经到达上限，是否花费{0}现金增加1个宠物上限?",TinyFarmManager.addAnimalsNumLimitePrice),
                "购买",
                delegate
                {
                            //钱足够
                            if (InventoryHelper.Currency.GetCount("key") >= TinyFarmManager.addAnimalsNumLimitePrice)
                            {
                                //扣除
                                InventoryHelper.DeductRequirements(
                                        new Dictionary<string, int>() { { "key", TinyFarmManager.addAnimalsNumLimitePrice } },
                                        InventoryHelper.Currency,
                                        "FastMateAnimals");
                            }
                            else
                            {
                                SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo",
                                        "FastGrowAnimals",
                                        TinyFarmManager.addAnimalsNumLimitePrice);
                                return;
                            }
                            // Reached only after a successful deduction, because the shortfall
                            // branch returns first.
                            TinyFarmManager.animalsMaxNum++;
            },
                null);
                }
                else
                {
                    AnimalFastMate(obj);
                    OnCloseClick();
                }
            }
            else if (obj!=null && !obj.isLittleAnimal)
            {
                SVGenericDialog.Open(
                    "提示",
                    "是否花费20现金完成培养?",
                     "购买",
                    delegate
                    {
                        //宠物上限判断
                        if (TinyFarmManager.GetAnimalsNum() >= TinyFarmManager.animalsMaxNum)
                        {
                            // This cap check runs before the 20 is charged. At the cap, paying
                            // raises the limit and ends the flow without charging the 20 or
                            // mating.
                            SVGenericDialog.Open(
                        "提示",
                        string.Format("宠物已经到达上限，是否花费{0}现金增加1个宠物上限?", TinyFarmManager.addAnimalsNumLimitePrice),
                        "购买",
                        delegate
                        {
                            //钱足够
                            if (InventoryHelper.Currency.GetCount("key") >= TinyFarmManager.addAnimalsNumLimitePrice)
                            {
                                //扣除
                                InventoryHelper.DeductRequirements(
                                        new Dictionary<string, int>() { { "key", TinyFarmManager.addAnimalsNumLimitePrice } },
                                        InventoryHelper.Currency,
                                        "FastMateAnimals");

                                TinyFarmManager.animalsMaxNum++;
                            }
                            else
                            {
                                SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo",
                                        "FastGrowAnimals",
                                        TinyFarmManager.addAnimalsNumLimitePrice);
                                return;
                                }
                            },
                        null);

                            }
                        else
                        {
                            // Below the cap, 20 is charged and mating starts at once, even though
                            // the partner's mood is not full.
                            int pricec = 20;
                            //扣钱
                            if (InventoryHelper.Currency.GetCount("key") >= pricec)
                            {
                                //扣除
                                InventoryHelper.DeductRequirements(
                                        new Dictionary<string, int>() { { "key", pricec } },
                                        InventoryHelper.Currency,
                                        "FastMateAnimals");
                            }
                            else
                            {
                                SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo",
                                        "FastGrowAnimals",
                                        pricec);
                                return;
                            }
                            AnimalFastMate(obj);
                            OnCloseClick();
                        }
                    }, 
                    null);
            }
            else if(obj != null)
            {
                SVGenericDialog.Open(
                    "提示",
                    string.Format("可培养的宠物还没有长大，是否花费{0}现金快速成长？", TinyFarmManager.fastGrowPrice),
                    "购买",
                    delegate
                    {
                        // The partner is grown here, not this animal, and then the panel closes.
                        TinyFarmManager.FastGrowUpAnimalByID(obj);
                        SVUIManager.Instance.CloseDialog(gameObject);
                    },
                    null);
            }
            else
            {
                // buyPrice.key names the currency to spend. The prompt calls the key currency 现金
                // and any other currency 金币.
                TinyFarmAnimalsCategory animalCategory = TinyFarmManager.GetBuyableAnimalByCategory(tinyFarmAnimal.tinyFarmAnimalObject.category);
                //需要快速购买 
                SVGenericDialog.Open(
                    "提示",
                    string.Format("没有可培养的动物，是否花费{0}{1}快速购买?", 
                    animalCategory.buyPrice.amount,
                    animalCategory.buyPrice.key.Equals("key") ? "现金" : "金币"),
                    "购买",
                    delegate
                    {
                        int price = animalCategory.buyPrice.amount;
                        string key = animalCategory.buyPrice.key;
                        //钱足够
                        if (InventoryHelper.Currency.GetCount(key) >= price)
                        {
                            //扣除
                            InventoryHelper.DeductRequirements(
                                    new Dictionary<string, int>() { { key, price } },
                                    InventoryHelper.Currency,
                                    "FastMateAnimals");

                        }
                        else
                        {
                            // When coins are short, GetRemainingItemsCost prices the missing part
                            // in the key currency and a buy-through dialog offers it. For any
                            // other currency only the premium notice is raised.
                            if (key.Equals("coin"))
                            {
                                //要现金 计算消耗的现金
                                Dictionary<string, int> result = new Dictionary<string, int>();
                                result.Add(key, price);
                                string title = string.Empty;
                                string description = "你没有足够金币购买" + animalCategory.name;
                                int cost = InventoryHelper.GetRemainingItemsCost(result, InventoryHelper.Currency);
                                BuyThroughDialog.Open(
                                    title,
                                    description,
                                    "购买",
                                    cost.ToString(),
                                    delegate
                                    {
                                        if (InventoryHelper.Currency.GetCount("key") >= cost)
                                        {
                                            // Deducts the computed key cost together with every
                                            // coin held at this moment; for example, with 30 coins
                                            // owned, all 30 are taken.
                                            InventoryHelper.DeductRequirements(
                                                new Dictionary<string, int>() { 
                                                    { "key", cost }, {"coin",InventoryHelper.Currency.GetCount("coin")} },
                                                InventoryHelper.Currency,
                                                "FastMateAnimals");

                                            // Integer Random.Range gives each axis a value from
                                            // -120 to 119.
                                            GameObject boughtAnimal = TinyFarm.Instance.BuyAnimals(animalCategory.id,
                                              new Vector3(Random.Range(-120, 120),
                                              Random.Range(-120, 120),
                                              0));
                                            TinyFarmManager.ShowBouncyArrow(boughtAnimal);
                                            SVUIManager.Instance.CloseDialog(gameObject);
                                        }
                                        else
                                        {
                                            SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo",
                                                "FastGrowAnimals",
                                                cost);
                                            return;
                                        }
                                    },
                                    delegate
                                    {
                                    },
                                    null,
                                    tinyFarmAnimal.tinyFarmAnimalObject.category
                                    );
                                // Returns so the direct purchase below does not also run; the
                                // purchase then happens inside the dialog callback.
                                return;
                            }
                            else
                            {
                                SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo",
                                        "FastGrowAnimals",
                                        price);
                                return;
                            }
                        }

                        // Reached only after the category's own price was deducted.
                        GameObject animal = TinyFarm.Instance.BuyAnimals(animalCategory.id,
                            new Vector3(Random.Range(-120, 120),
                            Random.Range(-120, 120),
                            0));
                        TinyFarmManager.ShowBouncyArrow(animal);
                        SVUIManager.Instance.CloseDialog(gameObject);
                    }, 
                    null);
            }
        }
    }

    void OnShowButtonClick()
    {
        // Starts TinyFarmManager's Show coroutine by name and passes the message text as its
        // argument.
        TinyFarmManager.Instance.StartCoroutine("Show", "我培养出了" + tinyFarmAnimal.tinyFarmAnimalObject.category.name);
    }

    //快速交配
    public void AnimalFastMate(TinyFarmAnimalObject obj)
    {
        // Both animals are moved to the local origin, and the child is later spawned at that same
        // point.
        tinyFarmAnimal.transform.localPosition = new Vector3(0, 0, 0);
        TinyFarmAnimals another = TinyFarm.Instance.GetTinyFarmAnimalsByObj(obj);
        another.transform.localPosition = new Vector3(0, 0, 0);
        // A negative id means the pair has no breeding entry, and in that case only a log line is
        // written.
        int id = TinyFarmManager.GetTinyFarmAnimalsChildId(tinyFarmAnimal.tinyFarmAnimalObject.category.id, another.tinyFarmAnimalObject.category.id);
        if (id >= 0)
        {
            TinyFarm.Instance.ShowMoodEffect(tinyFarmAnimal.transform.localPosition);
            // The child is created hidden and kept in the static TinyFarm.newAnimal, and
            // ShowSuccessDialog is invoked on TinyFarm 2.5 s later.
            TinyFarm.newAnimal = TinyFarm.Instance.BuyAnimals(id,
                tinyFarmAnimal.transform.localPosition);
            TinyFarm.newAnimal.SetActive(false);
            // Both parents restart with zero mood in the idle state.
            tinyFarmAnimal.tinyFarmAnimalObject.moodNum = 0;
            tinyFarmAnimal.SwitchState(TinyFarmAnimalsState.idle);
            another.tinyFarmAnimalObject.moodNum = 0;
            another.SwitchState(TinyFarmAnimalsState.idle);
            TinyFarm.Instance.Invoke("ShowSuccessDialog", 2.5f);
            // The screen fades to white, and the completion callback starts the reverse fade.
            CameraFade.StartAlphaFade(Color.white, false, 1.0f, 1.5f, delegate()
            {
                CameraFade.StartAlphaFade(Color.white, true, 1.0f, 0.5f);
            }); 
        }
        else
        {
            LtLog.Info(string.Format("宠物培养表找不到对应的id1={0},id2={1}", tinyFarmAnimal.tinyFarmAnimalObject.category.id,another.tinyFarmAnimalObject.category.id));
        }
    }

    /// <summary>
    /// Refreshes the timer fields from GetTime and returns the whole seconds left, never below 0. A
    /// return of -1 means no supplier is set.
    /// </summary>
    public int GetSecondsLeft()
    {
        if (GetTime != null)
        {
            GetTime(out _duration, out _endTime);
            return Mathf.Max(0, (int)SVTime.SecondsUntil(_endTime));
        }

        return -1;
    }

    public float Progress
    {
        get
        {
            float secondsRemaining = SVTime.SecondsUntil(_endTime);
            // A 60 s duration with 15 s left gives (60 − 15) / 60 = 0.75. A zero or negative
            // duration reads as complete, 1.
            return _duration <= 0 ? 1 : (_duration - secondsRemaining) / _duration;
        }
    }

    public string ProgressStr
    {
        get
        {
            float secondsRemaining = SVTime.SecondsUntil(_endTime);
            // An expired timer is clamped so it shows zero instead of a negative time.
            if (secondsRemaining < 0)
            {
                secondsRemaining = 0;
            }

            return LocaleFormatter.formatDuration((int)secondsRemaining, true, true);
        }
    }

    void EnableColliderPick()
    {
        // Needs an SVDialog on this object, and colliders are gathered including those on inactive
        // children.
        var colliders = ((SVDialog) transform.GetComponent (typeof(SVDialog))).
            dialogContainer.GetComponentsInChildren<Collider>(true).ToList();
        foreach (var c in colliders) {
            // Matching is by GameObject name, so every collider on an object sharing MoodButton's
            // name stays enabled and all others are turned off.
            if( c.gameObject.name.Equals(MoodButton.name) )
            {
                c.enabled = true;
            }else{
                c.enabled = false;
            }
        }
    }

    /// <summary>
    /// Runs from Start. While the checked tutorial quest is active, input on the panel is narrowed
    /// to the mood button.
    /// </summary>
    private void ValidatePick()
    {
        if (TinyFarm.Instance != null)
        {
            if (TinyFarm.Instance._quest != null)
            {
                if (TinyFarm.Instance._quest.id == "QST_FTUE_Rangeland_03")
                {
                    if (TinyFarm.Instance._quest.runtimeState == ProtoQuestState.PQS_ACTIVE)
                    {
                        EnableColliderPick();
                    }
                }
            }
        }
    }
}
