/*
 * Fills the system-notice page while it is enabled. It replays every stored notice through
 * AddNotifyMsgCall, then subscribes for new ones; on disable it unsubscribes and destroys the
 * items.
 */
using UnityEngine;
using LTComm;
using RalmeBex;


public class NewChatDiaog_NotifyHandler : MonoBehaviour
{
    public NewChatDialog dialog;

    void Start()
    {
        
    }

    public void OnEnable()
    {
        var msgs = NotifyManager.Instance.GetAllMessages();
        for (int i = 0; i < msgs.Count; i++)
        {
            // The last flag is true only for the final message, and only when there are more than
            // five.
            dialog.AddNotifyMsgCall(msgs[i], i == msgs.Count - 1 && msgs.Count > 5);
        }
        NotifyManager.Instance.addMsgCall += dialog.AddNotifyMsgCall;
    }

    public void OnDisable()
    {
        NotifyManager.Instance.addMsgCall -= dialog.AddNotifyMsgCall;
        dialog.ClearNotifyMsgs();
    }

}
