/*
 * Keeps the world and family barrage switches in PlayerPrefs and spawns barrage items from a pool
 * under a chosen parent.
 */
using System;
using UnityEngine;
using RalmeBex;
using LTComm;

/// <summary>
/// 全局弹幕管理
/// 弹幕开关只做表现，不影响消息是否接受
/// </summary>
public class GlobalDammuManager : MonoBehaviour {

    public static GlobalDammuManager instance;

    public GameObject CaiseDanmu;

    public Transform defaultDamuparent;

    public void Awake()
    {
        instance = this;
    }


    //世界弹幕开关状态
    public static bool isWorldDammuOn { get { return WorldDammuSwitchState == 1; } }

    /// <summary>
    /// Only the value 1 counts as on. If the key was never saved, world barrage reads 0 and is off.
    /// </summary>
    public static int WorldDammuSwitchState
    {
        get
        {
            return PlayerPrefs.GetInt("WorldDammuSwitchState", 0);
        }
        set
        {            
            PlayerPrefs.SetInt("WorldDammuSwitchState", value);
        }
    }

    //家族弹幕开关状态
    public static bool isFamilyDammuOn { get { return FamilyDammuSwitchState == 1; } }
 
    /// <summary>
    /// If the key was never saved, family barrage reads 1 and is on.
    /// </summary>
    public static int FamilyDammuSwitchState
    {
        get
        {
            return PlayerPrefs.GetInt("FamilyDammuSwitchState", 1);
        }
        set
        {       
            PlayerPrefs.SetInt("FamilyDammuSwitchState", value);
        }
    }

    //整个游戏只有这一个弹幕产生的地方，其他地方都用这个产生
    public void OneShoot(ChatMsgData cmd,Transform damuParent = null)
    {
        //彩色弹幕
        if (!cmd.msgs[0].content.Contains("[表情]") || cmd.icon == string.Empty)
        {
            // A barrage is spawned only when the first content lacks the emoji marker or the icon
            // is empty. A free pooled object is reused when there is one. Otherwise a new copy is
            // made and added to the pool, so later calls can reuse it.
            GameObject caisedanmu = DanmuPoolMgr.Instance.GetUsableObject();
            if (caisedanmu == null)
            {
                caisedanmu = (GameObject)Instantiate(CaiseDanmu);
                DanmuPoolMgr.Instance.allpoolsObjects.Add(caisedanmu);
            }
            //指定父控件，在当前窗口弹幕在当前窗口弹幕挂载点出现，在主界面弹幕在默认弹幕挂载点出现
            caisedanmu.transform.parent = damuParent == null ? defaultDamuparent : damuParent;
            caisedanmu.SetActive(true);
            FamilyChatDanmu fc = caisedanmu.GetComponent<FamilyChatDanmu>();
            fc.lable.text = cmd.msgs[0].content;
            fc.SetName(cmd.otherId);
            fc.ResetDanmu();
        }
    }
}
