// Stand-in for NGUI: UIAtlas, a list of named sprite rectangles on one material; a name it lacks gets a blank placeholder sprite (kept apart from the list).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public enum Coordinates { Pixels, TexCoords }

    [System.Serializable]
    public class Sprite
    {
        public string name = "";
        public Rect outer = new Rect(0f, 0f, 1f, 1f);
    }

    public Material spriteMaterial;
    public Coordinates coordinates = Coordinates.Pixels;
    public List<Sprite> spriteList = new List<Sprite>();
    readonly Dictionary<string, Sprite> mBlanks = new Dictionary<string, Sprite>();

    public Sprite GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (Sprite s in spriteList)
            if (s.name == name) return s;
        Sprite blank;
        if (!mBlanks.TryGetValue(name, out blank)) mBlanks[name] = blank = Blank(name);
        return blank;
    }

    // Missing art: a blank sprite of a plain icon size.
    internal static Sprite Blank(string name)
    {
        return new Sprite { name = name, outer = new Rect(0f, 0f, 64f, 64f) };
    }
}
