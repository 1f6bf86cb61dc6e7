public enum DecorateConfirm
{
    None,
}
