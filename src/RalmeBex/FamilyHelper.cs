/*
 * Sends family protocol requests through AlnoLor.FmRequest and decodes family replies into the
 * FamilyInfoMgr singleton and whichever family panels are open. The Send overloads go through
 * SendWithReconnect with optional finish and timeout callbacks. SendMsg opens FamilyNetTip first
 * and parks the callbacks on it. HandleMsg runs that parked finish callback when one of the listed
 * family protocols returns result 0. HandleModule reads the payloads of codes 820 to 825 from the
 * DataStream in a fixed field order, fills the manager's lists and fires the registered callbacks.
 * TryEnterFamily ties these together: it requests family info, and its finish callback picks the
 * main panel or the list panel from the stored family id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYRINO.Dravalin.ZMiniJSON;
using LTComm;
using HTTP;
using LTNet;

namespace RalmeBex
{
    /// <summary>
    /// 家族助手
    /// </summary>
    public class FamilyHelper
    {
        //时间常量
        public const int DAY = 60 * 60 * 24;
        /// <summary>
        /// Durations in seconds: HOUR is 3600 and MINUTE is 60, so DAY above is 86400.
        /// </summary>
        public const int HOUR = 60 * 60;
        public const int MINUTE = 60;
        public const int SECOND = 1;
        public const string unformatStrConst = "";
      
        #region 家族协议统一接口
        /// <summary>
        /// 统一家族协议接口
        /// 不发送回调
        /// </summary>
        /// <param name="protocleId"></param>
        public static void SendWithoutCallback(uint protocleId)
        {
            // Goes straight to FmRequest.Send, unlike the Send overloads, which go through
            // SendWithReconnect.
            AlnoLor.FmRequest.Send(protocleId);
        }
        /// <summary>
        /// 统一家族协议接口
        /// 不发送回调
        /// </summary>
        /// <param name="protocleId"></param>
        /// <param name="_format"></param>
        /// <param name="_values"></param>
        public static void SendWithoutCallback(uint protocleId, string _format, params object[] _values)
        {
            AlnoLor.FmRequest.Send(protocleId, _format, _values);
        }
        /// <summary>
        /// 统一家族协议接口
        /// 不发送完成回调
        /// 发送超时处理
        /// </summary>
        /// <param name="protocleId"></param>
        public static void Send(uint protocleId)
        {
            // Same SendWithReconnect path as the overloads below, but with no finish or timeout
            // callback, an empty format and an empty argument array.
            AlnoLor.FmRequest.SendWithReconnect(protocleId, -1, null, null, string.Empty, new object[0]);
        }
        /// <summary>
        /// 统一家族协议接口
        /// </summary>
        /// <param name="protocleId"></param>
        /// <param name="finish"></param>
        /// <param name="timeout"></param>
        public static void Send(uint protocleId, Action<int> finish, Action timeout)
        {
            AlnoLor.FmRequest.SendWithReconnect(protocleId, -1, finish, timeout, string.Empty, new object[0]);
        }
        /// <summary>
        /// 统一家族协议接口
        /// </summary>
        /// <param name="protocleId"></param>
        /// <param name="finish"></param>
        /// <param name="timeout"></param>
        /// <param name="format"></param>
        /// <param name="values"></param>
        public static void Send(uint protocleId, Action<int> finish, Action timeout, string format, params object[] values)
        {
            AlnoLor.FmRequest.SendWithReconnect(protocleId, -1, finish, timeout, format, values);
        }
        /// <summary>
        /// 统一家族协议接口
        /// </summary>
        /// <param name="protocleId"></param>
        /// <param name="finish"></param>
        /// <param name="timeout"></param>
        public static void SendMsg(uint protocleId, Action<int> finish, Action timeout)
        {
            // Delegates with an empty format, which the overload below takes as a request without
            // parameters.
            SendMsg(protocleId, finish, timeout, string.Empty, new object[0]);
        }
        /// <summary>
        /// 统一家族协议接口
        /// </summary>
        /// <param name="protocleId"></param>
        /// <param name="finish"></param>
        /// <param name="timeout"></param>
        /// <param name="format"></param>
        /// <param name="values"></param>
        public static void SendMsg(uint protocleId, Action<int> finish, Action timeout, string format, params object[] values)
        {
            // Open runs first because the next lines write both callbacks into
            // FamilyNetTip.instance.
            FamilyNetTip.Open();
            FamilyNetTip.instance.finishCallback = finish;
            // With no timeout handler given, the default one shows the localized GNotice15 text
            // through FamilyNetTip.ShowTip.
            if (null == timeout)
            {
                FamilyNetTip.instance.timeoutCallback = () =>
                {
                    FamilyNetTip.ShowTip(true, LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15"));
                };
            }
            else
            {
                FamilyNetTip.instance.timeoutCallback = timeout;
            }

            //没有format,说明发送无参数协议
            if (format.Equals(string.Empty))
            {
                AlnoLor.FmRequest.Send(protocleId);
            }
            else
            {
                AlnoLor.FmRequest.Send(protocleId, format, values);
            }
        }
        #endregion

        #region 家族协议应答
        /// <summary>
        /// 家族协议的应答：成功时交给等待中的回调
        /// </summary>
        internal static bool HandleMsg(uint msgCode, byte mResult)
        {
            // Only these seven protocol codes are family replies. Any other code returns false,
            // marking the message as not handled here.
            if (msgCode != NetProtocols.FAMILY_CREATE && msgCode != NetProtocols.FAMILY_JOIN && msgCode != NetProtocols.FAMILY_LEAVE && msgCode != NetProtocols.FAMILY_LIST
                && msgCode != NetProtocols.FAMILY_INFO && msgCode != NetProtocols.FAMILY_CHAT_ENTER && msgCode != NetProtocols.FAMILY_REDPACK_RUSH)
            {
                return false;
            }
            // A non-zero result, a missing tip or a missing finish callback skips the callback,
            // but the message still counts as handled. The timeout callback is cleared before
            // finish runs, and finish receives the protocol code as an int.
            if (mResult == 0 && FamilyNetTip.instance != null && FamilyNetTip.instance.finishCallback != null)
            {
                FamilyNetTip.instance.timeoutCallback = null;
                FamilyNetTip.instance.finishCallback((int)msgCode);
            }
            return true;
        }

        /// <summary>
        /// 家族数据：家族列表(820)，自己的家族和成员(821)，家族聊天(822)，抢红包(823)，今日任务(824)，任务提交(825)
        /// </summary>
        internal static bool HandleModule(ushort code, DataStream reader)
        {
            FamilyInfoMgr mgr = FamilyInfoMgr.Instance;
            switch (code)
            {
                // Family list: an Int32 count followed by that many FamilyItem records, each read
                // by its own Deserialize. The old list is cleared first, so a count of 0 leaves it
                // empty.
                case 820:
                    mgr.mFamilyItem.Clear();
                    for (int n = reader.ReadInt32(); n > 0; n--)
                    {
                        FamilyItem item = new FamilyItem();
                        item.Deserialize(reader);
                        mgr.mFamilyItem.Add(item);
                    }
                    // The list stays in the manager even when no list panel exists, because
                    // FamilyListPanel reads mFamilyItem in its Awake.
                    if (FamilyListPanel.instance != null)
                    {
                        FamilyListPanel.instance.GotFamilyList();
                    }
                    return true;
                // Own family: an Int32 id comes first, and 0 means the player belongs to no
                // family.
                case 821:
                    FamilyInfo info = new FamilyInfo();
                    info.id = reader.ReadInt32();
                    // On id 0 nothing more is read. QuitOrRemoveFamily fires only when the manager
                    // still holds a nonzero id, and the stored info itself is not changed here.
                    if (info.id == 0)
                    {
                        if (mgr.mFamilyInfo.id != 0 && mgr.QuitOrRemoveFamily != null)
                        {
                            mgr.QuitOrRemoveFamily();
                        }
                        return true;
                    }
                    // Fields must be read in exactly the order they were written; one read too
                    // many or too few shifts every later value.
                    info.familyRank = reader.ReadInt32();
                    info.name = reader.ReadString16();
                    info.level = reader.ReadByte();
                    info.leaderId = reader.ReadUInt64();
                    info.leaderName = reader.ReadString16();
                    info.memberAmount = reader.ReadInt32();
                    info.memberAmountLimit = reader.ReadInt32();
                    info.prosperity = reader.ReadInt32();
                    // secondLeaders is never read from the stream, so only the leader check inside
                    // RefreshInfo can change the player's job here.
                    mgr.RefreshInfo(info);
                    mgr.mFamilyMember.Clear();
                    // The member count is read with ReadByte, unlike the Int32 count of the family
                    // list.
                    for (int n = reader.ReadByte(); n > 0; n--)
                    {
                        FamilyMember m = new FamilyMember();
                        m.id = reader.ReadUInt64();
                        m.name = reader.ReadString16();
                        m.faceIcon = reader.ReadInt32();
                        m.vip = reader.ReadInt32();
                        m.level = reader.ReadInt32();
                        m.job = reader.ReadByte();
                        m.prosperity = reader.ReadInt32();
                        m.timeLastLogin = reader.ReadInt32();
                        mgr.mFamilyMember.Add(m);
                        // The entry with the local user id sets mLocalPropersity, whose setter
                        // also fires propersityCallback.
                        if (m.id == SocialNet.UserID)
                        {
                            mgr.mLocalPropersity = m.prosperity;
                        }
                    }
                    // The member callback runs before the info callback, and both receive the
                    // manager's stored objects rather than the local info built above.
                    if (mgr.openFamilMemberCallback != null)
                    {
                        mgr.openFamilMemberCallback(mgr.mFamilyMember);
                    }
                    if (mgr.refreshFamilyInfoCallback != null)
                    {
                        mgr.refreshFamilyInfoCallback(mgr.mFamilyInfo);
                    }
                    return true;
                // Chat: one string parsed by ChatMsg.Parse. A null parse result or a missing chat
                // manager drops the message.
                case 822:
                    ChatMsg chat = ChatMsg.Parse(reader.ReadString16());
                    if (chat != null && FamilyChatManager.Instance != null)
                    {
                        // Red-packet messages never reach the chat list; they only set
                        // mFamilyRedpackId to 1 when srcUserId is 0, and to 2 otherwise.
                        if (chat.type == ChatManager.CHAT_TYPE_RED_PACKET)
                        {
                            FamilyChatManager.Instance.mFamilyRedpackId = chat.srcUserId == 0 ? 1 : 2;
                        }
                        else
                        {
                            FamilyChatManager.Instance.AddFamilyChat(chat, false);
                        }
                    }
                    return true;
                case 823:
                    FamilyRedPack pack = new FamilyRedPack();
                    pack.id = reader.ReadInt32();
                    pack.joyId = reader.ReadUInt64();
                    pack.name = reader.ReadString16();
                    pack.type = reader.ReadByte();
                    pack.maxGold = reader.ReadInt32();
                    pack.maxNum = reader.ReadInt32();
                    // Role count is one byte; each role record is id, name, face icon and gold, in
                    // that order.
                    for (int n = reader.ReadByte(); n > 0; n--)
                    {
                        FamilyRedRole role = new FamilyRedRole();
                        role.joyId = reader.ReadUInt64();
                        role.name = reader.ReadString16();
                        role.faceIcon = reader.ReadInt32();
                        role.gold = reader.ReadInt32();
                        pack.redRoles.Add(role);
                    }
                    // curLingqu equals the number of role records read, so a pack with 3 entries
                    // gives 3.
                    pack.curLingqu = pack.redRoles.Count;
                    // got comes after the role list in the stream, so it must be read after the
                    // loop.
                    pack.got = reader.ReadInt32();
                    if (FamilyChatScript.instance != null)
                    {
                        FamilyChatScript.instance.mRedPacketInfo = pack;
                    }
                    return true;
                case 824:
                    // The family's tasks of the day (those of its level): how many times the family and the player have
                    // submitted each, by task id.
                    Dictionary<int, int> family = new Dictionary<int, int>(), mine = new Dictionary<int, int>();
                    // A byte count of triples follows: task id, family submissions, own
                    // submissions. A repeated id overwrites the earlier values.
                    for (int n = reader.ReadByte(); n > 0; n--)
                    {
                        int id = reader.ReadInt32();
                        family[id] = reader.ReadInt32();
                        mine[id] = reader.ReadInt32();
                    }
                    mgr.mFamilyTask.Clear();
                    // The task list is built from config, not from the reply. Every task whose
                    // level is at most the family level is listed, and an id missing from the
                    // reply counts as 0 submissions.
                    foreach (FamilyTaskConf conf in FamilyConfManager.instance.taskConf.FindAll(v => v.level <= mgr.mFamilyInfo.level))
                    {
                        FamilyTask task = new FamilyTask { taskType = conf.id, sumNum = conf.sumNum };
                        // Example: sumNum 10, family 4, perNum 3, mine 1 gives currentNum 4 and
                        // numPersubmit min(2, 6) = 2. With family 12 the values become 10 and
                        // min(2, 0) = 0.
                        task.currentNum = Math.Min(conf.sumNum, family.GetValueOrDefault(conf.id));
                        task.numPersubmit = Math.Min(conf.perNum - mine.GetValueOrDefault(conf.id), conf.sumNum - task.currentNum);
                        mgr.mFamilyTask.Add(task);
                        // The player's own count also goes into the submitted list, replacing any
                        // earlier count for that id.
                        mgr.RefreshTaskSubmited(conf.id, mine.GetValueOrDefault(conf.id));
                    }
                    FamilyDataManager.instance.SaveFamilyTasksToday(mgr.mFamilyTask);
                    if (mgr.openTaskCallback != null)
                    {
                        mgr.openTaskCallback(mgr.mFamilyTask);
                    }
                    return true;
                case 825:
                    // A submission taken: the submitted item goes, the task's rewards come.
                    FamilyTaskConf done = FamilyConfManager.instance.getTaskConf(reader.ReadInt32());
                    if (done.taskType == (int)TaskType.COMMON)
                    {
                        InventoryHelper.Currency.Remove(done.itemName, 1, "FamilyTask");
                    }
                    foreach (Currency.Item item in done.rewards)
                    {
                        InventoryHelper.Currency.Add(item.key, item.amount, "FamilyTask");
                    }
                    // The tip is closed here; 825 is not one of the codes HandleMsg accepts, so no
                    // finish callback runs for it.
                    FamilyNetTip.Close();
                    return true;
            }
            // Codes outside 820 to 825 return false, so the module message is not handled here.
            return false;
        }
        #endregion

        /// <summary>
        /// 尝试进入家族界面
        /// </summary>
        public static void TryEnterFamily()
        {
            // The finish callback ignores its code and reads only the stored family id.
            // HandleModule's 821 case updates that id only when a nonzero id arrives.
            Send(NetProtocols.FAMILY_INFO, code =>
            {
                if (FamilyInfoMgr.Instance.mFamilyInfo.id != 0)
                {
                    SVUIManager.Instance.OpenCustomDialog<FamilyMainPanel>();
                }
                else
                {
                    SVUIManager.Instance.OpenCustomDialog<FamilyListPanel>();
                }
            }, null);
        }
    }
}
