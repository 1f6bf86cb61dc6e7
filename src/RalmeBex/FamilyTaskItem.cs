/*
 * One row of the family task list: it shows a task's icon, text, progress and remaining
 * submissions, and routes its buttons by task type. Submit sends common tasks to the server,
 * starts a neighbor visit for tree tasks, or opens the small farm for feed and fondle tasks. The
 * help button leads to the needed building, the market or the guide callback. SetUp must run
 * before the buttons, since they read the stored task, config and parent panel and the unlock
 * level it caches. Rewards appear as doobers spawned near the reward origin.
 */
using UnityEngine;
using RalmeBex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalmeBex
{
    public class FamilyTaskItem : MonoBehaviour
    {
        /// <summary>
        /// during is shown while the task is unfinished and finish once it is complete.
        /// </summary>
        public GameObject during, finish;
        public UILabel itemLabel;
        public UISprite duringSprite;
        public UISprite endSprite;
        public UILabel descLabel;
        public UILabel jindu;
        public UISlider slider;
        public UILabel btnDescLabel;
        public UILabel numDescLabel;
        public UILabel ketijiao;
        public FamilyTask _curtask;
        /// <summary>
        /// Config looked up by task type in SetUp.
        /// </summary>
        public FamilyTaskConf conf;
        private FamilyMainPanel _parent;
        public SVDialog FamilyTaskItemShortageDialogPrefab;
        /// <summary>
        /// 引导点击时为购买建筑时购买成功和为召唤动物委派任务到达的时候的回调。
        /// </summary>
        public static Action<TaskType> guidCallback;
        /// <summary>
        /// 家图摘取功能立即瞬移到邻居的家所以必须提前读取邻居信息
        /// </summary>
        public TextAsset blob;


        public void SetUp(FamilyTask task, FamilyMainPanel parent)
        {
            _curtask = task;
            _parent = parent;

            // 已完成
            if (task.currentNum == task.sumNum)
            {
                during.SetActive(false);
                finish.SetActive(true);
            }
            // 未完成
            else
            {
                during.SetActive(true);
                finish.SetActive(false);
            }

            // Config and atlas come from the task type, and both sprites share the same icon.
            conf = FamilyConfManager.instance.getTaskConf(task.taskType);
            UIAtlas atlas = SVUIManager.Instance.GetAtlasForSpriteName(conf.icon, conf.atlasName);
            duringSprite.atlas = atlas;
            duringSprite.spriteName = conf.icon;
            endSprite.atlas = atlas;
            endSprite.spriteName = conf.icon;
            itemLabel.text = conf.item;
            descLabel.text = conf.desc;
            // Task type 0 gets the first pair of button and count label texts; every other type
            // gets the second pair.
            if (conf.taskType.Equals(0))
            {
                btnDescLabel.text = "可提交";
                numDescLabel.text = "数量";
            }
            else
            {
                btnDescLabel.text = "去完成";
                numDescLabel.text = "次数";
            }
            // Remaining submissions for the task; Submit refuses when it is 0 or less.
            ketijiao.text = string.Format(" {0}", task.numPersubmit.ToString());
            jindu.text = string.Format("{0}/{1}", task.currentNum, task.sumNum);
            // Progress is the plain ratio: 3 of 5 shows "3/5" and puts the slider at 0.6.
            slider.sliderValue = (float)task.currentNum / (float)task.sumNum;

			if(conf != null)
			{
                // Caches the jump target's name, icon and unlock level into the private fields
                // that isLevelUnlock reads.
                getToItem(conf.jump, out icon, out name, out UnlockLevel);
			}

        }

        void Refresh(FamilyTask task)
        {
            // Updates for other task types are ignored.
            if (task.taskType != _curtask.taskType)
            {
                return;
            }
            jindu.text = string.Format("{0}/{1}", task.currentNum, task.sumNum);
            slider.sliderValue = (float)task.currentNum / (float)task.sumNum;
        }

        public void Submit()
        {
            TaskType type = (TaskType)conf.taskType;
            // Branches by task type; types other than COMMON, TREE, FEED and FONDLE do nothing.
            if (type.Equals(TaskType.COMMON))
            {
                // The player's inventory count of the task item decides between sending a
                // submission and opening the shortage dialog.
                int cur_num = SVPlayer.Instance.GetInventory("currency").GetCount(conf.itemName);
                if (_curtask.numPersubmit > 0)
                {
                    if (cur_num > 0)
                    {
                        // Shows the waiting tip before sending; if no reply closes it within the
                        // tip's countdown, the timeout shows a notice message.
                        FamilyNetTip.Open();

                        FamilyNetTip.instance.timeoutCallback = () =>
                        {
                            FamilyNetTip.ShowTip(true, LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15"));
                        };
                        FamilyHelper.SendWithoutCallback(NetProtocols.FAMILY_TASK_SUBMIT, "i", conf.id);
                    }
                    else
                    {
                        if (FamilyTaskItemShortageDialogPrefab != null)
                        {
                            GameObject dlg = SVUIManager.Instance.OpenDialog(FamilyTaskItemShortageDialogPrefab);
                            // Passes ShowDoober as the dialog's submission callback.
                            dlg.GetComponent<FamilyTaskItemOutToaster>().SetData(conf, _curtask, (FamilyTaskConf _familyTaskConf) =>
                            {
                                ShowDoober(_familyTaskConf);
                            });
                        }
                    }
                }
                else
                {
                    ToasterHelper.ShowInfoToaster(conf.name + "提交次数达到上限");
                }
            }
            else if (type.Equals(TaskType.TREE))
            {
                if (_curtask.numPersubmit > 0)
                {
                    // Tree tasks are done by visiting the NPC neighbor's farm.
                    visitNpc();
                }
                else
                {
                    ToasterHelper.ShowInfoToaster(conf.name + "偷摘次数达到上限");
                }
            }
            else if (type.Equals(TaskType.FEED) || type.Equals(TaskType.FONDLE))
            {
                if (_curtask.numPersubmit > 0)
                {
                    // The parent panel closes before the small farm dialog opens.
                    SVUIManager.Instance.CloseDialog(_parent.gameObject, false, false);
                    TinyFarmManager.Instance.OpenTinyFarmDialog();

                    // This also completes the quest with that id if it is in progress.
                    ProtoQuest quest = SVQuestManager.Instance.GetQuest("FTUE_Rangeland_01");
                    if (quest != null && quest.runtimeState == ProtoQuestState.IN_PROGRESS)
                    {
                        SVQuestManager.Instance.CompleteQuest(quest);
                    }
                }
                else
                {
                    ToasterHelper.ShowInfoToaster(conf.name + "次数提交达到上限");
                }
            }
        }

        public void OnHelpClick()
        {
            // Finished tasks ignore help clicks.
            if (_curtask.currentNum.Equals(_curtask.sumNum))
            {
                return;
            }
            SVUIManager.Instance.CloseDialog(_parent.gameObject, false, false);
            if (conf.taskType.Equals(0))
            {
                // For type 0 the jump id is looked up among world entities, and the first match
                // gets the camera and a bouncing arrow.
                HashSet<GameObject> gmos = SVEntitiesManager.GetWorldEntitiesByProtoId(conf.jump);
                if (gmos.Count > 0)
                {
                    GameObject gmo = gmos.FirstOrDefault();
                    gotoGameObject = gmo;
                    SVRtsCameraController.FocusCameraAt(gmo.transform.position, 0, null);
                    ShowArrow();
                }
                else
                {
                    // The market preselects the item only when the player's level meets its unlock
                    // level, but it opens either way.
                    if (isLevelUnlock())
                    {
                        MarketBuy.shouldBeActive = true;
                        MarketBuy.itemName = conf.jump;
                    }
                    // open market
                    Market.OpenDialog(conf.jump);
                }
            }
            else
            {
                // Non-zero types are passed to the static guide callback as a TaskType.
                RaiseGuidArrowShow((TaskType)conf.taskType);
            }
        }

        /// <summary>
        /// Shared by every row, so the latest target replaces the earlier one, and HideArrow
        /// detaches whichever is current.
        /// </summary>
        private static GameObject gotoGameObject;

        public void ShowArrow()
        {
            BouncyArrow.AttachArrow(gotoGameObject, BouncyArrow.ArrowDirection.Down, 0f, 0f);
            SVEngineNotifications.UIFrozen += HideArrow;
        }

        public bool isLevelUnlock()
        {
            // Uses the level cached by getToItem in SetUp. An id found in no prototype table gives
            // 0, which any level at or above 0 meets.
            return SVLevelManager.Instance.Level >= UnlockLevel;
        }
        private string icon;
        private string name;
        private int UnlockLevel;
        public void getToItem(string id, out string icon, out string name, out int unLockLevel)
        {
            // Prototype tables are tried in the order mill, workshop, ruin, and the first that has
            // the id supplies all three values.
            if (SVProtoDatabase.GetDataByTypeAndId<ProtoMill>(id) != null)
            {
                name = SVProtoDatabase.GetDataByTypeAndId<ProtoMill>(id).GetItemName();
                icon = SVProtoDatabase.GetDataByTypeAndId<ProtoMill>(id).icon;
                unLockLevel = SVProtoDatabase.GetDataByTypeAndId<ProtoMill>(id).levelUnlock;
            }
            else if (SVProtoDatabase.GetDataByTypeAndId<ProtoWorkshop>(id) != null)
            {
                name = SVProtoDatabase.GetDataByTypeAndId<ProtoWorkshop>(id).GetItemName();
                icon = SVProtoDatabase.GetDataByTypeAndId<ProtoWorkshop>(id).icon;
                unLockLevel = SVProtoDatabase.GetDataByTypeAndId<ProtoWorkshop>(id).levelUnlock;
            }
            else if (SVProtoDatabase.GetDataByTypeAndId<ProtoRuin>(id) != null)
            {
                name = SVProtoDatabase.GetDataByTypeAndId<ProtoRuin>(id).GetItemName();
                icon = SVProtoDatabase.GetDataByTypeAndId<ProtoRuin>(id).icon;
                unLockLevel = SVProtoDatabase.GetDataByTypeAndId<ProtoRuin>(id).levelUnlock;
            }
            else
            {
                // If nothing matches, name and icon are null and the unlock level is 0.
                name = null;
                icon = null;
                unLockLevel = 0;
            }
        }

        public void HideArrow(bool frozen)
        {
            BouncyArrow.DetachArrow(gotoGameObject);
            // Unsubscribes itself, so the arrow lasts until the first UI freeze notification.
            SVEngineNotifications.UIFrozen -= HideArrow;
        }

        public void RaiseGuidArrowShow(TaskType type)
        {
            if (guidCallback != null)
            {
                guidCallback(type);
            }
        }

        public void visitNpc()
        {
            // No NPC friend info means no visit.
            FriendInfo npcFriend = FriendInfo.GetNPCInfo();
            if (npcFriend == null)
            {
                return;
            }

            // Stash friend info so it's available for the visit
            NeighborVisitManager.curFriendInfo = npcFriend;

            // Get neighbor blob data             
            byte[] decompressed = SVBlobIO.decodeCompressed(SVBlobIO.doDecode(blob.bytes));

            // Write blob info to local storage
            SVBlobIO io = new SVBlobIO("FriendBlob", false);
            // The embedded blob is decoded, decompressed and written to local storage immediately,
            // so the neighbor data is in place before the delayed visit starts.
            io.CompressedContents = decompressed;
            io.WriteContentsToLocalStorageImmediate();

            // Close dailog
            SVUIManager.Instance.CloseAllDialogs(false);

            // Visit friends farm
            NeighborVisitManager.Instance.DelayedVisit();
            UIRoot.yunShow(true);
        }
        public Transform spawnPoint;
        /// <summary>
        /// 家族任务的收获奖励
        /// </summary>
        /// <param name="familyTaskConf"></param>
        private void ShowSpawnText(FamilyTaskConf familyTaskConf)
        {
            if (familyTaskConf != null)
            {
                // Shows coin and contribution fly-off texts at the spawn point and adds the coins
                // to currency; the contribution is only displayed.
                int coins = familyTaskConf.submitCoins;
                int xp = familyTaskConf.submitXp;
                SVFlyOffTextManager.Instance.SpawnText(string.Format("+{0}金币", coins), spawnPoint.position, 1.5f
                    , new Color(1.0f, 1.0f, 0.0f), false, true);
                SVFlyOffTextManager.Instance.SpawnText(string.Format("+{0}贡献值", xp), spawnPoint.position, 1.5f
                    , new Color(1.0f, 1.0f, 0.0f), false, true);
                InventoryHelper.Currency.Add("coin", (int)coins, "FamilyTaskItem", false);
            }
        }

        public GameObject iconRewardCoins;
        public GameObject iconRewardXp;
        public GameObject RewardOrigin;
        //掉落动画，金币动物经验
        public void ShowDoober(FamilyTaskConf familyTaskConf)
        {
            // Doobers start at the reward origin, or at this row when none is set, at z -1. Each
            // one gets its index and the reward total.
            Vector3 iconpos = RewardOrigin == null ? transform.position : RewardOrigin.transform.position;
            int i = 0;
            foreach (Currency.Item item in familyTaskConf.rewards)
            {
                DooberReward(new Vector3(iconpos.x, iconpos.y, -1), item.key, item.amount, familyTaskConf.rewards.Count, i);
                i = i + 1;
            }
        }
        protected void TaskDooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0,bool change = true,string spriteName = "",string altasName = "")
        {
            // Uses the family task doober factory and the TaskDoober component, with optional
            // sprite and atlas overrides.
            GameObject selectedObject = SVUIManager.Instance.CreateFamilyTaskRewardDoober(item, amount, loc, 0, false, doorAmount, index, change, spriteName, altasName);

            TaskDoober doober = selectedObject.GetComponent<TaskDoober>();
            doober.transform.position = loc; //force the position so that all the doobers are not at the same exact place
            doober.pauseTime = 1.0f;
            doober.textColor = new Color(1f, 1f, 1f, 0);
            doober.enableDooberSize = false;
        }
        /// <summary>
        /// Same setup as TaskDooberReward, but through the general doober factory and the MyDoober
        /// component.
        /// </summary>
        protected void DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
        {
            GameObject selectedObject = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0, false, doorAmount, index, false);

            MyDoober doober = selectedObject.GetComponent<MyDoober>();
            doober.transform.position = loc; //force the position so that all the doobers are not at the same exact place
            doober.pauseTime = 1.0f;
            doober.textColor = new Color(1f, 1f, 1f, 0);
            doober.enableDooberSize = false;

        }
    }
}
