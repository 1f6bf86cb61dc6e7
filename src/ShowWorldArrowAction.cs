// Points the tutorial's bouncing arrow at a named object of the world.
using UnityEngine;

public static class ShowWorldArrowAction
{
    // False when no object has that name.
    public static bool showArrowDir(string gameObjectName, BouncyArrow.ArrowDirection dir, int worldOffsetX, int worldOffsetY, float uiOffsetY, float uiOffsetX, int arrowType)
    {
        GameObject target = GameActionUtils.FindObjectByName(gameObjectName);
        if (target == null)
        {
            return false;
        }
        BouncyArrow.AttachArrow(target, dir, uiOffsetY, uiOffsetX, arrowType);
        if (worldOffsetX != 0 || worldOffsetY != 0)
        {
            BouncyArrow.SetOffset(target, new Vector3(worldOffsetX, worldOffsetY, 0f));
        }
        return true;
    }
}
