// Base of every answer from the game socket: a result byte (0 = success) before the answer's own data.
namespace LTNet
{
    public class Response : IData
    {
        protected byte mResult;

        public byte Result
        {
            get { return mResult; }
        }

        public virtual void Serialize(DataStream writer)
        {
            writer.WriteByte(mResult);
        }

        public virtual void Deserialize(DataStream reader)
        {
            mResult = reader.ReadByte();
        }
    }
}
