/*
 * Contract for objects that write themselves to a DataStream and read themselves back from one.
 */
namespace LTNet
{
    public interface IData
    {
        void Serialize(DataStream writer);
        void Deserialize(DataStream reader);
    }
}
