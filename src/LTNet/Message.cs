// One frame received from the game socket: the protocol byte and the rest to read.
namespace LTNet
{
    public class Message
    {
        public readonly byte Protocol;
        public readonly DataStream Body;

        public Message(byte[] frame)
        {
            Body = new DataStream(frame);
            Protocol = Body.ReadByte();
        }
    }
}
