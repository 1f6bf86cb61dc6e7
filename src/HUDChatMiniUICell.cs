/*
 * Fills one mini chat cell from a message. Plain messages are shown as name plus content. Messages
 * starting with "[Hide]" are built from their "[args=...]" parameters, or the cell is destroyed.
 * The message's chatItem and any LabelImageTextMix are pointed at this cell and data.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using LTComm;
//显示最新一条信息的格子
public class HUDChatMiniUICell : MonoBehaviour {
	public UILabel NameText;
	public UILabel MessageText;

    //表情显示
    public UISprite faceSp;
    public GameObject faceContainer;

    private ChatMsgContent cmc;
    
    public void Setup(ChatMsgData cmd,int index,string showFormat)
    {
        //将data赋值给游戏对象，用于简称一定数量的聊天内容
        LtLog.Info("socket", showFormat);
        LtLog.Info("socket", cmd.name);
        // The message keeps a link to the cell that shows it.
        cmd.chatItem = gameObject;

        cmc = cmd.msgs[index];
        // For sender id 0, a fixed word is replaced in both the content and the sender name.
        if (cmc.srcUserId.Equals(0ul)) {
            cmc.content = cmc.content.Replace("强哥", "梦幻小镇");
            cmd.name = cmd.name.Replace("强哥", "梦幻小镇");
        }
        if (CheckHide())
        {
            // Trade messages fill the localized "ZSelling" template with the item name taken from
            // args[1].
            if (cmc.content.Contains("[Trade]")) {
                faceContainer.SetActive(false);
                MessageText.gameObject.SetActive(true);
                string[] args = getArgs();
                if(args != null && args.Length > 1)
                {
                    string word = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZSelling"),ProtoExtensions.GetItemName(args[1]));
                    MessageText.text = string.Format(showFormat, cmd.name, word);
                }
            } 
            else if (cmc.content.Contains("[Employee]"))
            {
                // Employee messages destroy the cell when the employee feature is off. Otherwise
                // args[0] is used as a language key.
                if (!MarketConst.EmployeeOpen)
                {
                    Destroy(gameObject);
                }
                faceContainer.SetActive(false);
                MessageText.gameObject.SetActive(true);
                string[] args = getArgs();
                if (args != null && args.Length > 1)
                {
                    string word = LanguageConfManager.Instance.
                        GetLanguageStrByKey(args[0]);
                    MessageText.text = string.Format(showFormat, cmd.name, word);
                }

            }
            else
            {
                // Any other hidden message destroys the cell.
                Destroy(gameObject);
            }
        }
        else
        {
            faceContainer.SetActive(false);
            MessageText.gameObject.SetActive (true);
            MessageText.text = string.Format(showFormat, cmd.name, cmc.content);
        }
        if (GetComponent<LabelImageTextMix>() != null)
        {
            //cmd数据，必须拿到所有消息数据对象，否则飞屏超过10条后，对应的消息将无法找到显示挂载方式
            GetComponent<LabelImageTextMix>().cmd = cmd;
        }
    }

    private bool CheckHide()
    {
        return cmc.content.StartsWith("[Hide]");
    }

    string[] getArgs(){
            
            // Only the first "[args=...]" match is used, split on '|'. Example: "[args=key|1001]"
            // gives ["key","1001"]. If nothing matches, an empty array is returned.
            MatchCollection mac = Regex.Matches(cmc.content, "[[]args=([?<args>\\w\\d|]*)[]]");
            
            foreach (Match mc in mac)
            {
                GroupCollection gc= mc.Groups;
                return gc[1].Value.Split('|');
            }
            return new string[0];
        }
}
