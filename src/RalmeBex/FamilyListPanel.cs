/*
 * Lists families the player can join. Awake picks up to familyCount families from the manager's
 * cached list. Start, also called again after each reply, clears stored applications and adds one
 * row per chosen family. TryGetFamilyList checks reachability, asks SocketManager to send, then
 * sends the list request and starts a 10-second timeout. The 820 handler calls GotFamilyList,
 * which marks the reply, stops the timeout and rebuilds the rows. One-click apply joins the first
 * chosen family when it is not full.
 */
using LTComm;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RalmeBex
{
    public class FamilyListPanel : MonoBehaviour
    {

        public SVDialog CreateFamilyDialog;
        public SVDialog familyMainDialog;
        public FamilyListItem familyListItem;
        public GameObject spinnerSun;
        public UILabel lblNetError;

        public UIGrid grid; //滚动条

        public static FamilyListPanel instance;

        public int gettedList = 0;//菊花转交界面前置为0，收到响应置为1，界面销毁和摧毁为负

        /// <summary>
        /// The most families shown at once; 9 by default.
        /// </summary>
        public int familyCount = 9;

        public int requestPageid = 0;

        public Dictionary<ulong, FamilyItem> familyList;
        public List<FamilyItem> unFullFamilyList;

        private void Awake()
        {
            instance = this;
            familyList = new Dictionary<ulong, FamilyItem>(10);
            unFullFamilyList = new List<FamilyItem>();
            // Rows come from whatever list the manager already holds, which may be empty before
            // any reply.
            InitFamilyList(LTComm.Singleton<FamilyInfoMgr>.Instance.mFamilyItem, familyCount);
        }

        void OnEnable()
        {
            FamilyMainPanel.curPage = "家族列表界面";
        }

        void Start()
        {
            // Applications are dropped each time the rows are built, so every row starts with the
            // apply button.
            LTComm.Singleton<FamilyInfoMgr>.Instance.hasApplies.Clear();
            for (int i = 0; i < unFullFamilyList.Count; i++)
            {
                FamilyListItem item = NGUITools.AddChild(grid.gameObject, familyListItem.gameObject).GetComponent<FamilyListItem>();
                item.SetUp((FamilyItem)unFullFamilyList[i]);
            }

            grid.Reposition();
        }

        /// <summary>
        /// 一键推荐
        /// </summary>
        private void OnDirectlyApply()
        {
            FamilyItem family = GetOneFamily();
            if (family != null)
            {
                FamilyHelper.Send(NetProtocols.FAMILY_JOIN, code =>
                {
                    LTComm.Singleton<FamilyInfoMgr>.Instance.SaveHasApplies(family);
                    SVUIManager.Instance.CloseAllDialogs();
                    SVUIManager.Instance.OpenCustomDialog<FamilyMainPanel>();
                }, null, "i", family.id);
            }
        }
        /// <summary>
        /// 获取筛选后的随机一个家族
        /// </summary>
        /// <returns></returns>
        private FamilyItem GetOneFamily()
        {
            // Only the first chosen family is tried. InitFamilyList puts non-full families first,
            // so a full first entry means every chosen family is full.
            if (unFullFamilyList.Count > 0)
            {
                if (unFullFamilyList[0].memberAmount != unFullFamilyList[0].memberAmountLimit)
                {
                    return unFullFamilyList[0];
                }
            }
            return null;
        }

        /// <summary>
        /// 弹出创建家族窗口
        /// </summary>
        private void OnCreateFamily()
        {
            SVUIManager.Instance.OpenDialog(CreateFamilyDialog);
        }


        /// <summary>
        /// 获取家族列表
        /// </summary>
        [ContextMenu("读取家族列表")]
        private void TryGetFamilyList()
        {
            spinnerSun.SetActive(false);
            lblNetError.gameObject.SetActive(false);
            #region //连接家族服务器之前要看网络连不连的上
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                spinnerSun.SetActive(false);
                ToasterHelper.ShowInfoToaster("连接服务器失败，请稍后重试");
                lblNetError.gameObject.SetActive(true);
                lblNetError.text = "连接服务器失败，请稍后重试";
                LtLog.Info("net", "连接服务器失败，请稍后重试");
                spinnerSun.SetActive(false);
                return;
            }
            #endregion
            // An empty result leads to the request; any other result is shown as the error text.
            SocketManager.Instance.TrySend((result) =>
            {
                // A destroyed panel's spinner compares equal to null in Unity, so in that case the
                // callback does nothing.
                if (spinnerSun != null)
                {
                    if (result == string.Empty)
                    {
                        lblNetError.gameObject.SetActive(false);
                        spinnerSun.SetActive(true);
                        LtLog.Info("net", "to request family list");
                        // The timeout starts before the request is sent, so it covers the whole
                        // wait.
                        StartCoroutine(GetFamilyListTimeOut());
                        FamilyHelper.SendWithoutCallback(NetProtocols.FAMILY_LIST);
                    }
                    else
                    {
                        spinnerSun.SetActive(false);
                        ToasterHelper.ShowInfoToaster(result);
                        lblNetError.gameObject.SetActive(true);
                        lblNetError.text = result;
                        LtLog.Info("net", result);
                    }
                }
            });
        }

        /// <summary>
        /// After 10 seconds, a gettedList of 0 or 1 shows the same error and disconnects, while a
        /// negative value does neither. GotFamilyList sets 1 and stops all coroutines, so a reply
        /// that arrives in time ends this wait before either check.
        /// </summary>
        private IEnumerator GetFamilyListTimeOut()
        {
            yield return new WaitForSeconds(10);
            if (gettedList == 0)
            {
                string content = "连接服务器失败，请稍后重试";
                spinnerSun.SetActive(false);
                ToasterHelper.ShowInfoToaster(content);
                SocketManager.Instance.Disconnect();
                lblNetError.gameObject.SetActive(true);
                lblNetError.text = content;
            }
            if (gettedList == 1) //网络消息已经回来
            {
                string content = "连接服务器失败，请稍后重试";
                spinnerSun.SetActive(false);
                ToasterHelper.ShowInfoToaster(content);
                SocketManager.Instance.Disconnect();
                lblNetError.gameObject.SetActive(true);
                lblNetError.text = content;
            }
        }

        /// <summary>
        /// 收到家族列表：重新填充
        /// </summary>
        public void GotFamilyList()
        {
            gettedList = 1;
            // Ends the timeout wait, and also any other coroutine running on this panel.
            StopAllCoroutines();
            spinnerSun.SetActive(false);
            foreach (FamilyListItem old in grid.GetComponentsInChildren<FamilyListItem>())
            {
                NGUITools.Destroy(old.gameObject);
            }
            // Cleared before InitFamilyList refills it; in one branch of that method the list is
            // replaced instead of filled.
            unFullFamilyList.Clear();
            InitFamilyList(LTComm.Singleton<FamilyInfoMgr>.Instance.mFamilyItem, familyCount);
            // Start is called directly to clear applications and add the rows again.
            Start();
        }

        /// <summary>
        /// 获取并填充家族列表
        /// </summary>
        /// <param name="items"></param>
        public void SetupList(List<string> items)
        {
            foreach (var item in items)
            {
                var go = NGUITools.AddChild(grid.gameObject, familyListItem.gameObject);
            }
        }

        /// <summary>
        /// Fills unFullFamilyList, which must start empty. With at most maxCount families, all of
        /// them are taken, non-full ones first and then full ones, each group in list order. With
        /// more families: if at most maxCount are non-full, all of those are taken plus random full
        /// ones up to maxCount; otherwise maxCount random non-full ones are taken. Example: 12
        /// families, 4 non-full and max 9 gives those 4 plus 5 random full ones.
        /// </summary>
        private void InitFamilyList(List<FamilyItem> familyItemList, int maxCount)
        {
            int count = familyItemList.Count;
            if (count > 0)
            {
                if (count <= maxCount)
                {
                    for (int i = 0; i < count; i++)
                    {
                        if (familyItemList[i].memberAmount != familyItemList[i].memberAmountLimit)
                        {
                            unFullFamilyList.Add(familyItemList[i]);
                        }
                    }
                    for (int i = 0; i < count; i++)
                    {
                        if (familyItemList[i].memberAmount == familyItemList[i].memberAmountLimit)
                        {
                            unFullFamilyList.Add(familyItemList[i]);
                        }
                    }
                }
                else
                {
                    List<FamilyItem> fullItems = new List<FamilyItem>();
                    List<FamilyItem> unFullItems = new List<FamilyItem>();
                    unFullItems = familyItemList.FindAll((FamilyItem v) =>
                    {
                        return v.memberAmount != v.memberAmountLimit;
                    });
                    if (unFullItems.Count <= maxCount)
                    {
                        // unFullFamilyList becomes the list FindAll returned, so anything it held
                        // before is discarded.
                        unFullFamilyList = unFullItems;
                        fullItems = familyItemList.FindAll((FamilyItem v) =>
                        {
                            return v.memberAmount == v.memberAmountLimit;
                        });
                        while (fullItems.Count > 0 && unFullFamilyList.Count < maxCount)
                        {
                            // Random.Range with ints excludes the upper bound, and removing each
                            // pick prevents the same family from being taken twice.
                            int ival = UnityEngine.Random.Range(0, fullItems.Count);
                            unFullFamilyList.Add(fullItems[ival]);
                            fullItems.RemoveAt(ival);
                        }
                    }
                    else
                    {
                        // Every candidate is non-full here, so maxCount of them are picked at
                        // random without repeats.
                        while (unFullItems.Count > 0 && unFullFamilyList.Count < maxCount)
                        {
                            int ival = UnityEngine.Random.Range(0, unFullItems.Count);
                            unFullFamilyList.Add(unFullItems[ival]);
                            unFullItems.RemoveAt(ival);
                        }
                    }
                }
            }
        }
    }
}
