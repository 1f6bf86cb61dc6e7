// Layers the UI opens dialogs on; the numbers are the dialog ids they stand for.
public static class Uimanager
{
    public static class LayerType
    {
        public const int Windows = 10;
    }
}
