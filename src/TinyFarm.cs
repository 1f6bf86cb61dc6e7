using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The tiny farm dialog: lays out the player's (or a visited friend's) animals, buys and breeds new ones,
// opens the animal info, mating and success panels, and runs the farm's guide quests.
public class TinyFarm : MonoBehaviour
{
    public static TinyFarm Instance;
    // the animal just bought or bred, shown by the success dialog
    public static GameObject newAnimal;
    // the friend whose farm is visited
    public static FriendInfo curFriendInfo;

    // the farm's guide quests, in order
    static readonly string[] guideQuests = { "QST_FTUE_Rangeland_02", "QST_FTUE_Rangeland_03", "QST_FTUE_Rangeland_04", "QST_FTUE_Rangeland_05" };

    public GameObject animalsParent;
    public GameObject animalPrefab;
    public GameObject moodEffectPrefab;
    public GameObject coinEffectPrefab;
    public SVDialog successDialog;
    public SVDialog animalsInfoDialog;
    public SVDialog animalsMoodDialog;

    public ProtoQuest _quest;
    public bool isVisitMode;

    private readonly List<TinyFarmAnimals> animals = new List<TinyFarmAnimals>();

    void Awake()
    {
        Instance = this;
        SVQuestManager.QuestCompeleEvent += OnQuestComplete;
    }

    void OnDestroy()
    {
        SVQuestManager.QuestCompeleEvent -= OnQuestComplete;
        if (Instance == this)
        {
            Instance = null;
        }
    }

    GameObject AnimalsParent
    {
        get { return animalsParent != null ? animalsParent : gameObject; }
    }

    // Lays out the animals of the player's farm, or of the visited friend's farm.
    public void Setup(bool isVisit)
    {
        isVisitMode = isVisit;
        foreach (TinyFarmAnimals animal in animals)
        {
            if (animal != null)
            {
                Destroy(animal.gameObject);
            }
        }
        animals.Clear();
        Dictionary<string, TinyFarmAnimalObject> owned = isVisit ? TinyFarmManager.tinyFarmVistAnimals : TinyFarmManager.tinyFarmAnimals;
        foreach (TinyFarmAnimalObject obj in owned.Values)
        {
            AddAnimal(obj, new Vector3(Random.Range(-120, 120), Random.Range(-120, 120), 0f));
        }
        if (!isVisit)
        {
            AdvanceQuest();
        }
    }

    GameObject AddAnimal(TinyFarmAnimalObject obj, Vector3 localPosition)
    {
        GameObject go = animalPrefab != null ? NGUITools.AddChild(AnimalsParent, animalPrefab) : new GameObject("TinyFarmAnimal");
        if (animalPrefab == null)
        {
            go.transform.parent = AnimalsParent.transform;
        }
        go.name = "Animal_" + obj.id;
        go.transform.localPosition = localPosition;
        TinyFarmAnimals animal = go.GetComponent<TinyFarmAnimals>();
        if (animal == null)
        {
            animal = go.AddComponent<TinyFarmAnimals>();
        }
        animals.Add(animal);
        animal.Setup(this, obj);
        return go;
    }

    // A new animal of this kind joins the farm at the given place (a visitor only sees it).
    public GameObject BuyAnimals(int categoryId, Vector3 localPosition)
    {
        TinyFarmAnimalObject obj = isVisitMode ? new TinyFarmAnimalObject(0, categoryId) : TinyFarmManager.NewAnimalsObj(categoryId);
        GameObject go = AddAnimal(obj, localPosition);
        if (!isVisitMode)
        {
            SVGameManager.Instance.SaveUserBlob();
        }
        return go;
    }

    public TinyFarmAnimals GetTinyFarmAnimalsByObj(TinyFarmAnimalObject obj)
    {
        animals.RemoveAll(v => v == null);
        return animals.Find(v => v.tinyFarmAnimalObject == obj || (v.tinyFarmAnimalObject != null && obj != null && v.tinyFarmAnimalObject.id == obj.id));
    }

    public void ShowMoodEffect(Vector3 localPosition)
    {
        Spawn(moodEffectPrefab, localPosition, 2.5f);
    }

    public void ShowCoin(TinyFarmAnimals animal, string item)
    {
        if (animal != null)
        {
            Spawn(coinEffectPrefab, animal.transform.localPosition, 1.5f);
        }
        PlaySound(item == "coin" ? "CVM_UI_coin" : "CVM_UI_mill_ready", "Sounds/TinyFarmSound/");
    }

    void Spawn(GameObject prefab, Vector3 localPosition, float lifeTime)
    {
        if (prefab == null)
        {
            return;
        }
        GameObject go = NGUITools.AddChild(AnimalsParent, prefab);
        go.transform.localPosition = localPosition;
        Destroy(go, lifeTime);
    }

    // Shows the animal just bought or bred (newAnimal).
    public void ShowSuccessDialog()
    {
        if (newAnimal == null || successDialog == null)
        {
            return;
        }
        newAnimal.SetActive(true);
        SVUIManager.Instance.OpenDialog(successDialog).GetComponent<TinyFarmMoodSuccess>().Setup(newAnimal.GetComponent<TinyFarmAnimals>());
    }

    public void ShowAnimalsInfoGroup(TinyFarmAnimals animal)
    {
        if (animalsInfoDialog != null && animal != null)
        {
            SVUIManager.Instance.OpenDialog(animalsInfoDialog).GetComponent<TinyFarmAnimalsInfo>().Setup(animal);
        }
    }

    public void ShowAnimalsMoodGroup(TinyFarmAnimals animal1, TinyFarmAnimals animal2)
    {
        if (animalsMoodDialog != null && animal1 != null && animal2 != null)
        {
            SVUIManager.Instance.OpenDialog(animalsMoodDialog).GetComponent<TinyFarmAnimalsMoods>().Setup(animal1, animal2);
        }
    }

    // Gives every object of the farm its touch back (the guide switches them off).
    public void EnableColliderPick()
    {
        foreach (Collider collider in GetComponentsInChildren<Collider>(true))
        {
            collider.enabled = true;
        }
    }

    // What happened on the farm while the player was away with the mech bear bought: it fed the hungry animals.
    IEnumerator GetOfflineReward()
    {
        yield return null;
        foreach (TinyFarmAnimals animal in animals.ToArray())
        {
            if (animal != null && animal.tinyFarmAnimalObject != null && animal.tinyFarmAnimalObject.category != null
                && !animal.tinyFarmAnimalObject.category.name.Contains("蛋") && animal.tinyFarmAnimalObject.Progress >= 1f)
            {
                animal.Feed();
                yield return new WaitForSeconds(0.3f);
            }
        }
    }

    public static void PlaySound(string soundName, string path)
    {
        AudioClip sound = Resources.Load(path + soundName) as AudioClip;
        if (sound != null)
        {
            NGUITools.PlaySound(sound);
        }
    }

    void OnQuestComplete(string questId)
    {
        if (_quest != null && _quest.id == questId && !isVisitMode)
        {
            AdvanceQuest();
        }
    }

    // The first farm guide not finished yet becomes the current one and is started.
    void AdvanceQuest()
    {
        _quest = null;
        foreach (string questId in guideQuests)
        {
            ProtoQuest quest = SVQuestManager.Instance.GetQuest(questId);
            if (quest != null && quest.runtimeState != ProtoQuestState.Completed)
            {
                _quest = quest;
                SVQuestManager.Instance.StartQuest(quest);
                return;
            }
        }
    }
}
