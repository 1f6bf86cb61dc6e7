// Payment channel; its name is passed to the payment SDK.
public enum ChargeType
{
    WX,
    ZFB,
    CHANNEL,
}
