using LTNet;

namespace RalmeBex
{
    // One family of the family list (to browse and apply to), as read from the socket.
    public class FamilyItem : IData
    {
        public int id;
        public string name = string.Empty;
        public byte level;
        public int memberAmount;
        public int memberAmountLimit;

        public void Serialize(DataStream writer)
        {
            writer.WriteInt32(id);
            writer.WriteString16(name);
            writer.WriteByte(level);
            writer.WriteInt32(memberAmount);
            writer.WriteInt32(memberAmountLimit);
        }

        public void Deserialize(DataStream reader)
        {
            id = reader.ReadInt32();
            name = reader.ReadString16();
            level = reader.ReadByte();
            memberAmount = reader.ReadInt32();
            memberAmountLimit = reader.ReadInt32();
        }
    }
}
