public enum ChargeType
{
    None,
}
