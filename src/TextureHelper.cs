// Highlights objects by tinting their renderers; unhighlighting gives back white.
using UnityEngine;

public static class TextureHelper
{
    public static readonly Color HighlightColor = new Color(1f, 1f, 0.6f, 1f);

    public static void SetHighlighted(GameObject go)
    {
        SetColor(go, HighlightColor);
    }

    public static void SetUnhighlighted(GameObject go)
    {
        SetColor(go, Color.white);
    }

    private static void SetColor(GameObject go, Color color)
    {
        if (go == null)
        {
            return;
        }
        foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>())
        {
            if (renderer.material != null)
            {
                renderer.material.color = color;
            }
        }
    }
}
