/*
 * Ties the family page to FamilyChatManager while the page is enabled. On enable it shares the
 * manager's message list, subscribes AftGetFamilyMsg, enters family chat and renders the cached
 * messages. On disable it reverses those steps and destroys the rendered items.
 */
using UnityEngine;
using LTComm;
using RalmeBex;


public class NewChatDiaog_FamilyChatHandler : MonoBehaviour
{
    public NewChatDialog dialog;

    void Start()
    {

    }

    public void OnEnable()
    {
        // The same list object is assigned, so AftGetFamilyMsg reads entries that the manager
        // appends.
        dialog.familyMsgDatas = FamilyChatManager.Instance.FamilyMsgDatas;
        FamilyChatManager.Instance.GetFamilyMsgCall += dialog.AftGetFamilyMsg;
        UnitySingleton<NewChatManager>.Instance.EnterFamilyChat();
        dialog.LoadAllCachedFamilyMessage();
    }

    public void OnDisable()
    {
        FamilyChatManager.Instance.GetFamilyMsgCall -= dialog.AftGetFamilyMsg;
        dialog.ClearAllFamilyMessage();
        UnitySingleton<NewChatManager>.Instance.LeaveFamilyChat();
    }

}
