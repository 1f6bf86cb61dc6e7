// Which page the in-app purchase dialog shows.
public enum IAPPageCurrencyType
{
    HardCurrency,
    SoftCurrency,
    VipPrivilege,
}
