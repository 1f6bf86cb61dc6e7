public enum LocationType
{
    None,
}
