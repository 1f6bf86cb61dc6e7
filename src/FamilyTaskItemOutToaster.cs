/*
 * Dialog shown when a task lacks items: it displays the task's item, name and cost, and offers to
 * go find the item or buy it with keys. SetData must run first, since the buttons read the stored
 * config and task. The go path points the camera at a matching world entity with a bouncing arrow
 * or opens the encyclopedia dialog. Other task types are handed to the static guide callback.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using RalmeBex;

public class FamilyTaskItemOutToaster : MonoBehaviour
{
    public UILabel labelName;

    public UILabel labelDesc;
    public UISprite icon;
    public UILabel labelCost;
    public FamilyTaskConf _conf;
    public FamilyTask _familyTask;
    public SVDialog tuJianDialog;
    private static GameObject gotoGameObject;
    /// <summary>
    /// 引导时为购买建筑时购买成功的回调。
    /// </summary>
    public static System.Action<RalmeBex.TaskType> guidCallback;
    public GameObject dialogClose;
    /// <summary>
    /// 任务提交成功后的回调
    /// </summary>
    public System.Action<FamilyTaskConf> toasterTaskSubmitedCallback;

    private string param;
    public void SetData(FamilyTaskConf data, FamilyTask familyTask, System.Action<FamilyTaskConf> callBack)
    {
        // A null argument keeps the previously stored config or task.
        if (data != null)
        {
            _conf = data;
        }
        if (familyTask != null)
        {
            _familyTask = familyTask;
        }
        if (labelName != null)
        {
            labelName.text = _conf.name;
        }
        if (labelDesc != null)
        {
            labelDesc.text = _conf.name + "不足";
        }
        if (icon != null)
        {
            icon.spriteName = _conf.icon;
            icon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(_conf.icon, _conf.atlasName);
        }
        if (labelCost != null)
        {
            labelCost.text = data.cost.ToString();
        }

        param = _conf.itemName;
        toasterTaskSubmitedCallback = callBack;
    }

    public void OnGoButtonClick()
    {
        SVUIManager.Instance.CloseAllDialogs(true);
        string id = _conf.jump;
        // For task type 0 the jump field is used as a world entity prototype id, and the first
        // match found gets the camera and the arrow.
        if (_conf.taskType.Equals(0))
        {
            HashSet<GameObject> gmos = SVEntitiesManager.GetWorldEntitiesByProtoId(id);
            if (gmos.Count > 0)
            {
                GameObject gmo = gmos.FirstOrDefault();
                gotoGameObject = gmo;

                SVRtsCameraController.FocusCameraAt(gmo.transform.position, 0, null);
                FamilyTaskItemOutToaster.ShowArrow();
            }
            else
            {
                // If no such entity is in the world, the encyclopedia dialog opens on the item
                // name saved in SetData.
                SVUIManager.Instance.OpenDialog(tuJianDialog).GetComponent<TuJianDialog>().Setup(param);
            }
        }
        else
        {
            if (guidCallback != null)
            {
                guidCallback((TaskType)_conf.taskType);
            }
        }
    }

    public static void ShowArrow()
    {
        BouncyArrow.AttachArrow(gotoGameObject, BouncyArrow.ArrowDirection.Down, 0f, 0f);
        // The arrow target is static and shared, and HideArrow unsubscribes itself, so the arrow
        // is removed on the first UI freeze notification.
        SVEngineNotifications.UIFrozen += HideArrow;
    }

    public static void HideArrow(bool frozen)
    {
        BouncyArrow.DetachArrow(gotoGameObject);
        SVEngineNotifications.UIFrozen -= HideArrow;
    }

    public void OnBuyButtonClick()
    {
        int task_cost = _conf.cost;
        SVInventory inventory = SVPlayer.Instance.GetInventory("currency");
        int diamond_count = inventory.GetCount("key");
        if (diamond_count >= task_cost)
        {
            if (_familyTask.numPersubmit > 0)
            {
            }
            else
            {
                ToasterHelper.ShowInfoToaster(_conf.name + "提交次数达到上限");
            }
        }
        else
        {
            // With too few keys, the gift purchase dialog opens.
            IAPManager_New.Instance.OpenGiftDialog(3, (int)IAPManager_New.IAPShowType.FamilyTaskDiamond, false, false, false, true);
        }
    }
}
