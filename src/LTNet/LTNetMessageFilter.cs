/*
 * Delegate for code that handles one received Message.
 */
namespace LTNet
{
    public delegate void MessageHandler(Message msg);
}
