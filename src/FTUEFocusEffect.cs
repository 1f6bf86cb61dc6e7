// Spotlights an object for the tutorial: the focus frame of the FTUEFocusEffectBinder is put over it at the given size.
using UnityEngine;

public static class FTUEFocusEffect
{
    public static string Target;
    public static int Width;
    public static int Height;

    public static void showEffect(string targetName, bool show, int width, int height)
    {
        Target = targetName;
        Width = width;
        Height = height;
        FTUEFocusEffectBinder binder = FTUEFocusEffectBinder.instance;
        if (binder == null)
        {
            return;
        }
        GameObject target = string.IsNullOrEmpty(targetName) ? null : GameObject.Find(targetName);
        binder.gameObject.SetActive(show && target != null);
        if (show && target != null)
        {
            binder.transform.position = target.transform.position;
            binder.transform.localScale = new Vector3(width, height, 1f);
        }
    }
}
