/*
 * Represents one daily task row. Init shows its description, progress, points and icon, and swaps
 * the join button for a finished marker once the done count reaches item.times. The row refreshes
 * itself on every task-done event. SortItem and the static sortIndex reorder siblings so that
 * unfinished rows come first, in call order, and finished ones go last; ResetSortIndex starts a
 * new pass. OnJoinClick closes dialogs and, by task type, opens a dialog, starts a share, or pans
 * the camera to a scene object and attaches a bouncing arrow that is removed on the next tap or UI
 * freeze.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class EverydayWorkUIItem : MonoBehaviour
{
    public UILabel descText;
    public UILabel countText;

    public string countTextFormat;

    public UILabel pointText;

    public string pointTextFormat;

    public UISprite icon;

    public EverydayWorkManager.EverydayWorkType taskType;

    /// <summary>
    /// Start does not call Init, so this must be filled by an outside Init call before task-done
    /// events can refresh the row.
    /// </summary>
    public EverydayWorkItem item;

    public GameObject joinBtn;

    public SVDialog detailDialog;

    public GameObject fishedTip;

    public void Start()
    {
        // Only task-done is tracked; the handler reruns Init with the stored item.
        EverydayWorkManager.instance.OnWorkItemDoneEvent += instance_OnWorkItemDoneEvent;
    }

    public void OnDestroy()
    {
        EverydayWorkManager.instance.OnWorkItemDoneEvent -= instance_OnWorkItemDoneEvent;
    }

    void instance_OnWorkItemDoneEvent(EverydayWorkManager.EverydayWorkType obj)
    {
        Init(item);
    }

    /// <summary>
    /// Call before each pass of SortItem calls, otherwise unfinished rows continue from the
    /// previous pass's index.
    /// </summary>
    public static void ResetSortIndex()
    {
        sortIndex = 0;
    }

    public void Init( EverydayWorkItem item )
    {
        this.item = item;
        // The item id is cast straight to the task type, so config ids must match the enum values.
        taskType = (EverydayWorkManager.EverydayWorkType)item.id;
        descText.text = LanguageConfManager.Instance.GetLanguageStrByKey(item.description);

        LanguageLocalization langcom = descText.GetComponent<LanguageLocalization>();
        // Pointing the localization component at a per-id key keeps the text tied to this task
        // when it is relocalized.
        if (langcom != null)
            langcom.key = "EveryDayWorkItem_" + item.id;

        if (countText != null)
        {
            // 完成进度
            countText.text = string.Format(countTextFormat, EverydayWorkManager.instance.getTaskDoneTimes(item.id), item.times);
        }

        if (pointText != null)
        {
            // Earned versus maximum points: done times × item.point out of item.point ×
            // item.times; e.g. 2 of 5 done at 10 points each gives 20 and 50.
            pointText.text = string.Format(pointTextFormat, EverydayWorkManager.instance.getTaskDoneTimes(item.id) * item.point, item.point * item.times);
        }

		// The Chinese icon is used only for Chinese; any other language uses icon_En, and the
		// "re"/"En_re" icons switch to "Jpn_re" when the game language is Japanese.
		string iconName = LanguageMgr.Instance.CurLanguageType == SystemLanguage.Chinese ? item.icon : item.icon_En;
        if (iconName.Equals("re") || iconName.Equals("En_re"))
        {
            if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese)
            {
                iconName = "Jpn_re";
            }
        }
        UIAtlas temp = SVUIManager.Instance.GetAtlasForSpriteName(iconName);
        // The atlas is replaced only when a lookup succeeds; the sprite name is set either way.
        if (temp != null)
        {
            icon.atlas = temp;
        }
        icon.spriteName = iconName;
        icon.MakePixelPerfect();
        // Done count at or above item.times counts as finished.
        if (EverydayWorkManager.instance.getTaskDoneTimes(item.id) >= item.times)
        {
            joinBtn.SetActive(false);
            fishedTip.SetActive(true);
        }
        else
        {
            joinBtn.SetActive(true);
            fishedTip.SetActive(false);
        }
    }

    /// <summary>
    /// Shared by all rows: the sibling index the next unfinished row will take.
    /// </summary>
    private static int sortIndex = 0;

    /// <summary>
    /// Example: after a reset, calling this on rows A (unfinished), B (finished), C (unfinished) in
    /// that order puts A at index 0 and C at index 1, with B last.
    /// </summary>
    public void SortItem()
    {
        if (EverydayWorkManager.instance.getTaskDoneTimes(item.id) >= item.times)
        {
            transform.SetAsLastSibling();
        }
        else
        {
            transform.SetSiblingIndex(sortIndex);
            sortIndex++;
        }
    }

    public void OnJoinClick()
    {
        // Finished tasks ignore the click.
        if (EverydayWorkManager.instance.getTaskDoneTimes(item.id) >= item.times)
        {
            return;
        }
        SVUIManager.Instance.CloseAllDialogs();
        // Cleared so that only a target found by this click gets the camera focus and arrow.
        panTarget = null;
        switch (taskType)
        {
            case EverydayWorkManager.EverydayWorkType.种植:
            case EverydayWorkManager.EverydayWorkType.饲养:
            case EverydayWorkManager.EverydayWorkType.生产:
                // The task type's int value selects matching entities; the first one returned
                // becomes the target.
                List<GameObject> objs = SVEntitiesManager.Instance.getEntitiesForGuidWork((int)taskType);
                if (objs.Count > 0)
                {
                    panTarget = objs[0];
                }
                break;
            case EverydayWorkManager.EverydayWorkType.好友:
                {
                    var go = Resources.Load("ui/prefabs/friend/FriendMainDialog") as GameObject;
                    var d = go.GetComponent<SVDialog>();
                    SVUIManager.Instance.OpenDialog(d);
                }
                break;
            case EverydayWorkManager.EverydayWorkType.钓鱼:
                LtLog.Warning("TODO here!");
                break;
            case EverydayWorkManager.EverydayWorkType.挖矿:
                panTarget = GameActionUtils.FindObjectByName("Mine_01");
                break;
            case EverydayWorkManager.EverydayWorkType.订单:
                panTarget = GameActionUtils.FindObjectByName("Order_Board_01");
                break;
            case EverydayWorkManager.EverydayWorkType.超市上货:
                break;
            case EverydayWorkManager.EverydayWorkType.飞机订单:
                panTarget = GameActionUtils.FindObjectByName("Wholesaler_01");
                break;
            case EverydayWorkManager.EverydayWorkType.分享:
                string str = "{\"title\":\"模拟便利店\",\"content\":\"好玩到停不下来的便利店经营类游戏，还等什么，赶快下载体验吧！\"}";
                // Sharing goes through ShareGoogle only when GoogleSymble.isGoogle is set.
                if (GoogleSymble.isGoogle)
                {
                    ShareGoogle();
                }
                break;
            case EverydayWorkManager.EverydayWorkType.牧场:
                break;
            case EverydayWorkManager.EverydayWorkType.套牛:
                SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("TinyGame/CatchCow"));
                break;
            case EverydayWorkManager.EverydayWorkType.家族任务:
                break;
            case EverydayWorkManager.EverydayWorkType.超级寻宝家:
                panTarget = GameActionUtils.FindObjectByName("Sunny_Glade_01");
                break;
            case EverydayWorkManager.EverydayWorkType.摊位大亨:
                panTarget = GameActionUtils.FindObjectByName("Market_Stand_01");
                break;
            case EverydayWorkManager.EverydayWorkType.好友成群:
                break;
            case EverydayWorkManager.EverydayWorkType.排行榜:
                break;
            default:
                break;
        }

        // Focuses the camera on the target, attaches a downward arrow and registers the handlers
        // that remove it.
        if(panTarget != null)
        {
            SVRtsCameraController.FocusCameraAt(panTarget.transform.position, 0f, null, 1f);
            BouncyArrow.AttachArrow(panTarget, BouncyArrow.ArrowDirection.Down);
            RegisterResetArrow();
        }
    }

    /// <summary>
    /// ShareFaceBook is the completion callback.
    /// </summary>
    private void ShareGoogle()
    {
        GMGSDK.ShareFacebookDynmic(ShareFaceBook);
    }

    /// <summary>
    /// Toasts success or failure, but in both cases reports the share task done and refreshes the
    /// row.
    /// </summary>
    private void ShareFaceBook(bool result)
    {
        if (result)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ShareSuccess"), 1.5f);
        }
        else
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ShareFail"), 1.5f);
        }
        EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.分享);
        Init(item);
    }

    /// <summary>
    /// Copies share.jpg from streaming assets to shareImagePath when no file exists there; a failed
    /// load shows its error in a toast.
    /// </summary>
    private IEnumerator UpdateImage(string shareImagePath)
    {
        if (!File.Exists(shareImagePath))
        {
            WWW shareTex = new WWW(Application.streamingAssetsPath + "/share.jpg");
            yield return shareTex;
            if (shareTex.isDone && string.IsNullOrEmpty(shareTex.error))
                File.WriteAllBytes(shareImagePath, shareTex.bytes);
            else
                ToasterHelper.ShowInfoToaster(shareTex.error);
        }
    }

    /// <summary>
    /// Static so that the static handlers can detach the arrow even after this row is gone; it
    /// holds only the latest target.
    /// </summary>
    private static GameObject panTarget = null;

    /// <summary>
    /// Both subscriptions are undone together in HideArrow.
    /// </summary>
    private static void RegisterResetArrow()
    {
        SVEngineNotifications.UIFrozen += HideArrow;
        PlayStateTapGestureHandler.Instance.hanlers += OnTaped;
    }

    private static void OnTaped(SVGestureEvent obj)
    {
        if(obj is SVTapEvent)
        {
            HideArrow(true);
        }
    }

    /// <summary>
    /// Acts only when frozen is true: it detaches the arrow and unsubscribes both handlers, so each
    /// registration is matched by one removal.
    /// </summary>
    public static void HideArrow(bool frozen)
    {
        if (frozen)
        {
            BouncyArrow.DetachArrow(panTarget);
            SVEngineNotifications.UIFrozen -= HideArrow;
            PlayStateTapGestureHandler.Instance.hanlers -= OnTaped;
        }
    }

    /// <summary>
    /// The dialog is opened first, then filled through the static EverydayWorkDetailDiaog.instance
    /// with this row's item.
    /// </summary>
    public void OnDetailClick()
    {
        SVUIManager.Instance.OpenDialog(detailDialog);
        EverydayWorkDetailDiaog.instance.Init(item);
    }
}
