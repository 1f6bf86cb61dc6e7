/*
 * Loads every land expansion proto into editable override copies at Start and writes them back on
 * SaveData. initData builds each copy field by field, and SaveData calls Override on each copy, so
 * edits made to the list between the two calls reach the proto database.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapLandEdit : MonoBehaviour {

    /// <summary>
    /// Holds one entry per land expansion, in the order the dictionary enumerates its keys.
    /// </summary>
    public List<ProtoLandExpansionOverride> protoLandExpansionList = new List<ProtoLandExpansionOverride>();
	// Use this for initialization
	void Start () {
        initData();
	}

    void Update()
    {

    }

    public void initData()
    {
        Dictionary<string, ProtoLandExpansion> dictionary = SVProtoDatabase.GetDataByType<ProtoLandExpansion>(true);
        foreach (string id in dictionary.Keys)
        {
            ProtoLandExpansionOverride protoData = new ProtoLandExpansionOverride();
            ProtoLandExpansion tempPro = dictionary[id];
            protoData.id = tempPro.id;
            protoData.buildAmount = tempPro.buildAmount;
            protoData.buildItem = tempPro.buildItem;
            protoData.customErrorText = tempPro.customErrorText;
            protoData.customIcon = tempPro.customIcon;
            protoData.customPurchaseText = tempPro.customPurchaseText;
            protoData.dc_plotContains = tempPro.dc_plotContains;
            protoData.hero = tempPro.hero;
            protoData.lootTableId = tempPro.lootTableId;
            protoData.minUnlockLevelBuyThrough = tempPro.minUnlockLevelBuyThrough;
            protoData.unlockCoins = tempPro.unlockCoins;
            protoData.unlockLevel = tempPro.unlockLevel;
            protoLandExpansionList.Add(protoData);
        }
    }

    public void SaveData()
    {
       
        foreach(ProtoLandExpansionOverride tempPro in protoLandExpansionList)
        {
            // Writes this entry's values back through its own Override.
            tempPro.Override();
        }
        
    }
}
