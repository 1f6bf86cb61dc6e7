/*
 * Hosts the family screen's content tabs and menu buttons. Awake sets the static instance before
 * any Start runs. Start fills the info tab from the manager's family info and subscribes
 * ShowBonusWarning to the task tab's box-opened callback; OnDestroy removes that handler and
 * clears curPage, a static page label that content tabs write in their OnEnable. Enabling and
 * disabling the panel raise and reset the HUD disperse tween, and the public On* methods select a
 * tab through its TabSelect.
 */
using UnityEngine;
using System;
using System.Collections;

namespace RalmeBex
{
    /// <summary>
    /// FamilyMainPanel.
    /// HUD panel for the family mode tabs and data.
    /// </summary>
    public class FamilyMainPanel : MonoBehaviour
    {
        public static string curPage = string.Empty;
        public static FamilyMainPanel instance;

        public FamilyInfoContent info;
        public FamilyChatContent liaotian;
        public FamilyTaskContent renwu;
        public FamilyMemberContent chengyuan;
        public FamilyWelfarerContent fuli;
        public SVDialog inviteDialog;

        //主菜单按钮
        public GameObject jiazuBtn;
        public GameObject chatBtn;
        public GameObject taskBtn;
        public GameObject memberBtn;
        public GameObject fuliBtn;

        public TabSelect tabTaskSelect;

        //Awake is always called before any Start functions
        void Awake()
        {
            instance = this;
        }

        // Use this for initialization
        void Start()
        {
            // Relies on the manager's mFamilyInfo being loaded before this panel starts.
            info.SetUp(LTComm.Singleton<RalmeBex.FamilyInfoMgr>.Instance.mFamilyInfo);
            SVUIManager.Instance.CurrentJzHud = GetComponent<JZHud>();

            FamilyTaskContent.openBoxCallback += ShowBonusWarning;
        }

        void OnDestroy()
        {
            FamilyTaskContent.openBoxCallback -= ShowBonusWarning;
            FamilyMainPanel.curPage = string.Empty;
        }

        void OnEnable()
        {
            // Each enable also re-checks the task reward warning, not only when a box is opened.
            HUDTween.RaiseTween(HUDTweenType.disperse);
            ShowBonusWarning();
        }

        void OnDisable()
        {
            HUDTween.RaiseReset(HUDTweenType.disperse);
        }

        public void OnFamilyMain()
        {
            jiazuBtn.GetComponent<TabSelect>().Select();
        }

        public void OnFamilyChat()
        {
            chatBtn.GetComponent<TabSelect>().Select();
        }

        public void OnFamilyTask()
        {
            taskBtn.GetComponent<TabSelect>().Select();
        }

        public void OnFamilyMember()
        {
            memberBtn.GetComponent<TabSelect>().Select();
        }

        public void OnFamilyWelfarer()
        {
            fuliBtn.GetComponent<TabSelect>().Select();
        }

        private void OnFamilyInvite(GameObject go)
        {
        }

        private void OnFamilyClose()
        {
            SVUIManager.Instance.CloseDialog(gameObject, false, false);
        }

        /// <summary>
        /// Waits the given number of seconds, then runs the callback if it is not null.
        /// </summary>
        private IEnumerator WaitInvite(float time, System.Action callback)
        {
            yield return new WaitForSeconds(time);

            if (callback != null)
            {
                callback();
            }
        }

        public void ShowBonusWarning()
        {
            // The warning shows whenever the saved reward stamp differs from today's year, month
            // and day written as unpadded digits and joined together.
            bool show = LTComm.Singleton<FamilyDataSaveMgr>.Instance.TaskRewardDate != DateTime.Now.Year.ToString()+DateTime.Now.Month.ToString()+DateTime.Now.Day.ToString();
            tabTaskSelect.warningTips.SetActive(show);
        }

    }
}
