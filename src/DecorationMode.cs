// Names of DecorateMode used by the house controls: Edit is the decorating mode.
public static class DecorationMode
{
    public const DecorateMode Edit = DecorateMode.Decorate;
}
