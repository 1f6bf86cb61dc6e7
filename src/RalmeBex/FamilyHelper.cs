using UnityEngine;
using System;
using CYRINO.Dravalin.ZMiniJSON;
using LTComm;
using HTTP;

namespace RalmeBex
{
    /// <summary>
    /// 家族助手
    /// </summary>
    public class FamilyHelper
    {
        //时间常量
        public const int DAY = 60 * 60 * 24;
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
            FamilyNetTip.Open();
            FamilyNetTip.instance.finishCallback = finish;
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

        /// <summary>
        /// 尝试进入家族界面
        /// </summary>
        public static void TryEnterFamily()
        {
            
        }
    }
}
