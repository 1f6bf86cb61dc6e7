// World chat message sent on the game socket; the server passes it on to every player in the world chat room.
using LTNet;

namespace AlnoLor
{
    public class FmChatRequest
    {
        private readonly ChatMsg msg;

        public FmChatRequest(ChatMsg msg)
        {
            this.msg = msg;
        }

        public void Send()
        {
            DataStream writer = new DataStream();
            msg.Serialize(writer);
            NetworkManager.Connector.Send(NetProtocols.WORLD_CHAT_SEND, writer.ToArray());
        }
    }
}
