/*
 * Loads the daily task and reward tables from an XML text asset under Resources into two
 * dictionaries keyed by id, and records the highest reward threshold. Awake sets the static
 * instance and loads at once, so EverydayWorkManager can read workConfig, workReward and
 * workRewardMaxPoint afterwards.
 */
using UnityEngine;
using System.Collections.Generic;


public class EverydayWorkConfigManager : MonoBehaviour
{
    public static EverydayWorkConfigManager instance;

    public string EverydayWorkConfigPath = "Xml/EverydayWorkConfig";
    public string EverydayWorkConfigPath_Google = "Xml/EverydayWorkConfig_Google";

    public Dictionary<int, EverydayWorkItem> workConfig;
    public Dictionary<int, EverydayWorkReward> workReward;

    public int workRewardMaxPoint = 0;
    public void Awake()
    {
        instance = this;
        InitEverydayWorkConfig();
    }

    public void InitEverydayWorkConfig()
    {
        string resource = EverydayWorkConfigPath;
        // Android builds with GoogleSymble.isGoogle set read the _Google variant of the table.
        if (Application.platform == RuntimePlatform.Android && GoogleSymble.isGoogle)
        {
            resource = EverydayWorkConfigPath_Google;
        }
        TextAsset textAsset = Resources.Load<TextAsset>(resource);
        // A missing asset leaves the dictionaries as they were, which is null on a first call.
        if (textAsset == null) {
        	return;
        }
        // Existing dictionaries are kept and not cleared, so an id already present, whether
        // repeated in the file or loaded by a second call, makes Dictionary.Add throw.
        if (workConfig == null)
        {
            workConfig = new Dictionary<int, EverydayWorkItem>();
        }

        if(workReward == null){
            workReward = new Dictionary<int, EverydayWorkReward>();
        }
        workRewardMaxPoint = 0;
        XMLParser parser = new XMLParser();
        XMLNode xmlNode = parser.Parse(textAsset.text);

        XMLNodeList nodeList = xmlNode.GetNodeList("EverydayWorkList>0>EverydayWork");

        foreach (XMLNode node in nodeList)
        {
            EverydayWorkItem item = new EverydayWorkItem();
            item.id = System.Convert.ToInt32(node.GetValue("@id"));
            item.times = System.Convert.ToInt32(node.GetValue("@times"));
            item.point = System.Convert.ToInt32(node.GetValue("@point"));
            item.description = node.GetValue("@description");
            item.descDetail = node.GetValue("@descDetail");
            item.icon = node.GetValue("@icon");
            item.icon_En = node.GetValue("@icon_En");
            workConfig.Add(item.id, item);
        }

        XMLNodeList nodeList2 = xmlNode.GetNodeList("EverydayWorkList>0>EverydayWorkReward");
        foreach (XMLNode node in nodeList2)
        {
        	EverydayWorkReward item = new EverydayWorkReward();
        	item.id = System.Convert.ToInt32(node.GetValue("@id"));
        	item.needPoint = System.Convert.ToInt32(node.GetValue("@needPoint"));
        	item.rewardCount = System.Convert.ToInt32(node.GetValue("@rewardCount"));
        	item.rewardItem = node.GetValue("@rewardItem");
        	workReward.Add(item.id,item);
        	// Ends as the largest needPoint; needPoint values 20, 50 and 100 give 100, which
        	// getNormalizedPoint divides by.
        	workRewardMaxPoint = Mathf.Max(workRewardMaxPoint, item.needPoint);
        }
    }
}
