public enum IAPPageCurrencyType
{
    None,
}
