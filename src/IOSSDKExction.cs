/*
 * Names, as negative integer codes from -12 to -1, the places that can ask for a reward video. It
 * also offers a static method that takes such a code cast to int, a success callback and optional
 * success text.
 */
using System;
using UnityEngine;

public class IOSSDKExction : MonoBehaviour
{
    public enum ShowVideoPos
    {
        Offline2X = -12,    //离线收益x2
        NpcBubble = -11,        //大客户可掉收益
        UnlockRole = -10,        //解锁明星
        CatchCowDialog = -9,        //抓奶牛
        QDMain = -8,        //签到主界面
        FamilyADGift = -7,        //家庭奖励
        FlyRedPacket = -6,        //限时派发红包
        TurnplateDialog = -5,       //转盘提示框上看视频
        CommonConfirm = -4,     //公用提示框看视频

        Box = -3,        //宝箱视频
        Store = -2,        //商城视频

        HUD = -1,        //主界面视频
    }

    public static void ShowCommonDomobVideo(int pos, Action successCallback, string successTostText = "")
    {
    }
}
