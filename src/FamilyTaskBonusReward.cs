/*
 * Opens one family-task bonus chest per click. It pays keys for the current opening round, draws
 * distinct random rewards from that round's config, spawns reward doobers, advances the shared
 * round counter on the dialog and raises a static event. The dialog singleton supplies both the
 * round number and its rewards, so it must exist before a click. A chest opens once; later clicks
 * only show a toast.
 */
using UnityEngine;
using System.Collections.Generic;
using RalmeBex;

public class FamilyTaskBonusReward : MonoBehaviour
{
    private bool isOpened;
    public FarmStorageType Type;
    public GameObject boxOpenObj;
    public GameObject boxCloseObj;
    public UISprite iconReward;
    private List<FamilyTaskRewardConf> showRewardsList = new List<FamilyTaskRewardConf>();
    private int _totalPurchaseCost;

    public static event System.Action finishOpenBoxCallback;

    private void OnClick()
    {
        if (!isOpened) 
        {
            int time = FamilyTaskBonusRewardsDialog.Instance.curOpenTime;
            List< FamilyTaskRewardConf> TaskRewardsBytime = FamilyTaskBonusRewardsDialog.Instance.GetTaskRewardsListByOpenTime(time);
            if (TaskRewardsBytime != null)
            {
                // The cost and the reward count are both read from the round's first config entry.
                int cost = TaskRewardsBytime[0].cost;
                SVInventory inventory = SVPlayer.Instance.GetInventory("currency");
                int Number = inventory.GetCount("key");
                if (cost <= Number)
                {
                    inventory.Remove("key", cost, "FamilyTaskItem");                    
                    int num = TaskRewardsBytime[0].rawardNum;
                    // Draws random entries until num distinct ones are collected, skipping
                    // repeats. With 4 entries and num 2, rolls of 1, 1, 3 give entries 1 and 3.
                    do {
                        int k = Random.Range(0, TaskRewardsBytime.Count);

                        if (!showRewardsList.Contains(TaskRewardsBytime[k]))
                        {
                            showRewardsList.Add(TaskRewardsBytime[k]);                            
                        }
                    } while (showRewardsList.Count < num);
                  
                    for (int i = 0; i < showRewardsList.Count; i++)
                    {
                        Vector3 iconpos = iconReward == null ? transform.position : iconReward.transform.position;                        
                        TaskDooberReward(new Vector3(iconpos.x, iconpos.y, -1), showRewardsList[i].itemName, showRewardsList[i].count, showRewardsList.Count, i);
                    }
                    // Advancing the round makes the next chest use the next round's cost and
                    // reward pool.
                    FamilyTaskBonusRewardsDialog.Instance.curOpenTime++;
                    isOpened = true;
                    PlayOpenBoxAnim();
                    if (finishOpenBoxCallback != null)
                    {
                        finishOpenBoxCallback();
                    }
                }
                else 
                {
                    // With too few keys, the gift purchase dialog opens and nothing is spent.
                    IAPManager_New.Instance.OpenGiftDialog(3, (int)IAPManager_New.IAPShowType.FamilyTaskGold, false, false, false, true);
                }
            }
        }
        else 
        {
            ToasterHelper.ShowInfoToaster("该宝箱已打开！");
        }
    }
    
    private void PlayOpenBoxAnim()
    {
        boxCloseObj.SetActive(false);
        boxOpenObj.SetActive(true);
    }
    
    protected void TaskDooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
    {
        GameObject selectedObject = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0, false, doorAmount, index, false);

        MyDoober doober = selectedObject.GetComponent<MyDoober>();
        doober.transform.position = loc; //force the position so that all the doobers are not at the same exact place
        doober.pauseTime = 1.0f;
        doober.textColor = new Color(1f, 1f, 1f, 0);
        doober.enableDooberSize = false;
    }   
}
