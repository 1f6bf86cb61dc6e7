public enum ConsumeType
{
    None,
}
