// Stand-in for NGUI: UISprite, a widget that keeps its atlas, sprite name and fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    [SerializeField] float mFillAmount = 1f;
    UIAtlas.Sprite mSprite;

    public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; mSprite = null; } } }
    public string spriteName { get { return mSpriteName; } set { if (mSpriteName != value) { mSpriteName = value; mSprite = null; } } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    public UIAtlas.Sprite GetAtlasSprite()
    {
        if (mSprite == null || mSprite.name != mSpriteName)
            mSprite = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : (string.IsNullOrEmpty(mSpriteName) ? null : UIAtlas.Blank(mSpriteName));
        return mSprite;
    }

    public Texture mainTexture { get { return mAtlas != null && mAtlas.spriteMaterial != null ? mAtlas.spriteMaterial.mainTexture : null; } }

    // The sprite's outer rectangle in texture coordinates.
    public Rect outerUV
    {
        get
        {
            UIAtlas.Sprite sp = GetAtlasSprite();
            if (sp == null) return new Rect(0f, 0f, 1f, 1f);
            Texture tex = mainTexture;
            if (mAtlas != null && mAtlas.coordinates == UIAtlas.Coordinates.TexCoords || tex == null) return sp.outer;
            return new Rect(sp.outer.x / tex.width, sp.outer.y / tex.height, sp.outer.width / tex.width, sp.outer.height / tex.height);
        }
    }

    public override void MakePixelPerfect()
    {
        UIAtlas.Sprite sp = GetAtlasSprite();
        if (sp == null || mAtlas != null && mAtlas.coordinates == UIAtlas.Coordinates.TexCoords) { base.MakePixelPerfect(); return; }
        Transform t = transform;
        t.localScale = new Vector3(Mathf.Round(sp.outer.width), Mathf.Round(sp.outer.height), 1f);
        Vector3 pos = t.localPosition;
        t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
    }
}
