// What an EnumRec attribute's key refers to.
public enum EnumRecType
{
    Lang,
}
