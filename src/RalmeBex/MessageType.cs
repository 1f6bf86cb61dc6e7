namespace RalmeBex
{
    // Family notices among the FmMessage types.
    public enum MessageType
    {
        QUIT = FmMessage.MSG_TYPE_FAMILY_FORCEEXIT,
    }
}
