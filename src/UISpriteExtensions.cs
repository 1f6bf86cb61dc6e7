// Sets a sprite by name from whichever atlas holds it.
using UnityEngine;

public static class UISpriteExtensions
{
    // isSetNativeSize: size the sprite to its art; isSetClickedSprite: the pressed state shows the same sprite (no separate pressed art);
    // registerFilter: the name may have a per-language variant ("name_en"), used when that sprite exists.
    public static void SetSprite(this UISprite sprite, string spriteName, bool isSetNativeSize = false, bool isSetClickedSprite = false, bool registerFilter = false, string atlasName = null)
    {
        if (sprite == null || string.IsNullOrEmpty(spriteName))
        {
            return;
        }
        if (registerFilter && GameCenter.Instance != null && GameCenter.Instance.GameLanguage != SystemLanguage.Chinese)
        {
            string localized = spriteName + "_en";
            UIAtlas holder = SVUIManager.Instance.Atlases.Find(a => a.spriteList.Exists(s => s.name == localized));
            if (holder != null)
            {
                spriteName = localized;
            }
        }
        sprite.atlas = SVUIManager.Instance.GetAtlasForSpriteName(spriteName, atlasName);
        sprite.spriteName = spriteName;
        if (isSetNativeSize)
        {
            sprite.MakePixelPerfect();
        }
    }
}
