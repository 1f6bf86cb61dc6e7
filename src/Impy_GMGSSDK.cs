/*
 * Turns SDK server rewards into in-game grants and answers the SDK's other queries.
 * OnGotServerData hands the reward list to DooberReward. DooberReward resolves each item id
 * through the IAP item table. Pet and level-up rewards are applied directly and skipped from
 * display. Every other reward, icons included, is collected and then spawned as an immediately
 * granted doober, and the user blob is saved once at the end. The remaining callbacks return fixed
 * values or forward a mail count.
 */
using System;
using System.Collections.Generic;
using Ionic.Zlib;
using UnityEngine;


public class Impy_GMGSSDK : global::SDKCallback
{
    /// <summary>
    /// Only the item list is used; the data string is not read.
    /// </summary>
    public void OnGotServerData(string data,List<GRewardItem> items)
    {
       
        DooberReward(items);
    }

    void DooberReward(List<GRewardItem>items)
{
    // A null or empty list grants nothing and skips the save.
    if(items == null ||items.Count <= 0)
    {
        return;
    }
    Dictionary<string,int>rewardItemDic = new Dictionary<string, int>();
    foreach( GRewardItem item in items)
    {
      int itemID = (int)item.itemId;
      int count = (int)item.count;
     Items itmesXXXX = null;
      // TryGetValue leaves the local null for an unknown id, so the next check skips it.
      IAPManager_New.Instance.ItemsList.TryGetValue(itemID,out itmesXXXX);;
        if(itmesXXXX == null)
        {
            continue;
        }
       if(itmesXXXX.id == "null")
        {
            continue;
        }
      // The pet id is the text after the prefix, e.g. "buyrole12" unlocks the pet whose id is 12;
      // a non-numeric suffix makes int.Parse throw.
      if(itmesXXXX.id.StartsWith("buyrole"))
     {
           var temPetList = PetManager.allPetList;
           
           LtLog.Info("petDicCount" + temPetList.Count);
           foreach(Pet temp in temPetList.Values)
           {
               if( temp.id== int.Parse(itmesXXXX.id.Replace("buyrole","")))
               {
                   LtLog.Info("unlockName:" + temp.name);
                   temp.IsLock = false;
               }
           }

            continue;
      }

      if(itmesXXXX.id.Equals("levelup"))
      {
          int curXP = SVLevelManager.XPCount;
          int curLevel = SVLevelManager.CurLevel;
          ProtoLevel curXPobj = SVProtoDatabase.GetProtoLevelForLevel(curLevel);
          ProtoLevel nextXPobj = SVProtoDatabase.GetProtoLevelForLevel(curLevel+1);
          // Grants exactly the XP still missing for the next level, e.g. requirements 100 and 250
          // with 180 XP give 80 into the level, a 150 span and 70 added, landing on 250.
          int curLevelXPCount = curXP - curXPobj.xpRequirement;
          int nextXPCount = nextXPobj.xpRequirement - curXPobj.xpRequirement;
          int temCOunt = nextXPCount - curLevelXPCount;

                                     
          InventoryHelper.Currency.Add("xp",temCOunt,string.Empty,false);


          continue;
      }
      // Icons are unlocked the same way as pets, e.g. "icon5" unlocks icon 5, but they fall
      // through and are also shown as a doober.
      if(itmesXXXX.id.StartsWith("icon"))
      {
          var temIconList = IconManager.allIconList;
           foreach(Icon temp in temIconList.Values)
           {
               if( temp.id== int.Parse(itmesXXXX.id.Replace("icon","")))
               {
                  temp.IsLock = false;
               }
           }
      }
            // Dictionary.Add throws if the same item id appears twice in one batch.
            rewardItemDic.Add(itmesXXXX.id,count);
           
              
            
    }



      Vector3 pos  = new	Vector3(0f,0f,-1f);
     int num = 0;
      foreach(KeyValuePair<string,int> kvp in rewardItemDic)
      {
             // num is this doober's index and the dictionary count is the total, so the UI manager
             // can lay out the batch.
             GameObject cur  = SVUIManager.Instance.CreateMyDoober(kvp.Key,kvp.Value,pos,0f,false,rewardItemDic.Count,num);
       
      MyDoober doober = cur.GetComponent<MyDoober>();

      doober.transform.position = new Vector3(0f, 0f, -1f);
      doober.pauseTime = 1f;
      doober.enableDooberSize = false;
      // Grants the reward on creation instead of waiting for the doober to be collected.
      doober.grantImmediately = true;
      doober.sysLanguage = LanguageMgr.Instance.CurLanguageType;

      num = num + 1;
      }
      // Saved once after every doober has been created and granted.
      SVGameManager.Instance.SaveUserBlob();
}
  public void UseUIMode(int modeId)
        {
        }

        public string  GetUserData()
        {
            // Fixed value in the "id_a_b" comma-separated form.
            string result = "100_1_5,101_1_3,102_1_1,103_0_0,104_0_0";
            return result;
        }


        public void OnMailCountChanged(int count)
        {
            // The callback is optional, so a count with no listener is dropped.
            if(GameCenter.Instance.MailNeverReadAmountCallback != null)
            {
                GameCenter.Instance.MailNeverReadAmountCallback(count);
            }
          
        }
        public int GetGameLevel(bool isMax)
        {
            return 1;
        }


        public int GetMaxScore()
        {
            return 111;
        }


        
        public void JumpPage(string data)
        {
        }

        public void ShowTips(string tip)
        {
        }

    
}
