using System.Collections.Generic;
using UnityEngine;

// The farm characters (Bear Da, Bear Er, Logger Vick) and their role skins: levels, level-up prices,
// moods, the fortune coins of the role dialog, and the role lists of the role shop.
public class JueseDataManager
{
    public const int MaxLevel = 30;
    public const int MaxGrooveCoins = 10;

    private static JueseDataManager _instance;

    public static JueseDataManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new JueseDataManager();
            }
            return _instance;
        }
    }

    // moods of the three characters (0..100)
    public int emotionValueBearda = PlayerPrefs.GetInt("emotionValueBearda", 80);
    public int emotionValueBearer = PlayerPrefs.GetInt("emotionValueBearer", 80);
    public int emotionValueGTQ = PlayerPrefs.GetInt("emotionValueGTQ", 80);

    // fortune coins lying in the role dialog, by id
    public Dictionary<string, GrooveCoin> GrooveCoinList = new Dictionary<string, GrooveCoin>();
    public int GrooveIndex;

    // The current level of a character (its pet level, else its role skin level) with what the level cost.
    public JueseCurrency GetJuese(JueseEnum juese)
    {
        Pet pet = PetManager.GetPetById((int)juese);
        int level;
        if (pet != null)
        {
            level = pet.Level;
        }
        else
        {
            Role role = FindRole(juese);
            level = role != null ? role.Level : 0;
        }
        return getJueseData(juese, level);
    }

    // What reaching this level costs: coins up to level 10, cash after; the farm goods grow with the level.
    public JueseCurrency getJueseData(JueseEnum juese, int level)
    {
        level = Mathf.Clamp(level, 0, MaxLevel);
        JueseCurrency node = new JueseCurrency();
        node.level = level;
        if (level <= 10)
        {
            node.costID = "coin";
            node.costValue = 200 * level;
        }
        else if (level <= 20)
        {
            node.costID = "key";
            node.costValue = 5 * (level - 10);
        }
        else
        {
            node.costID = "key";
            node.costValue = 10 * (level - 20) + 50;
        }
        node.item1ID = "wheat";
        node.item1Cost = 2 * (level + 1);
        node.item2ID = "bread";
        node.item2Cost = level + 1;
        node.item3ID = "speedseed";
        node.item3Cost = level / 10 + 1;
        MateAddition mate = MoneyTreeManager.Instance != null ? MoneyTreeManager.Instance.GetMate(juese, level) : null;
        node.desc1 = string.Format("Lv.{0}", level);
        node.desc2 = mate != null ? string.Format("+{0}%", mate.percentMax / 10) : string.Empty;
        return node;
    }

    // The role skin of this type.
    public Role GetRole(JueseEnum type)
    {
        Role role = FindRole(type);
        if (role == null)
        {
            role = new Role();
            role.id = -1 - (int)type;
            role.type = (int)type;
        }
        return role;
    }

    static Role FindRole(JueseEnum type)
    {
        return GetRoleList().Find(v => v.type == (int)type);
    }

    // The best unlocked skin of a character (the highest index), else its first skin.
    public Role GetBestUnlockRole(JueseEnum character)
    {
        int first = (int)character / 3 * 3;
        Role best = null;
        Role any = null;
        foreach (Role role in GetRoleList())
        {
            if (role.type < first || role.type >= first + 3)
            {
                continue;
            }
            if (any == null || role.index < any.index)
            {
                any = role;
            }
            if (!role.IsLock && (best == null || role.index > best.index))
            {
                best = role;
            }
        }
        return best ?? any ?? GetRole(character);
    }

    // Fortune coins fall once a day while fewer than MaxGrooveCoins lie in the dialog.
    public bool FallCoin()
    {
        string today = System.DateTime.Now.ToString("yyyyMMdd");
        if (GrooveCoinList.Count >= MaxGrooveCoins || PlayerPrefs.GetString("GrooveCoinDay", string.Empty) == today)
        {
            return false;
        }
        PlayerPrefs.SetString("GrooveCoinDay", today);
        PlayerPrefs.Save();
        return true;
    }

    // Share of the order board wait that Logger Vick's third skill takes off.
    public float orderBoardReduce
    {
        get
        {
            MateAddition mate = MoneyTreeManager.Instance != null ? MoneyTreeManager.Instance.GetCurMate(JueseEnum.GTQ3) : null;
            return mate != null ? mate.percentMax / 1000f : 0f;
        }
    }

    public static List<Role> GetRoleList()
    {
        return IAPManager_New.RoleList != null ? IAPManager_New.RoleList : new List<Role>();
    }

    public static List<Role> GetLockRoleList()
    {
        return GetRoleList().FindAll(v => v.IsLock);
    }

    // The roles sold in the role shop: those with a price.
    public static List<Role> GetSpecialRoleList()
    {
        return GetRoleList().FindAll(v => !string.IsNullOrEmpty(v.costType));
    }
}
