/*
 * Serializable message data that also exposes a one-byte protocol identifier.
 */
namespace LTNet
{
    public interface IMessageData : IData
    {
        byte Protocol { get; }
    }
}
