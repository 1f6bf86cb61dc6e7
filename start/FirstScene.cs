// The boot objects of the game's first scene, made from the game's own classes as the Unity player would load them.
using System;
using System.Reflection;
using UnityEngine;

public static class FirstScene
{
    // The managers' prefab that the loading screen instantiates ("NewManager").
    static readonly Type[] Managers =
    {
        typeof(GameProtoDatabase), typeof(SVBootstrap), typeof(SocialNet), typeof(LanguageConfManager), typeof(MarketConfManager),
        typeof(FamilyConfManager), typeof(IAPManager_New), typeof(MarketGiftManager), typeof(MarketSkillManager),
        typeof(MarketVisitOthersManager), typeof(MoneyTreeManager), typeof(NameManager), typeof(PetManager),
        typeof(PlayerSuitClothHelper.PlayerSuitClothConfManager), typeof(RoleAssetReader), typeof(SeafarerManager_New),
        typeof(WelfareGiftManager), typeof(IconManager), typeof(FontManager), typeof(SocketManager),
        typeof(EverydayWorkConfigManager), typeof(EverydayWorkManager),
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
        // The general font of the prefab is a dynamic one.
        var fonts = newManager.GetComponent<FontManager>();
        fonts.baseFont.dynamicFont = new Font();
        fonts.baseFont.material = new Material();

        // The loading screen has a root of its own (camera, music), which it destroys when it has played out.
        var loadingRoot = SceneObject("LoadingScreenRoot", typeof(Camera), typeof(AudioSource));
        var loading = new GameObject("LoadingScreen");
        loading.SetActive(false);
        loading.transform.SetParent(loadingRoot.transform, false);
        var screen = loading.AddComponent<LoadingScreenController>();
        screen.NewManager = newManager;
        screen.LocFileEnglish = Resources.Load<TextAsset>("Localization/en_US");
        screen.LocFileSimplifiedChinese = Resources.Load<TextAsset>("Localization/zh_CN");
        Fill(loading, typeof(LoadingScreenController));
        loading.SetActive(true);

        var register = Fill(new GameObject("GameRegister"), typeof(SVDialog), typeof(GameRegister));
        register.transform.SetParent(uiRoot.transform, false);
        Register(register.GetComponent<GameRegister>());
        register.SetActive(true);
    }

    // What the registration dialog's scene holds beyond blank art: a role grid for each sex (0 male, 1 female),
    // a role card prefab, and the animated or scripted objects that it drives.
    static void Register(GameRegister r)
    {
        r.iconGridList = new[] { Child<UIGrid>(r, "MaleGrid"), Child<UIGrid>(r, "FemaleGrid") };
        r.iconPrefab = Prefab("CharacterCard", typeof(CharacterCard), typeof(UIButtonPlayAnimation), typeof(Animation));
        r.httpmanager = null;   // left empty in the scene: the dialog adds its own and starts it
        r.startBtn.AddComponent<ShowOrHideUI>();
        r.roleNameObj.AddComponent<Animation>();
        r.netNameObj.AddComponent<Animation>();
        // The model stand sits in a panel of its own, which the dialog hides while a model shows.
        var modelPanel = new GameObject("ModelPanel");
        modelPanel.transform.SetParent(r.transform, false);
        r.modelPos.transform.SetParent(modelPanel.transform, false);
        // The role models that the dialog shows (modelUI of the shipped icon list) are animated prefabs.
        var icons = Resources.Load<TextAsset>("IconManager/Asset_Icon").text;
        foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(icons, "modelUI=\"([^\"]+)\""))
        {
            var model = Resources.Load<GameObject>(m.Groups[1].Value);
            if (model.GetComponent<Animation>() == null) model.AddComponent<Animation>();
        }
    }

    static T Child<T>(Component owner, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        return go.AddComponent<T>();
    }

    // A prefab: an inactive template whose game scripts have their fields filled.
    static GameObject Prefab(string name, params Type[] components)
    {
        var holder = new GameObject("[Prefab " + name + "]");
        holder.SetActive(false);
        var go = Fill(new GameObject(name), components);
        go.transform.SetParent(holder.transform, false);
        go.SetActive(true);
        return go;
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
