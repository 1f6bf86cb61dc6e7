public enum EnumTabType
{
    None,
}
