// Device facts for the UI.
public static class SVUIHelper
{
    public static bool IsTablet
    {
        get { return SVUIManager.Instance.isPad(); }
    }
}
