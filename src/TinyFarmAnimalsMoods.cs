/*
 * Shows a confirmation panel for breeding two farm animals, then charges for it and spawns their
 * child. Setup fills both portraits and the coin price, and the OK handler pays in coins, topping
 * up any shortfall with "key" currency or a buy dialog, before calling the instance Mood. The
 * static Mood overload breeds without the panel or payment and reveals the child after a delay.
 * Both paths share the static Disabled flag and TinyFarm.newAnimal: Disabled goes true when
 * breeding starts, and in this file only Start and the ShowNewAnim coroutine set it back to false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TinyFarmAnimalsMoods : MonoBehaviour
{
    public static bool Disabled = false;
    public static TinyFarmAnimalsMoods Instance = null;

    TinyFarmAnimals animal1;
    TinyFarmAnimals animal2;

    public UISprite animalSprite1;
    public UISprite animalSprite2;

    public UILabel infoLabel;

    // Use this for initialization
    void Start()
    {
        Instance = this;
        Disabled = false;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// Setup must run before OnOkButtonClick or Mood, because those read animal1 and animal2, which
    /// only this method sets.
    /// </summary>
    public void Setup(TinyFarmAnimals animal1, TinyFarmAnimals animal2)
    {
        this.gameObject.SetActive(true);
        this.animal1 = animal1;
        this.animal2 = animal2;
        // If a bundle is registered under the atlas path, the atlas is looked up by its last path
        // segment among the loaded UI atlases; otherwise the full path goes to Resources.Load.
        // With "Farm/Animals/Cow" the name compared is "Cow". If no loaded atlas has that name,
        // the sprite stays as it was.
        var bundle = BundleDataManager.getBundleById(animal1.tinyFarmAnimalObject.category.atlas);
        if (bundle != null)
        {
            string[] atlas = animal1.tinyFarmAnimalObject.category.atlas.Split('/');

            var atlasName = atlas[atlas.Length - 1];
            foreach (var item in SVUIManager.Instance.Atlases)
            {
                if (atlasName.Equals(item.name))
                {
                    animalSprite1.atlas = item;
                    // The first frame is the first forward prefix plus "01", so forward must have
                    // at least one entry or this throws.
                    animalSprite1.spriteName = animal1.tinyFarmAnimalObject.category.forward[0] + "01";
                    animalSprite1.MakePixelPerfect();
                    break;
                }
            }
        }
        else
        {

            animalSprite1.atlas = Resources.Load<UIAtlas>(animal1.tinyFarmAnimalObject.category.atlas);
            animalSprite1.spriteName = animal1.tinyFarmAnimalObject.category.forward[0] + "01";
            animalSprite1.MakePixelPerfect();
        }

        var bundle2 = BundleDataManager.getBundleById(animal2.tinyFarmAnimalObject.category.atlas);
        if (bundle2 != null)
        {
            string[] atlas = animal2.tinyFarmAnimalObject.category.atlas.Split('/');

            var atlasName = atlas[atlas.Length - 1];
            foreach (var item in SVUIManager.Instance.Atlases)
            {
                if (atlasName.Equals(item.name))
                {
                    animalSprite2.atlas = item;
                    animalSprite2.spriteName = animal2.tinyFarmAnimalObject.category.forward[0] + "01";
                    animalSprite2.MakePixelPerfect();
                    break;
                }
            }
        }
        else
        {

            animalSprite2.atlas = Resources.Load<UIAtlas>(animal2.tinyFarmAnimalObject.category.atlas);
            animalSprite2.spriteName = animal2.tinyFarmAnimalObject.category.forward[0] + "01";
            animalSprite2.MakePixelPerfect();
        }

        infoLabel.text = string.Format("本次培养需要花费{0}金币，是否继续？", TinyFarmManager.GetMoodPriceByCategory(animal1.tinyFarmAnimalObject.category, animal2.tinyFarmAnimalObject.category));
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCancelButtonClick()
    {
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }

    void OnOkButtonClick()
    {
        if (this.gameObject.activeSelf)
        {
            // The price is recomputed here rather than kept from Setup; the same categories give
            // the same number.
            var num = TinyFarmManager.GetMoodPriceByCategory(animal1.tinyFarmAnimalObject.category, animal2.tinyFarmAnimalObject.category);
            var currencyToItems = new Dictionary<string, int>();
            currencyToItems.Add("coin", num);
            var remainingQuantity = InventoryHelper.GetRemainingItemsCost(currencyToItems, InventoryHelper.Currency);

            // Runs once the coin balance covers the price, or as the buy dialog's callback. If
            // remainingQuantity is positive and the player holds at least that many keys, it asks
            // to confirm spending them before paying; otherwise it pays directly.
            Action spendItemData = () =>
            {
                Action payment = () =>
                {
                    var newRemainingQuantity = 0;
                    var extra = new Dictionary<string, int>();
                    // Mood runs only when the coin deduction succeeds; a failed deduction raises
                    // the premium-currency prompt with remainingQuantity.
                    if (InventoryHelper.DeductRequirements(currencyToItems, InventoryHelper.Currency, ref newRemainingQuantity, extra, "TinyFarmMood"))
                    {
                        Mood();
                    }
                    else
                    {
                        SVEngineNotifications.RaiseNeedMorePremiumCurrency("market", string.Empty, remainingQuantity, delegate
                        {
                            
                        }, true, "key");
                    }
                };

                if (remainingQuantity > 0 && InventoryHelper.Currency.GetCount("key") >= remainingQuantity)
                {
                    InventoryHelper.ConfirmCurrencyDeduction("key",
                                                             remainingQuantity,
                                                             InventoryHelper.Currency,
                                                             "TinyFarm",
                                                             payment);
                }
                else
                {
                    payment();
                }
            };

            if (InventoryHelper.Currency.GetCount("coin") >= num)
            {
                spendItemData();
            }
            else
            {
                string key = string.Empty;
                string titleTerm = "你没有足够金币完成动物培养";
                string messageTerm = "购买";

                // With too few coins, the buy dialog is shown first, and spendItemData only runs
                // through its callback.
                BuyThroughDialog.Open(key, titleTerm, messageTerm, remainingQuantity.ToString(), new Action(spendItemData), null, null, null);
            }
        }
    }


    public void Mood()
    {
        // A negative id means no breeding row matches the pair; then only a log line is written,
        // and the panel is still hidden at the end.
        var childId = TinyFarmManager.GetTinyFarmAnimalsChildId(animal1.tinyFarmAnimalObject.category.id, animal2.tinyFarmAnimalObject.category.id);
        if (childId >= 0)
        {
            EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.牧场);

            // Set before the child is created and not cleared in this method.
            Disabled = true;
            TinyFarm.Instance.ShowMoodEffect(animal1.transform.localPosition);
            // The child is created at the first parent's position but kept inactive; the success
            // dialog invoked below is expected to show it.
            TinyFarm.newAnimal = TinyFarm.Instance.BuyAnimals(childId, animal1.transform.localPosition);
            TinyFarm.newAnimal.SetActive(false);
            // Resetting moodNum to 0 for both parents means neither can breed again until it
            // builds mood back up.
            animal1.tinyFarmAnimalObject.moodNum = 0;
            animal1.SwitchState(TinyFarmAnimalsState.idle);

            animal2.tinyFarmAnimalObject.moodNum = 0;
            animal2.SwitchState(TinyFarmAnimalsState.idle);

            TinyFarm.Instance.Invoke("ShowSuccessDialog", 2.5f);
            // Starts a white camera fade and, through the callback, a second fade with the flag
            // flipped.
            CameraFade.StartAlphaFade(Color.white, false, 1.0f, 1.5f, () =>
                {
                    CameraFade.StartAlphaFade(Color.white, true, 1.0f, 0.5f);
                });
        }
        else
        {
            LtLog.Info(string.Format("宠物培养表找不到对应的id1={0},id2={1}", animal1.tinyFarmAnimalObject.category.id, animal2.tinyFarmAnimalObject.category.id));
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Breeds two animals without the panel, payment or daily-task credit. The child waits inactive
    /// at the centre of the UI camera's view, with its collider off, until ShowNewAnim runs the
    /// reveal two seconds later.
    /// </summary>
    public static void Mood(TinyFarmAnimals animal1, TinyFarmAnimals animal2)
    {
        var childId = TinyFarmManager.GetTinyFarmAnimalsChildId(animal1.tinyFarmAnimalObject.category.id, animal2.tinyFarmAnimalObject.category.id);
        if (childId >= 0)
        {
            Disabled = true;
            TinyFarm.Instance.ShowMoodEffect(animal1.transform.localPosition);
            TinyFarm.newAnimal = TinyFarm.Instance.BuyAnimals(childId, animal1.transform.localPosition);
            TinyFarm.newAnimal.SetActive(false);

            // Viewport point (0.5, 0.5) is the centre of the screen, so the child appears there,
            // not at the parents.
            Vector3 tmpV = UICamera.currentCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));

            TinyFarm.newAnimal.transform.position = tmpV;

            TinyFarm.newAnimal.GetComponent<BoxCollider>().enabled = false;

            animal1.tinyFarmAnimalObject.moodNum = 0;
            animal1.SwitchState(TinyFarmAnimalsState.idle);

            animal2.tinyFarmAnimalObject.moodNum = 0;
            animal2.SwitchState(TinyFarmAnimalsState.idle);
            // The coroutine runs on TinyFarm.Instance because this method is static. Disabled
            // stays true for the full two seconds.
            TinyFarm.Instance.StartCoroutine(ShowNewAnim(2f, () =>
            {
                TinyFarm.newAnimal.SetActive(true);
                BouncyArrow.AttachArrow(TinyFarm.newAnimal, BouncyArrow.ArrowDirection.Down, 0.2f);
                TinyFarm.newAnimal.GetComponent<BoxCollider>().enabled = false;
                animal1.ResetAnimBoxCollider();
                animal2.ResetAnimBoxCollider();
            }));

        }
        else
        {
            LtLog.Info(string.Format("宠物培养表找不到对应的id1={0},id2={1}", animal1.tinyFarmAnimalObject.category.id, animal2.tinyFarmAnimalObject.category.id));
        }
    }

    /// <summary>
    /// Waits, runs the reveal action, then clears Disabled, so other code sees the breed as busy
    /// until the reveal has run.
    /// </summary>
    static IEnumerator ShowNewAnim(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        action();
        Disabled = false;
    }
}
