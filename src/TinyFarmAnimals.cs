/*
 * Runs one farm animal in the tiny farm scene: it picks the animal's starting state and sprite
 * atlas, shows the matching indicator, and turns taps, drags and releases into feeding, opening an
 * egg, info panels or pairing two animals. Setup must run before the animal is used, since it
 * stores the parent farm and the animal data that every other method reads. The state field drives
 * the flow: SwitchState shows the indicator group for it, Update moves idle to hunger when growth
 * completes, Feed returns to idle or mood, and OnPress routes a release by state. Wheat counts
 * reach the feed label through the resource-changed event, which is subscribed in Start and
 * removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using RalmeBex;
using System.Collections.Generic;
using System;

public class TinyFarmAnimals : MonoBehaviour
{
    /// <summary>
    /// Animal data shared with the farm: progress, mood, level, rewards and category all come from
    /// here, so it must be set by Setup before Start or Update read it.
    /// </summary>
    public TinyFarmAnimalObject tinyFarmAnimalObject;
    /// <summary>
    /// Owning farm, assigned only in Setup; a release in idle or mood state calls its info and mood
    /// panels.
    /// </summary>
    private TinyFarm parent;

    public UISprite sprite;
    public GameObject AnimalGroup;
    public GameObject BodyGroup;
    public GameObject ShadowGroup;
    public Transform[] ShadowParent;
    public GameObject ShadowSprite;
    public GameObject hungerGroup;
    public UILabel feedLabel;
    public GameObject MoodGroup;
    public GameObject randomGroup;
    public GameObject HitGroup;
    public GameObject tinyFarmProgressObj;
    /// <summary>
    /// Current state; write it through SwitchState so the indicator groups stay in step with it.
    /// </summary>
    public TinyFarmAnimalsState state;

    [HideInInspector]
    public Vector3 oldSize = new Vector3(80f, 80f, 0);
    [HideInInspector]
    public bool isDraged = false;
    LayerMask layer;
    #region Mono Func

    void Start ()
    {
        // Bit mask for the UI layer used by the release raycast; if the UI layer index were 5 the
        // mask would be 1 << 5 = 32.
        layer = 1 << LayerMask.NameToLayer ("UI");
        // Label reads current wheat over the wheat one feeding needs, for example 3/5, and is
        // hidden when the animal needs none.
        feedLabel.text = InventoryHelper.Currency.GetCount("Wheat_01") + "/" + tinyFarmAnimalObject.GrowNeed;
        feedLabel.gameObject.SetActive(tinyFarmAnimalObject.GrowNeed != 0);
        // Keeps the label current; OnDestroy removes this handler so the event does not call into
        // a destroyed object.
        SVEngineNotifications.ResourceChanged += ResourceChangedCallback;
        // Started by name, so StopCoroutine with the same string can end it.
        StartCoroutine("ShowRandomGroup");
    }

    void OnDestroy()
    {
        SVEngineNotifications.ResourceChanged -= ResourceChangedCallback;
    }

    void Update()
    {
        // During the three rangeland guide quests the automatic idle-to-hunger change is skipped,
        // so the guide steps set in Setup keep control of the state.
        if (TinyFarm.Instance != null && TinyFarm.Instance._quest != null)
        {
            string quest_id = TinyFarm.Instance._quest.id;
            if (quest_id.Equals("QST_FTUE_Rangeland_02") || quest_id.Equals("QST_FTUE_Rangeland_03") || quest_id.Equals("QST_FTUE_Rangeland_04"))
            {
                return;
            }
        }
        switch (state)
        {
            case TinyFarmAnimalsState.idle:
                // Growth at or above 1 means the animal is hungry again; hunger itself has no
                // automatic exit and waits for Feed.
                if(tinyFarmAnimalObject.Progress >= 1)
                {
                    SwitchState(TinyFarmAnimalsState.hunger);
                }
                break;
            case TinyFarmAnimalsState.hunger:
                break;
        }
    }

    IEnumerator ShowRandomGroup()
    {
        while (true)
        {
            // The int overload of Random.Range excludes its maximum, so each wait is 30 to 59
            // whole seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(30,60));
            // Only toggles while idle; SwitchState hides the group on every change, so it never
            // shows in other states.
            if(state == TinyFarmAnimalsState.idle)
            {
                randomGroup.SetActive(!randomGroup.activeSelf);
            }
        }
    }
    #endregion
    
    /// <summary>
    /// Matches the event signature; the arguments are ignored and the label is rebuilt from the
    /// current wheat count.
    /// </summary>
    void ResourceChangedCallback(string inventoryName, string itemName, int amount, int delta, bool allowMaxOverflow = false)
    {
        feedLabel.text = InventoryHelper.Currency.GetCount("Wheat_01") + "/" + tinyFarmAnimalObject.GrowNeed;
        feedLabel.gameObject.SetActive(tinyFarmAnimalObject.GrowNeed != 0);
    }

    public void Setup(TinyFarm parent, TinyFarmAnimalObject tinyFarmAnimalObject)
    {
        this.parent = parent;
        this.tinyFarmAnimalObject = tinyFarmAnimalObject;
        // The category-name check runs first, so such animals start in the hit state whatever
        // their progress or mood.
        if (this.tinyFarmAnimalObject.category.name.Contains("蛋"))
        {
            SwitchState(TinyFarmAnimalsState.hit);
        }
        else if (this.tinyFarmAnimalObject.Progress >= 1)
        {
            SwitchState(TinyFarmAnimalsState.hunger);
        }
        else if (this.tinyFarmAnimalObject.isMoodFull())
        {
            SwitchState(TinyFarmAnimalsState.mood);
        }
        else
        {
            SwitchState(TinyFarmAnimalsState.idle);
        }


        //ftueGuide---2
        if (tinyFarmAnimalObject.id == 1 || tinyFarmAnimalObject.id == 2)
        {
            if (FTUEManager.IsFTUEActive())
            {
                ProtoQuest quest = SVQuestManager.Instance.GetQuest("QST_FTUE_Rangeland_02");
                if (quest.runtimeState != ProtoQuestState.COMPLETED)
                {
                    SwitchState(TinyFarmAnimalsState.hunger);
                    // Level 1 is forced alongside hunger for the feeding step of the guide.
                    tinyFarmAnimalObject.level = 1;
                }
            }
        }

        //ftueGuide---3
        if (tinyFarmAnimalObject.id == 1 || tinyFarmAnimalObject.id == 2)
        {
            if (FTUEManager.IsFTUEActive())
            {
                ProtoQuest quest1 = SVQuestManager.Instance.GetQuest("QST_FTUE_Rangeland_02");
                ProtoQuest quest2 = SVQuestManager.Instance.GetQuest("QST_FTUE_Rangeland_03");
                if (quest1.runtimeState == ProtoQuestState.COMPLETED && quest2.runtimeState != ProtoQuestState.COMPLETED)
                {
                    // Mood is cleared and the animal idles for the third guide step, whatever the
                    // earlier choice was.
                    tinyFarmAnimalObject.moodNum = 0;
                    SwitchState(TinyFarmAnimalsState.idle);
                }
            }
        }

        //ftueGuide---4
        if (tinyFarmAnimalObject.id == 1 || tinyFarmAnimalObject.id == 2)
        {
            if (FTUEManager.IsFTUEActive())
            {
                ProtoQuest quest2 = SVQuestManager.Instance.GetQuest("QST_FTUE_Rangeland_03");
                ProtoQuest quest3 = SVQuestManager.Instance.GetQuest("QST_FTUE_Rangeland_04");
                if (quest2.runtimeState == ProtoQuestState.COMPLETED && quest3.runtimeState != ProtoQuestState.COMPLETED)
                {
                    // Fourth guide step: mood state with one mood point; the collider is doubled
                    // for this step and oldSize holds the size to restore.
                    tinyFarmAnimalObject.moodNum = 1;
                    SwitchState(TinyFarmAnimalsState.mood);
                    oldSize = GetComponent<BoxCollider>().size;
                    GetComponent<BoxCollider>().size = oldSize*2;
                }
            }
        }

        // Categories whose id is not a multiple of 3 and whose category field is not 16 load their
        // atlas from a bundle; for example id 4 (4 % 3 = 1) uses the bundle, id 6 uses
        // Resources.Load.
        if (tinyFarmAnimalObject.category.id % 3 != 0 && tinyFarmAnimalObject.category.category != 16)
        {
            Bundle bundle = BundleDataManager.getBundleById(this.tinyFarmAnimalObject.category.atlas);
            // Only the last path segment is compared with loaded atlas names, so a path "x/y/z"
            // matches an atlas named "z".
            string[] atlasstr = this.tinyFarmAnimalObject.category.atlas.Split('/');
            string atlaslast = atlasstr[atlasstr.Length - 1];
            bool isContains = false;
            foreach (UIAtlas index in SVUIManager.Instance.Atlases)
            {
                if (atlaslast.Equals(index.name))
                {
                    isContains = true;
                    break;
                }
            }
            if (isContains == false)
            {
                // Runs once the bundle has loaded; until then the sprite keeps its previous atlas,
                // no behaviour component is added and the scale is not updated.
                Action<GameObject> loadCompeleteCallback = (GameObject go) =>
                {
                    UIAtlas atlasobj = go.GetComponent<UIAtlas>();
                    // The contains check stops a second load of the same atlas from adding a
                    // duplicate entry.
                    if (SVUIManager.Instance.Atlases.Contains(atlasobj) == false)
                    {
                        SVUIManager.Instance.Atlases.Add(atlasobj);
                    }
                    sprite.atlas = atlasobj;
                    // All three atlas paths use the same frame naming: frame "zxxz01" first, then
                    // the animation cycles "zxxz" frames at 5 per second.
                    sprite.spriteName = "zxxz01";
                    sprite.MakePixelPerfect();

                    UISpriteAnimation anim = sprite.GetComponent<UISpriteAnimation>();
                    anim.namePrefix = "zxxz";
                    anim.framesPerSecond = 5;
                    // The behaviour component is added only after the atlas is set, in each of the
                    // three branches.
                    TinyFarmAnimalsBehaivor b = base.gameObject.AddComponent<TinyFarmAnimalsBehaivor>();
                    b.Setup(this);
                    UpdateAnimalScale();
                };

                try
                {
                    // An exception thrown while starting the load is only logged; load errors
                    // reported later go to OnLoadassetError.
                    StartLoader.Instance.LoadAssetFromLocal(bundle.assetname, bundle.androidbundle, loadprocess, loadCompeleteCallback, OnLoadassetError);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }
            else
            {
                // The atlas is already registered, so the frame is looked up by name in it and no
                // load is needed.
                sprite.atlas = SVUIManager.Instance.GetAtlasForSpriteName("zxxz01", atlaslast);
                sprite.spriteName = "zxxz01";
                sprite.MakePixelPerfect();
                UISpriteAnimation anim = sprite.GetComponent<UISpriteAnimation>();
                anim.namePrefix = "zxxz";
                anim.framesPerSecond = 5;
                TinyFarmAnimalsBehaivor tinyFarmAnimalsBehaivor = base.gameObject.AddComponent<TinyFarmAnimalsBehaivor>();
                tinyFarmAnimalsBehaivor.Setup(this);
                UpdateAnimalScale();
            }
        }
        else
        {
            // Resources.Load returns null when nothing exists at that path, and the sprite would
            // then have no atlas.
            sprite.atlas = Resources.Load<UIAtlas>(this.tinyFarmAnimalObject.category.atlas);
            sprite.spriteName = "zxxz01";
            sprite.MakePixelPerfect();

            UISpriteAnimation anim = sprite.GetComponent<UISpriteAnimation>();
            anim.namePrefix = "zxxz";
            anim.framesPerSecond = 5;
            TinyFarmAnimalsBehaivor tinyFarmAnimalsBehaivor = base.gameObject.AddComponent<TinyFarmAnimalsBehaivor>();
            tinyFarmAnimalsBehaivor.Setup(this);
            UpdateAnimalScale();
        }
    }


    /// <summary>
    /// Undoes the collider doubling from the fourth guide step by restoring the saved size.
    /// </summary>
    public void ResetAnimBoxCollider()
    {
        GetComponent<BoxCollider>().size = oldSize;
    }

    public void UpdateAnimalScale()
    {
        // Grown animals are drawn 1.2 times larger than little ones; with a category scale of 0.8
        // that gives 0.96 for a grown animal and 0.8 for a little one.
        float targetScale = tinyFarmAnimalObject.isLittleAnimal ? 1f : 1.2f;
        AnimalGroup.transform.localScale = new Vector3( targetScale * tinyFarmAnimalObject.category.scale, targetScale * tinyFarmAnimalObject.category.scale, 1);

        for (int i = 0; i < ShadowGroup.transform.childCount; i++)
        {
            // Each shadow child name must be at least 12 characters, with the category id after
            // that prefix, or Substring throws; only the child whose suffix equals this category
            // id stays active.
            string category_id_str = ShadowGroup.transform.GetChild(i).name.Substring(12);
            ShadowGroup.transform.GetChild(i).gameObject.SetActive(category_id_str.Equals(tinyFarmAnimalObject.category.id.ToString()));
        }
        // Indicators sit above the sprite using its local y scale as height, hunger 40 units up
        // and mood 20.
        hungerGroup.transform.localPosition = new Vector3(0, sprite.transform.localScale.y+40, -20);
        MoodGroup.transform.localPosition = new Vector3(0, sprite.transform.localScale.y+20, -20);
    }

    /// <summary>
    /// Returns true only on the increment that reaches moodNeed; with moodNeed 3, going from 2 to 3
    /// returns true, and at 3 nothing changes and it returns false.
    /// </summary>
    public bool AddMoodNum()
    {
        if(tinyFarmAnimalObject.moodNum < tinyFarmAnimalObject.category.moodNeed)
        {
            tinyFarmAnimalObject.moodNum++;
            if(tinyFarmAnimalObject.moodNum == tinyFarmAnimalObject.category.moodNeed)
                return true;
            else
                return false;
        }
        return false;
    }

    public void SwitchState(TinyFarmAnimalsState state)
    {
        // The field is set before the switch, and the switch shows at most one of the mood, hunger
        // and hit groups, none in idle, and always hides the random group.
        this.state = state;
        switch (this.state)
        {
            case TinyFarmAnimalsState.idle:
                MoodGroup.SetActive(false);
                hungerGroup.SetActive(false);
                HitGroup.SetActive(false);
                randomGroup.SetActive(false);
                break;
            case TinyFarmAnimalsState.hunger:
                MoodGroup.SetActive(false);
                hungerGroup.SetActive(true);
                HitGroup.SetActive(false);
                randomGroup.SetActive(false);
                break;
            case TinyFarmAnimalsState.mood:
                MoodGroup.SetActive(true);
                hungerGroup.SetActive(false);
                HitGroup.SetActive(false);
                randomGroup.SetActive(false);
                break;
            case TinyFarmAnimalsState.hit:
                MoodGroup.SetActive(false);
                hungerGroup.SetActive(false);
                HitGroup.SetActive(true);
                randomGroup.SetActive(false);
                break;
        }
    }

    public void OnHungerGroupClick()
    {
        // Visit mode blocks feeding; the tap routes into the overload that charges wheat.
        if (TinyFarm.Instance.isVisitMode)
        {
            return;
        }
        OnHungerGroupClick(true);
    }

    public void OnHitGroupClick()
    {
        if (TinyFarm.Instance.isVisitMode)
        {
            return;
        }
        // Fades to white over half a second; the reward, the sale and the egg timer reset all run
        // in the fade's completion callback, which also fades back after a 0.2 second delay.
        CameraFade.StartAlphaFade(Color.white, false, 0.5f, 0, () => {
            CameraFade.StartAlphaFade(Color.white, true, 0.5f, 0.2f);
            // A value from 0 to 99: below 30 gives coins, 30 to 59 keys, 60 to 69 a new animal if
            // under the cap, and the rest, including 60 to 69 at the cap, gives coins when
            // GameCenter.isClear is set and a gift dialog otherwise.
            int random = UnityEngine.Random.Range(0, 100);
            if(GameCenter.Instance.ShowBtUI == 1)
            {
                if (random < 30)
                {
                    GameObject dooberGameObject = SVUIManager.Instance.CreateMyDoober("coin", tinyFarmAnimalObject.GrowCoin, transform.position,
                            0.0f, true, 1, 0, false);
                    MyDoober dooberScript = dooberGameObject.GetComponent<MyDoober>();
                    dooberScript.transform.position = transform.position;
                    dooberScript.pauseTime = 1;
                    dooberScript.textColor = new Color(1, 1, 1, 0);
                    dooberScript.enableDooberSize = false;
                }
                else if (random < 60)
                {
                    GameObject dooberGameObject = SVUIManager.Instance.CreateMyDoober("key", tinyFarmAnimalObject.GrowCoin, transform.position,
                            0.0f, true, 1, 0, false);
                    MyDoober dooberScript = dooberGameObject.GetComponent<MyDoober>();
                    dooberScript.transform.position = transform.position;
                    dooberScript.pauseTime = 1;
                    dooberScript.textColor = new Color(1, 1, 1, 0);
                    dooberScript.enableDooberSize = false;
                }
                else if (random < 70 && TinyFarmManager.GetAnimalsNum() < TinyFarmManager.animalsMaxNum)
                {
                    // Buys the animal returned by GetOpenEggAnimal at this animal's local position
                    // and points the bouncy arrow at it.
                    int purchaseId = TinyFarmManager.GetOpenEggAnimal().id;
                    GameObject go = TinyFarm.Instance.BuyAnimals(purchaseId, transform.localPosition);
                    TinyFarmManager.ShowBouncyArrow(go);
                    TinyFarm.newAnimal = go;
                    TinyFarm.Instance.ShowSuccessDialog();
                }
                else if (GameCenter.isClear)
                {
                    GameObject dooberGameObject = SVUIManager.Instance.CreateMyDoober("coin", tinyFarmAnimalObject.GrowCoin, transform.position,
                           0.0f, true, 1, 0, false);
                    MyDoober dooberScript = dooberGameObject.GetComponent<MyDoober>();
                    dooberScript.transform.position = transform.position;
                    dooberScript.pauseTime = 1;
                    dooberScript.textColor = new Color(1, 1, 1, 0);
                    dooberScript.enableDooberSize = false;
                }
                else
                {
                    IAPManager_New.Instance.OpenGiftDialog(2, 50);
                }
            }
            else
            {
                // Picks one store currency with id 1, 2 or 3 at random and opens its gift dialog.
                List<StoreCurrency> storeCurrencyList = new List<StoreCurrency>();
                foreach (StoreCurrency storeCurrency in IAPManager_New.Instance.StoreCurrencyList)
                {
                    if(storeCurrency.id.Equals(1) || storeCurrency.id.Equals(2) || storeCurrency.id.Equals(3))
                    {
                        storeCurrencyList.Add(storeCurrency);
                    }
                }
                int index = UnityEngine.Random.Range(0, storeCurrencyList.Count);
                IAPManager_New.Instance.OpenGiftDialog(storeCurrencyList[index].giftid, 50);
            }

            // Runs after whichever reward was given, so the egg is passed to SaleAnimals and its
            // arrow hidden in every outcome.
            TinyFarmManager.SaleAnimals(this);
            TinyFarmManager.HideBouncyArrow(this.gameObject);

            // Restarts the egg timer from the current Unix time.
            TinyFarmManager.eggStartTime = SVTime.CurrentUnix();
        });
    }

    public void OnHungerGroupClick(bool needWheat)
    {
        // With needWheat false no cost is charged and the animal is fed directly.
        if (needWheat)
        {
            string itemName = "Wheat_01";
            int cost = tinyFarmAnimalObject.GrowNeed;
            // With enough wheat the cost is deducted and the code falls through to Feed at the
            // end.
            if (InventoryHelper.Currency.GetCount(itemName) >= cost)
            {
                InventoryHelper.DeductRequirements(new Dictionary<string, int> { { itemName, cost } }, InventoryHelper.Currency, "FastMateAnimals");
            }
            else
            {
                Dictionary<string, int> requirements = new Dictionary<string, int>();
                requirements.Add(itemName, cost);

                string imageUrl = string.Empty;

                string defaultMessage = string.Format("你没有足够{0}喂养{1}", "小麦", this.tinyFarmAnimalObject.category.name);
                // Without enough wheat, the key price of the missing amount is offered; the animal
                // is fed only if the player confirms and holds enough keys.
                int tipCost = InventoryHelper.GetRemainingItemsCost(requirements, InventoryHelper.Currency);
                BuyThroughDialog.Open(imageUrl, defaultMessage, "购买", tipCost.ToString(), delegate
                {
                    if (InventoryHelper.Currency.GetCount("key") >= tipCost)
                    {
                        InventoryHelper.DeductRequirements(new Dictionary<string, int> { { "key", tipCost } }, InventoryHelper.Currency, "FastMateAnimals");
                        Feed();
                    }
                    else
                    {
                        // Short of keys, the need-more-currency notification is raised and the
                        // animal stays hungry.
                        SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo", "FastGrowAnimals", tipCost, null, false, "key");
                        return;
                    }
                }, delegate{}, null, tinyFarmAnimalObject.category);
                return;
            }
        }
        Feed();
    }

    public void Feed()
    {
        // The state changes at once, before the progress bar starts, so Update and taps see the
        // new state while the bar runs.
        if (tinyFarmAnimalObject.isMoodFull())
        {
            SwitchState(TinyFarmAnimalsState.mood);
        }
        else
        {
            SwitchState(TinyFarmAnimalsState.idle);
        }
        // Restarts growth from now.
        tinyFarmAnimalObject.startTime = SVTime.CurrentUnix();

        ShowProgressBar(TinyFarmProgressType.FEED, () =>
        {
            this.UpdateAnimalScale();
            // After the bar completes, the scale is refreshed and family task 10 is submitted if
            // it is in today's tasks and allows at least one item per submit.
            int frequent_taskid = 10;
                                            
            if (FamilyDataManager.instance.GetTasksToday().ContainsKey(frequent_taskid))
            {
                FamilyTask task = FamilyDataManager.instance.GetTaskById(frequent_taskid);
                int numCanSubmit = task.numPersubmit;
                if (task.numPersubmit > 0)
                {
                    FamilyNetTip.Open();
                    FamilyHelper.SendWithoutCallback(NetProtocols.FAMILY_TASK_SUBMIT, "i", frequent_taskid);
                }
            }
           
        });
    }

    public void ShowProgressBar(TinyFarmProgressType type ,Action callback = null)
    {
        // The bar is a child of this animal placed 40 units above the sprite height; the rewards
        // for its type are given when it reports completion, before the optional callback.
        GameObject go = GameObject.Instantiate(tinyFarmProgressObj) as GameObject;
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0, sprite.transform.localScale.y + 40, -10);
        go.transform.localScale = Vector3.one;
        go.GetComponent<TinyFarmProgress>().Setup(type, delegate
        {
            if(type == TinyFarmProgressType.FEED)
            {
                // Feeding pays GrowCoin coins and GrowExp experience, each with floating text.
                SVFlyOffTextManager.Instance.SpawnText(string.Format("+{0}金币", tinyFarmAnimalObject.GrowCoin), transform.position, 1.5f, new Color(1, 1, 0), false);
                TinyFarm.Instance.ShowCoin(this, "coin");
                InventoryHelper.AddItem("currency", "coin", tinyFarmAnimalObject.GrowCoin, "FeedAnimals");
                SVFlyOffTextManager.Instance.SpawnText(string.Format("+{0}经验", tinyFarmAnimalObject.GrowExp), transform.position, 1.5f, new Color(1, 1, 0), false);
                tinyFarmAnimalObject.AddExp(tinyFarmAnimalObject.GrowExp);
            }
            else if(type == TinyFarmProgressType.MOOD)
            {
                SVFlyOffTextManager.Instance.SpawnText(string.Format("+{0}心情", 1), transform.position, 1.5f, new Color(1, 1, 0), false);
                TinyFarm.PlaySound("CVM_UI_mill_ready", "Sounds/TinyFarmSound/");
            }
            else if(type == TinyFarmProgressType.SALE)
            {
                TinyFarm.Instance.ShowCoin(this, "coin");
                SVFlyOffTextManager.Instance.SpawnText(string.Format("+{0}金币", tinyFarmAnimalObject.SaleCoin), transform.position, 1.5f, new Color(1, 1, 0), false);
                InventoryHelper.AddItem("currency", "coin", tinyFarmAnimalObject.SaleCoin, "SaleAnimals");
            }

            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Treated as a release with no press, so with isDraged false it takes the tap route.
    /// </summary>
    void OnRandomClick()
    {
        OnPress(false);
    }

    void OnPress(bool isPressed)
    {
        // Ignored while any progress bar exists, in visit mode, or while mood pairing is disabled.
        if (TinyFarmProgress.Instance != null || TinyFarm.Instance.isVisitMode || TinyFarmAnimalsMoods.Disabled)
            return;

        if (isPressed)
        {

            // Plays a random sound only when idle and the category has a non-empty first sound; a
            // clip that fails to load is skipped.
            if(state == TinyFarmAnimalsState.idle && tinyFarmAnimalObject.category.sound.Length > 0 && !tinyFarmAnimalObject.category.sound[0].Equals(string.Empty))
            {
                string soundEffect = tinyFarmAnimalObject.category.sound[UnityEngine.Random.Range(0,tinyFarmAnimalObject.category.sound.Length)];
                AudioClip sound = Resources.Load("Sounds/TinyFarmSound/" + soundEffect) as AudioClip;
                if(sound != null)
                    NGUITools.PlaySound(sound);
            }

            // Lifts the body and indicators 20 units while pressed; the release branch lowers them
            // under the same condition, so the two checks must stay matched.
            if (state != TinyFarmAnimalsState.hunger && state != TinyFarmAnimalsState.hit
                && TinyFarm.Instance._quest != null && TinyFarm.Instance._quest.id != "QST_FTUE_Rangeland_03")
            {
                BodyGroup.transform.localPosition += new Vector3(0, 20, 0);
                MoodGroup.transform.localPosition += new Vector3(0, 20, 0);
                hungerGroup.transform.localPosition += new Vector3(0,20,0);
            }
            LtLog.Info("TinyFarmAnimals OnPress Animal" + gameObject.name);

        }
        else
        {
            LtLog.Info("TinyFarmAnimals OnRelease Animal" + gameObject.name);

            if (state != TinyFarmAnimalsState.hunger && 
                state != TinyFarmAnimalsState.hit && 
                TinyFarm.Instance._quest != null && TinyFarm.Instance._quest.id != "QST_FTUE_Rangeland_03")
            {
                BodyGroup.transform.localPosition += new Vector3(0, -20, 0);
                MoodGroup.transform.localPosition += new Vector3(0, -20, 0);
                hungerGroup.transform.localPosition += new Vector3(0, -20, 0);
            }

            // A release without a drag acts as a tap: the fourth guide quest takes it as an early
            // end, and otherwise it is routed by state to the hit, hunger or info handler.
            if (isDraged == false)
            {
                if(TinyFarm.Instance._quest != null && TinyFarm.Instance._quest.id.Equals("QST_FTUE_Rangeland_04") && ForcedQuestFlowState.callback != null)
                {
                    ToolFlow.onPrematureToolEnd = true;
                    ForcedQuestFlowState.callback();
                    ForcedQuestFlowState.callback = null;
                }
                else
                {
                    if (state == TinyFarmAnimalsState.hit)
                    {
                        OnHitGroupClick();
                    }
                    else if (state == TinyFarmAnimalsState.hunger)
                    {
                        OnHungerGroupClick();
                    }
                    else
                    {
                        parent.ShowAnimalsInfoGroup(this);
                        randomGroup.SetActive(false);
                    }

                }
               
            }
            else if (state == TinyFarmAnimalsState.mood)
            {
                // A drag released in mood state raycasts through the touch point on the UI layer
                // to find another animal to pair with.
                Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
                RaycastHit[] hits = Physics.RaycastAll(ray,Mathf.Infinity, layer.value);
                foreach (RaycastHit item in hits)
                {
                    // Hits are compared by object name, so any hit with this object's name is
                    // skipped.
                    if(item.transform.name.Equals(transform.name))
                    {
                        continue;
                    }
                    LtLog.Info("Physics.RaycastPhysics : " + item.transform.name);
                    TinyFarmAnimals tinyFarmAnimal = item.transform.GetComponent<TinyFarmAnimals>();
                    // A partner must share the category and also be in mood state; if either is
                    // still little a toast is shown and pairing stops.
                    if (tinyFarmAnimal != null && 
                        TinyFarmManager.IsSameTinyFarmAnimalsCategory(tinyFarmAnimalObject.category, tinyFarmAnimal.tinyFarmAnimalObject.category) && 
                        tinyFarmAnimal.state == TinyFarmAnimalsState.mood)
                    {
                        if (tinyFarmAnimalObject.isLittleAnimal || tinyFarmAnimal.tinyFarmAnimalObject.isLittleAnimal)
                        {
                            ToasterHelper.ShowInfoToaster("你的小动物还没长大呢！");
                            return;
                        }
                        else
                        {
                            if (TinyFarm.Instance._quest != null && TinyFarm.Instance._quest.id.Equals("QST_FTUE_Rangeland_04"))
                            {
                                // In the fourth guide quest the pair mates at once and the guide
                                // callback runs with onPrematureToolEnd false, then the guide
                                // dialog closes.
                                TinyFarmAnimalsMoods.Mood(this, tinyFarmAnimal);
                                if (ForcedQuestFlowState.callback != null)
                                {
                                    ToolFlow.onPrematureToolEnd = false;
                                    ForcedQuestFlowState.callback();
                                    ForcedQuestFlowState.callback = null;
                                    if (FTUEGuideDialog.instance != null)
                                    {
                                        SVUIManager.Instance.CloseDialog(FTUEGuideDialog.instance.gameObject, false, false);
                                    }
                                }
                                return;
                            }
                            else
                            {
                                // At the animal cap a dialog offers to raise the cap by one for
                                // addAnimalsNumLimitePrice keys; without enough keys the cap is
                                // unchanged.
                                if(TinyFarmManager.GetAnimalsNum() >= TinyFarmManager.animalsMaxNum)
                                {
                                    SVGenericDialog.Open("提示", "宠物已经到达上限，是否花费20现金增加1个宠物上限","购买",()=> {
                                        if (InventoryHelper.Currency.GetCount("key") >= TinyFarmManager.addAnimalsNumLimitePrice)
                                        {
                                            InventoryHelper.DeductRequirements(new Dictionary<string, int> { { "key", 
                                                TinyFarmManager.addAnimalsNumLimitePrice } }, InventoryHelper.Currency, "FastMateAnimals");
                                        }
                                        else
                                        {
                                            SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo", "FastGrowAnimals", TinyFarmManager.addAnimalsNumLimitePrice, null, false, "key");
                                            return;
                                        }
                                        TinyFarmManager.animalsMaxNum++;
                                        
                                    }, null);
                                    return;
                                }
                                else
                                {
                                    parent.ShowAnimalsMoodGroup(this, tinyFarmAnimal);
                                }

                            }
                        }
                    }
                }
                // Reached when no partner ended the release early; a pending guide callback in the
                // fourth quest is then finished as an early end.
                isDraged = false;
                if (TinyFarm.Instance._quest != null && TinyFarm.Instance._quest.id.Equals("QST_FTUE_Rangeland_04"))
                {
                    if (ForcedQuestFlowState.callback != null)
                    {
                        ToolFlow.onPrematureToolEnd = true;
                        ForcedQuestFlowState.callback();
                        ForcedQuestFlowState.callback = null;
                    }
                }

            }
            else
            {
                // A drag in any other state just leaves the animal where it was dropped.
                isDraged = false;
            }

        }
    }

    public void OnClick()
    {
    }

    void OnDrag(Vector2 delta)
    {
        // Dragging is blocked while a progress bar exists, while hungry, during the third guide
        // quest, in visit mode, or while mood pairing is disabled.
        if (TinyFarmProgress.Instance != null || state == TinyFarmAnimalsState.hunger ||
            (TinyFarm.Instance._quest != null && TinyFarm.Instance._quest.id == "QST_FTUE_Rangeland_03") ||
            TinyFarm.Instance.isVisitMode || TinyFarmAnimalsMoods.Disabled)
            return;

        Vector3 point = UICamera.currentTouch.pos;
        point = UICamera.currentCamera.ScreenToWorldPoint(point);
        float z_old = transform.localPosition.z;
        LtLog.Info("point.x:" + point.x + " point.y:" + point.y);

        // The point must lie inside a diamond in world space, clipped at y 0.4; for (0.4, 0.1),
        // 0.5x - y = 0.1 and 0.5x + y = 0.3, so it moves, while for (2, 0), 0.5x + y = 1.0 is
        // above 0.6, so the drag is ignored.
        if (0.5 * point.x - point.y > 1.0 || 0.5 * point.x - point.y < -0.6 || 
            0.5 * point.x + point.y > 0.6 || 0.5 * point.x + point.y < -1.0 || point.y > 0.4)
            return;

        // The world point is applied, then the old local z is put back so the drag changes only x
        // and y.
        transform.position = point;
        Vector3 pos = transform.localPosition;
        pos.z = z_old;
        transform.localPosition = pos;


        isDraged = true;
    }

    public void OnTriggerEnter()
    {
    }

    /// <summary>
    /// Passed as the bundle load progress callback; the progress value is ignored.
    /// </summary>
    void loadprocess(float process)
    {

    }

    void loadcompelete(GameObject go)
    {
    }

    /// <summary>
    /// Passed as the bundle load error callback; the error text is ignored.
    /// </summary>
    void OnLoadassetError(string errorStr)
    {

    }
}
