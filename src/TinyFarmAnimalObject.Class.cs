using System.Collections.Generic;
using UnityEngine;

// One animal of the player's tiny farm: its kind (category), age level and experience, mood towards mating
// and when it was last fed. Saved in the user blob by TinyFarmManager.
public class TinyFarmAnimalObject
{
    public int id;
    private int categoryId;
    private TinyFarmAnimalsCategory _category;
    public int level;
    public int exp;
    public int moodNum;
    // when it was last fed (unix seconds); it is hungry again growTime seconds later
    public long startTime;

    public TinyFarmAnimalObject(int id, int categoryId)
    {
        this.id = id;
        this.categoryId = categoryId;
        startTime = SVTime.CurrentUnix();
    }

    // The kind of animal, looked up in the tiny farm config once it is loaded.
    public TinyFarmAnimalsCategory category
    {
        get
        {
            if (_category == null && TinyFarmManager.tinyFarmAnimalsCategorys != null)
            {
                _category = TinyFarmManager.GetTinyFarmAnimalsCategoryByID(categoryId);
            }
            return _category;
        }
        set
        {
            _category = value;
            categoryId = value != null ? value.id : 0;
        }
    }

    // How far it is from being hungry (1: hungry).
    public float Progress
    {
        get
        {
            if (category == null || category.growTime <= 0)
            {
                return 1f;
            }
            return Mathf.Clamp01((SVTime.CurrentUnix() - startTime) / (float)category.growTime);
        }
    }

    // Young animals (level 0) cannot mate and are drawn smaller.
    public bool isLittleAnimal
    {
        get { return level < 1; }
    }

    public bool isMoodFull()
    {
        return category != null && moodNum >= category.moodNeed;
    }

    // Wheat needed for one feed: one per level.
    public int GrowNeed
    {
        get { return level; }
    }

    public int GrowCoin
    {
        get { return category != null ? category.growCoin * (level + 1) : 0; }
    }

    public int GrowExp
    {
        get { return category != null ? category.growExp : 0; }
    }

    public int SaleCoin
    {
        get { return category != null ? category.salePrice.amount + level * category.growCoin : 0; }
    }

    // Keys to skip the wait to the next feed: one per started minute left.
    public int fastGrowCost
    {
        get
        {
            if (category == null)
            {
                return 1;
            }
            long left = startTime + category.growTime - SVTime.CurrentUnix();
            return Mathf.Max(1, Mathf.CeilToInt(left / 60f));
        }
    }

    public void AddExp(int amount)
    {
        exp += amount;
        level = Mathf.Max(level, TinyFarmManager.GetTinyFarmAnimalsLevelByExp(exp));
    }

    // Progress of the experience towards the next level (0..1).
    public float expProgress
    {
        get
        {
            int from = Mathf.Max(0, TinyFarmManager.GetTinyFarmAnimalsExpByLevel(level));
            int to = TinyFarmManager.GetTinyFarmAnimalsExpByLevel(level + 1);
            if (to <= from)
            {
                return 1f;
            }
            return Mathf.Clamp01((exp - from) / (float)(to - from));
        }
    }

    public string expString
    {
        get
        {
            int to = TinyFarmManager.GetTinyFarmAnimalsExpByLevel(level + 1);
            return to < 0 ? exp.ToString() : exp + "/" + to;
        }
    }

    public BlobSaveDictionary Save()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        blob.Add("id", id);
        blob.Add("category", categoryId);
        blob.Add("level", level);
        blob.Add("exp", exp);
        blob.Add("mood", moodNum);
        blob.Add("startTime", startTime);
        return blob;
    }

    public static TinyFarmAnimalObject Load(Dictionary<string, object> data)
    {
        TinyFarmAnimalObject obj = new TinyFarmAnimalObject(data.GetOrDefault("id", 0), data.GetOrDefault("category", 0));
        obj.level = data.GetOrDefault("level", 0);
        obj.exp = data.GetOrDefault("exp", 0);
        obj.moodNum = data.GetOrDefault("mood", 0);
        obj.startTime = data.GetOrDefault("startTime", SVTime.CurrentUnix());
        return obj;
    }
}
