/*
 * Replaces the cached world chat: it clears it, reads a byte count of messages (at most 255) and
 * adds each one, then refreshes the world chat view only when it is active and shown.
 */
using LTNet;

namespace AlnoLor
{
    public class WorldChatCacheMessageResponse : Response
    {
        public WorldChatCacheMessageResponse()
        {
        }

        public override void Deserialize(DataStream reader)
        {
            ChatManager.Instance.ClearChatData();
            byte b = reader.ReadByte();
            for (int i = 0; i < (int)b; i++)
            {
                ChatMsg chatMsg = new ChatMsg();
                chatMsg.Deserialize(reader);
                ChatManager.Instance.AddWorldChat(chatMsg, true, true);
            }
            if (WorldChatScript.instance != null && WorldChatScript.instance.IsWorldChatActive() && WorldChatScript.instance.gameObject.activeInHierarchy)
            {
                WorldChatScript.instance.Select();
            }
        }
    }
}
