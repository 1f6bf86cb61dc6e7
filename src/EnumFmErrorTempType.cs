// Waiting templates of FmRequest.SendWithReconnect: the plain loading tip, finished by whatever answer comes first.
public static class EnumFmErrorTempType
{
    public const int Common_Request_Loading_Template = -1;
}
