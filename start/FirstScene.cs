// The boot objects of the game's first scene, made from the game's own classes as the Unity player would load them.
using System;
using System.Reflection;
using UnityEngine;

public static class FirstScene
{
    // The managers' prefab that the loading screen instantiates ("NewManager").
    static readonly Type[] Managers =
    {
        typeof(SVBootstrap), typeof(SocialNet), typeof(LanguageConfManager), typeof(MarketConfManager),
        typeof(FamilyConfManager), typeof(IAPManager_New), typeof(MarketGiftManager), typeof(MarketSkillManager),
        typeof(MarketVisitOthersManager), typeof(MoneyTreeManager), typeof(NameManager), typeof(PetManager),
        typeof(PlayerSuitClothHelper.PlayerSuitClothConfManager), typeof(RoleAssetReader), typeof(SeafarerManager_New),
        typeof(WelfareGiftManager), typeof(IconManager), typeof(FontManager),
    };

    public static void Create()
    {
        SceneObject("LanguageMgr", typeof(LanguageMgr));
        var uiRoot = SceneObject("UI Root", typeof(UIRoot), typeof(SVUIManager), typeof(Camera), typeof(AudioSource));
        var holder = new GameObject("[Prefabs]");
        holder.SetActive(false);
        var newManager = new GameObject("NewManager");
        newManager.transform.SetParent(holder.transform, false);
        Fill(newManager, Managers).SetActive(true);

        var loading = new GameObject("LoadingScreen");
        loading.SetActive(false);
        loading.transform.SetParent(uiRoot.transform, false);
        var screen = loading.AddComponent<LoadingScreenController>();
        screen.NewManager = newManager;
        screen.LocFileEnglish = Resources.Load<TextAsset>("Localization/en_US");
        screen.LocFileSimplifiedChinese = Resources.Load<TextAsset>("Localization/zh_CN");
        Fill(loading, typeof(LoadingScreenController));
        loading.SetActive(true);

        var register = SceneObject("GameRegister", typeof(SVDialog), typeof(GameRegister));
        register.transform.SetParent(uiRoot.transform, false);
    }

    // An active object of the first scene with its components, their fields filled before Awake.
    static GameObject SceneObject(string name, params Type[] components)
    {
        var go = Fill(new GameObject(name), components);
        go.SetActive(true);
        return go;
    }

    // Adds the components to an inactive object and hands their TextAsset fields the shipped file
    // Resources/<Type>/<field>, their other Unity-object fields blank placeholders.
    static GameObject Fill(GameObject go, params Type[] components)
    {
        go.SetActive(false);
        foreach (var type in components)
        {
            var c = go.GetComponent(type) ?? go.AddComponent(type);
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (f.FieldType == typeof(TextAsset) && f.GetValue(c) == null)
                {
                    f.SetValue(c, Resources.Load<TextAsset>(type.Name + "/" + f.Name));
                }
            }
            Placeholders.Fill(c);
        }
        return go;
    }
}
