/*
 * Shows the player's family on the main panel: name, level, prosperity progress, rank, leader,
 * member count, a news table and the skill entries. Start subscribes SetUp to the FamilyInfoMgr
 * info callback, so each info refresh redraws everything, and OnDestroy removes that subscription
 * and the drag handler. SetUp rebuilds the news from the info's notice and announcement lines. It
 * then adds a local daily tip and a Monday tip, whose once-only state lives in PlayerPrefs, and
 * restarts a coroutine that adds a tip every interval seconds. Dragging turns snapping off, and
 * the coroutine turns it back on only when no drag is in progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LTComm;
using HTTP;
using CYRINO.Dravalin.ZMiniJSON;

namespace RalmeBex
{
    public class FamilyInfoContent : MonoBehaviour
    {
        public UILabel familyName;
        public UILabel familyExp;
        public UILabel familyLevel;
        public UILabel familyId;
        public UILabel familyLeader;
        public UILabel familySelfAmount;
        public UILabel familyOtherAmount;
        public UILabel familyNews;
        public UISlider slider;
        public GameObject inviteBtn;

        public UIGrid grid;

        public SVDialog visiteDialog;

        /// <summary>
        /// Seconds between the tips added by AddNewsOneHour; 10 by default.
        /// </summary>
        [CNName("提示时间间隔/s", false)]
        public float interval = 10;

        public FamilyNews tongzhi;
        public FamilyNews gonggao;
        public FamilyNews tishi;
        public UITable newsTable;
        public GameObject dragPanel;
        public SVSnappedPanel snappedPanel;
        /// <summary>
        /// True between the drag-start and drag-end events; AddNewsOneHour reads it before turning
        /// snapping back on.
        /// </summary>
        private bool draging;

        private FamilyInfo _curInfo;
        private bool firstOpen = true;

        void Start()
        {
            firstOpen = false;
            // The matching removal in OnDestroy keeps the singleton from calling SetUp on a
            // destroyed component.
            Singleton<FamilyInfoMgr>.Instance.refreshFamilyInfoCallback += SetUp;
            UIDraggablePanel uidp = dragPanel.GetComponent<UIDraggablePanel>();
            uidp.onDragEvent += DisableSnap;
        }

        /// <summary>
        /// Drag start turns snapping off. Drag end only clears the flag, so snapping stays off
        /// until SetUp or the next periodic tip turns it on.
        /// </summary>
        private void DisableSnap(bool start)
        {
            if (start)
            {
                snappedPanel.enabled = false;
                draging = true;
            }
            else
            {
                draging = false;
            }
        }


        private void OnEnable()
        {
            FamilyMainPanel.curPage = "家族主界面";
        }

        void OnDestroy()
        {
            Singleton<FamilyInfoMgr>.Instance.refreshFamilyInfoCallback -= SetUp;
            UIDraggablePanel uidp = dragPanel.GetComponent<UIDraggablePanel>();
            uidp.onDragEvent -= DisableSnap;
            StopAllCoroutines();
        }

        public void SetUp(FamilyInfo familyInfo)
        {
            _curInfo = familyInfo;
            //家族数据
            familyName.text = _curInfo.name;
            familyLevel.text = string.Format("{0}",_curInfo.level);
            int level = _curInfo.level;
            int nextLevel = 0;
            int nextExp = 0;
            // At the top level there is no next level, so the bar is full and only the raw
            // prosperity is shown.
            if (level != FamilyConfManager.instance.GetMaxFamilyLevel())
            {
                nextLevel = level + 1;
                // Example: level 3 with 450 prosperity and a needContri of 600 for level 4 shows
                // 450/600 and a bar at 0.75.
                nextExp = FamilyConfManager.instance.getLevelConf(nextLevel).needContri;
                int curExp = _curInfo.prosperity;
                //升级所需金钱，字符串表示
                familyExp.text = string.Format("{0}/{1}", curExp, nextExp);
                //升级所需金钱，进度条表示
                slider.sliderValue = (float)curExp / (float)nextExp;
            }
            else
            {
                familyExp.text = _curInfo.prosperity.ToString();
                slider.sliderValue = 1f;
            }

            familyId.text = _curInfo.familyRank.ToString();
            familyLeader.text = _curInfo.leaderName;
            // When the player is the leader, the name comes from the local player record instead
            // of the server's leaderName.
            if (_curInfo.leaderId == SocialNet.UserID)
            {
                familyLeader.text = GameRegister.getPlayerName();
            }

            // Old entries are removed before new ones are added, so repeated SetUp calls don't
            // stack copies of the same news.
            ClearNews();
            snappedPanel.enabled = true;

            if (null != _curInfo.familyNews)
            {
                if (_curInfo.familyNews.Count > 0)
                {
                    int ss = _curInfo.familyNews.Count;
                    for (int i = 0; i < ss; i++)
                    {

                        // The checks are independent: a line with both tags gets two entries, and
                        // a line with neither is skipped. Only the exact bracketed prefix form is
                        // removed from the text.
                        if (_curInfo.familyNews[i].Contains("通知"))
                        {
                            FamilyNews FN = NGUITools.AddChild(newsTable.gameObject, tongzhi.gameObject).GetComponent<FamilyNews>();
                            FN.content.text = _curInfo.familyNews[i].Replace("[通知]:", string.Empty);
                            Reset(FN.transform);
                        }
                        if (_curInfo.familyNews[i].Contains("公告"))
                        {
                            FamilyNews FN = NGUITools.AddChild(newsTable.gameObject, gonggao.gameObject).GetComponent<FamilyNews>();
                            FN.content.text = _curInfo.familyNews[i].Replace("[公告]:", string.Empty);
                            Reset(FN.transform);
                        }
                    }

                }
            }
            AddLocalNews();

            // StartCoroutine needs an active object. Stopping first by the same name keeps only
            // one tip loop running after repeated SetUp calls.
            if (gameObject.activeSelf)//初始化家族不走
            {
                StopCoroutine("AddNewsOneHour");
                StartCoroutine("AddNewsOneHour");
            }

            #region    //家族信息
            // Jobs 0 and 1 get the invite button and familySelfAmount. Any other job, including
            // the default 4 of an unset mSelf, gets familyOtherAmount instead.
            if (LTComm.Singleton<FamilyInfoMgr>.Instance.mSelf.job == 1 || LTComm.Singleton<FamilyInfoMgr>.Instance.mSelf.job == 0)
            {
                inviteBtn.SetActive(true);
                familyOtherAmount.gameObject.SetActive(false);
                familySelfAmount.text = string.Format("{0}/{1}", _curInfo.memberAmount, _curInfo.memberAmountLimit);
            }
            else
            {
                inviteBtn.SetActive(false);
                familyOtherAmount.gameObject.SetActive(true);
                familyOtherAmount.text = string.Format("{0}/{1}", _curInfo.memberAmount, _curInfo.memberAmountLimit);
            }
            if (_curInfo.leaderId != SocialNet.UserID)
            {
                if (null != _curInfo.secondLeaders)
                {
                    if (_curInfo.secondLeaders.Contains(SocialNet.UserID))
                    {

                    }
                }
            }

            // Every skill entry under the grid is set up with the current family level.
            FamilySkill[] skills = grid.GetComponentsInChildren<FamilySkill>();
            foreach (FamilySkill s in skills)
            {
                s.SetUp(_curInfo.level);
            }
            #endregion

            if (_curInfo.leaderId != SocialNet.UserID)
            {
            }
        }

        #region FamilyNews 家族新闻

        /// <summary>
        /// 清空上次的显示
        /// </summary>
        private void ClearNews()
        {
            // The entries are copied into a list first and then destroyed one by one. Unity's
            // Destroy takes effect at the end of the frame.
            FamilyNews[] ndWidget = newsTable.transform.GetComponentsInChildren<FamilyNews>();
            List<FamilyNews> list = new List<FamilyNews>(ndWidget);
            while (list.Count > 0)
            {
                FamilyNews delNd = list[0];
                list.Remove(delNd);
                UnityEngine.Object.Destroy(delNd.gameObject);
            }
            list = null;
        }

        private void AddLocalNews()
        {
            NewsType type = NewsType.TISHI;
            string timeStr = string.Empty;
            // The daily tip is added at most once per calendar day. EightClock decides whether it
            // is due, and the current time is saved so the next check sees today's date.
            if (EightClock(out timeStr))
            {
                AddFamilyNews((int)type, timeStr, string.Empty, string.Empty);
                PlayerPrefs.SetString("Family_NEWSEVERYDAY", DateTime.Now.ToString());
            }
            // DayOfWeek.ToString() returns the enum name, which does not depend on culture, so
            // this matches every Monday.
            if (DateTime.Now.DayOfWeek.ToString().Equals("Monday"))
            {
                // Family_NEWSMONDAY is reset to 0 on any other day and set to 1 on the first check
                // of a Monday, before MondayEightClock runs and whatever it returns.
                int oneday = PlayerPrefs.GetInt("Family_NEWSMONDAY", 0);
                if (oneday == 0)
                {
                    PlayerPrefs.SetInt("Family_NEWSMONDAY", 1);
                    timeStr = string.Empty;
                    if (MondayEightClock(out timeStr))
                    {
                        AddFamilyNews((int)type, timeStr, "1", string.Empty);
                    }
                }
                else
                {
                }
            }
            else
            {
                PlayerPrefs.SetInt("Family_NEWSMONDAY", 0);
            }
        }

        private bool EightClock(out string time)
        {
            time = string.Empty;

            // No stored value means no daily tip has been shown yet, and one is due only from
            // 8:00. A stored value from another date makes it due at any hour; for example, a
            // value saved yesterday at 21:00 makes it due today at 06:00.
            string strtime = PlayerPrefs.GetString("Family_NEWSEVERYDAY", string.Empty);
            if (strtime.Equals(string.Empty))
            {
                if (DateTime.Now.Hour >= 8)
                {
                    // The time string is passed to getNewsConf as the key that selects the tips.
                    time = "08:00:00 AM";
                    return true;
                }
            }

            if (!string.IsNullOrEmpty(strtime))
            {
                // Only the date parts are compared. Convert.ToDateTime parses with the current
                // culture, the same culture ToString used when the value was saved.
                bool isSameDay = DateTime.Now.ToString("yyyy-MM-dd").Equals(Convert.ToDateTime(strtime).ToString("yyyy-MM-dd"));
                if (!isSameDay)
                {
                    time = "08:00:00 AM";
                    return true;
                }
            }
            return false;
        }

        private bool MondayEightClock(out string time)
        {
            time = string.Empty;
            if (DateTime.Now.Hour >= 8)
            {
                time = "08:00:00 AM";
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the matching configs. With an interval given, one random config becomes a tip;
        /// without one, every match becomes a tip.
        /// </summary>
        private void AddFamilyNews(int _type, string _time, string _weekofday, string _intervaltime)
        {
            List<FamilyNewsConf> lsNews = FamilyConfManager.instance.getNewsConf(_type, _time, _weekofday, _intervaltime);

            if (!string.IsNullOrEmpty(_intervaltime))
            {
                // Random.Range with ints excludes the upper bound, so any index from 0 to Count-1
                // can be picked.
                int random = UnityEngine.Random.Range(0, lsNews.Count);
                FamilyNewsConf newsConfig = lsNews[random];
                var go = NGUITools.AddChild(newsTable.gameObject, tishi.gameObject);
                FamilyNews FN = go.GetComponent<FamilyNews>();
                FN.content.text = newsConfig.content;
                Reset(FN.transform);
                return;
            }
            foreach (FamilyNewsConf news in lsNews)
            {
                var go = NGUITools.AddChild(newsTable.gameObject, tishi.gameObject);
                FamilyNews FN = go.GetComponent<FamilyNews>();
                FN.content.text = news.content;
                Reset(FN.transform);
            }
        }

        /// <summary>
        /// The loop runs until SetUp or OnDestroy stops it. Each pass waits interval seconds, then
        /// adds a tip only while the main panel exists and the family has a name.
        /// </summary>
        private IEnumerator AddNewsOneHour()
        {
            while (true)
            {
                yield return new WaitForSeconds(interval);
                if (null != FamilyMainPanel.instance)
                {
                    if (!string.IsNullOrEmpty(LTComm.Singleton<FamilyInfoMgr>.Instance.mFamilyInfo.name))
                    {
                        AddFamilyNews((int)NewsType.HAOWEN, string.Empty, string.Empty, "01:00:00");
                        if (!draging)
                        {
                            snappedPanel.enabled = true;
                        }
                    }
                }
            }
        }
        #endregion

        private void OnInvite()
        {
            // Only an exactly full family is refused; otherwise the visit dialog opens.
            if (_curInfo.memberAmount == _curInfo.memberAmountLimit)
            {
                ToasterHelper.ShowInfoToaster("家族人数已达上限", 1.5f);
                return;
            }
            SVUIManager.Instance.OpenDialog(visiteDialog);
        }


        /// <summary>
        /// Repositions the news table and may move the snapped panel's selection to the given
        /// entry. The selection changes only when the drag panel's y, plus the y of the grid's last
        /// child, plus 300 is above zero; a null transform only repositions.
        /// </summary>
        private void Reset(Transform tf)
        {
            GameObject lastdata = null;
            foreach (Transform item in grid.gameObject.transform)
            {
                lastdata = item.gameObject;
            }
            float pos = 0;
            if (lastdata != null)
            {
                pos = lastdata.transform.localPosition.y;
            }
            float space = grid.gameObject.transform.childCount * 120;
            if (dragPanel.transform.localPosition.y + pos + 300 > 0 && tf != null)
            {

                snappedPanel.SelectedItem = tf;
            }

            newsTable.Reposition();
        }

        public void Request_FindFriend(ulong uuid)
        {
            // Looks up a user by uuid through the social service; the reply handler writes the
            // returned name into the leader label.
            SocialNet.sendWithCheck(Response_FindFriend, "logic=Friend&type=3&fid={0}", uuid);
        }

        private void Response_FindFriend(Request obj)
        {
            // A request error, or a reply that contains an error key, leaves the label unchanged.
            if (SocialNet.checkRequestForErrors(obj, false))
            {
                return;
            }
            Dictionary<string, object> data = Json.Deserialize(obj.response.Text) as Dictionary<string, object>;
            object errorVal = null;
            if (data.TryGetValue("error", out errorVal))
            {
                return;
            }
            else
            {
                FriendInfo info = new FriendInfo(data);
                if (null != info)
                {
                    familyLeader.text = info.name;
                }
            }

        }

    }
}
